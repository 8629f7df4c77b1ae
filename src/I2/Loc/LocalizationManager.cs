/*
 * Declares a byte-sized flag set, four spreadsheet update modes and a translation request struct.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
	#region Translation
	
	[Flags]
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		/// <summary>
		/// All eight bits are set, so it contains both the Normal and Touch flags.
		/// </summary>
		AutoTranslated_All = 255
	}
	
	#region STRUCTURES
	
	public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,
		Merge,
		AddNewTerms
	}
	
	public struct TranslationRequest
	{
		public string Term;
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;

		public string[] Results;
	}
	#endregion
	#endregion
}
