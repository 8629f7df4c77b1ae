using UnityEngine;

namespace AlvoMex
{
	/// <summary>
	/// Logging helpers that add a common prefix for filtering.
	/// </summary>
	public class BraneTroCommon{

		private const string Log_State="AlvoMex >>> ";

		/// <summary>
		/// Logs the error.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void LogError(object message)
		{

			// A null message throws here, because ToString is called on it.
			Debug.LogError (Log_State + message.ToString ());
		}

		/// <summary>
		/// Logs the warning.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void LogWarning(object message)
		{
			Debug.LogWarning (Log_State + message.ToString ());
		}

		/// <summary>
		/// Log the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void Log(object message)
		{
			Debug.Log (Log_State + message.ToString ());
		}
	}
}
