/*
 * Keeps one scene-wide manager that owns the active screen object. Instance reuses a manager
 * already in the scene, or else creates one at the scene root. CreateScreen and SetScreen both
 * replace the current screen. Each carries the texture and rotation over from the old screen, and
 * SetScreen also carries its size. The new screen is then what CurrentScreen returns.
 */
using UnityEngine;

namespace AlvoMex
{
	public class BFScreenManager : MonoBehaviour {

		public const string DefaultLayerName ="Default";

		public const string LeftLayerName ="layer_left";
		public const string RightLayerName ="layer_right";

		private static BFScreenManager _Instance;

		public BFScreenManager ()
		{
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static BFScreenManager Instance {
			get {
				if (null == _Instance) {
					// Searching the scene first means a manager placed in the scene is reused
					// rather than duplicated.
					_Instance = FindObjectOfType (typeof(BFScreenManager)) as BFScreenManager;
					if (null == _Instance) {
						// Created at the root with an identity transform, so screens parented
						// under it sit at the world origin.
						_Instance = new GameObject ("BFScreenManager"){
							transform =
							{
								parent = null,
								localPosition = Vector3.zero,
								localRotation = Quaternion.identity,
								localScale = Vector3.one
							}
						}.AddComponent<BFScreenManager>();
					}
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Reading this goes through Instance, so it can create the manager; it stays null until
		/// CreateScreen or SetScreen has run.
		/// </summary>
		public static IBFScreen CurrentScreen{
			get{ return Instance._CurrentScreen;}
		}

		private IBFScreen _CurrentScreen{
			get;
			set;
		}

		/// <summary>
		/// Create the specified type.
		/// </summary>
		/// <param name="type">Type.</param>
		/// 创建屏幕
		public virtual IBFScreen CreateScreen(System.Type type)
		{
			/// 保留当前屏幕数据
			Texture texture = null;
			// Defaults used when no screen exists yet.
			int width = 1920;
			int height = 1080;
			int angle = 0;

			if (null != _CurrentScreen) {

				texture = _CurrentScreen.TextureInstance;
				width = _CurrentScreen.ScreenWidth;
				height = _CurrentScreen.ScreenHeight;
				// Rotation is read before DestroySelf because the old screen is gone afterwards.
				angle = _CurrentScreen.GetScreenRotator ();

				_CurrentScreen.DestroySelf ();
				_CurrentScreen = null;
			}

			GameObject objScreen = new GameObject("Screen");

			objScreen.transform.parent = transform;
			objScreen.transform.localScale = Vector3.one;
			objScreen.transform.localRotation = Quaternion.identity;
			objScreen.transform.localPosition = Vector3.zero;

			// The as cast gives null when the added component does not implement IBFScreen.
			_CurrentScreen = objScreen.AddComponent (type) as IBFScreen;

			if (null == _CurrentScreen) {
				BraneTroCommon.LogError ("Error ScreenType "+type);
				return null;
			}

			// On the first screen this applies angle 0 and a null texture.
			_CurrentScreen.FlipByAngle (angle);
			_CurrentScreen.SetTexture (texture);

			return _CurrentScreen;
		}

		/// <summary>
		/// Sets the screen.
		/// </summary>
		/// <param name="screen">Screen.</param>
		public void SetScreen(IBFScreen screen)
		{
			/// 保留当前屏幕数据
			Texture texture = null;
			int width = 1920;
			int height = 1080;
			int angle = 0;

			if (null != _CurrentScreen) {
				texture = _CurrentScreen.TextureInstance;
				width = _CurrentScreen.ScreenWidth;
				height = _CurrentScreen.ScreenHeight;
				angle = _CurrentScreen.GetScreenRotator ();
				// SetScreen destroys the old GameObject directly, and the screen passed in is not
				// reparented under the manager.
				GameObject.Destroy (_CurrentScreen.gameObject);
			}

			_CurrentScreen = screen;
			_CurrentScreen.SetTexture (texture);
			_CurrentScreen.Resize (width, height);
			_CurrentScreen.FlipByAngle (angle);
		}
	}

}
