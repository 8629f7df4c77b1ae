using UnityEngine;
using System;

namespace AlvoMex
{

	/// <summary>
	/// Singleton front end that owns one decoder controller at a time and forwards calls to it; if
	/// hardware decoding fails it retries in software.
	/// </summary>
	public class BraneTroManager : MonoBehaviour
	{
		#region Define

		private GameObject _BraneTroManagerObj;
		public Texture2D VideoTextureDump;
		public Texture2D VideoTexture;
		private string _CurrentMoviePath;
		private int _CurrentMovieStartTime;
		private bool _IsCurrentMovieAutoStart;
		private float _OperateStartTime = 0f;
		private int _OperateProgress = 0;
		/// <summary>
		/// Base position in milliseconds for pending relative seeks; null when no seek is pending.
		/// </summary>
		private int? _CurrentSeekPosition = null;
		private bool _IsStartP2P = false;
		private bool _SeeekOnPause = false;
		private static BraneTroManager _Instance;
		#endregion

		public BraneTroManager ()
		{
		}

		#region Property

		/// <summary>
		/// Reuses a scene instance if one exists, otherwise creates one; only the created path sets
		/// _BraneTroManagerObj.
		/// </summary>
		public static BraneTroManager Instance {
			get {
				if (null == _Instance) {
					_Instance = FindObjectOfType (typeof(BraneTroManager)) as BraneTroManager;
					if (null == _Instance) {
						GameObject obj = new GameObject ("BraneTroManager");
						obj.transform.parent = null;

						obj.transform.localPosition = Vector3.zero;
						obj.transform.localRotation = Quaternion.identity;
						obj.transform.localScale = Vector3.one;
						_Instance = obj.AddComponent<BraneTroManager> ();
						_Instance._BraneTroManagerObj = obj;
					}
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Gets the BFP layer control.
		/// </summary>
		/// <value>The BFP layer control.</value>
		private IBPlayer BraneTroController {
			get;
			set;
		}

		public BraneTroType CurrentPlayerType {
			get;
			private set;
		}

		/// <summary>
		/// Occurs when on info call back.
		/// </summary>
		public Action<int,object> OnInfoCallBack {
			get;
			set;
		}

		/// <summary>
		/// Occurs when on error call back.
		/// </summary>
		public Action OnErrorCallback {
			get;
			set;
		}

		/// <summary>
		/// Occurs when on end call back.
		/// </summary>
		public Action OnEndCallBack {
			get;
			set;
		}

		/// <summary>
		/// Occurs when on ready call back.
		/// </summary>
		public Action OnReadyCallBack {
			get;
			set;
		}

		/// <summary>
		/// Occurs when on seek complate call back.
		/// </summary>
		public Action OnSeekComplateCallBack {
			get;
			set;
		}


		/// <summary>
		/// 视频第一帧上载回调
		/// 
		/// </summary>
		public Action OnVideoFirstFrameReadyCallBack {
			get;
			set;
		}

		/// <summary>
		/// Occurs when on subtitle call back.
		/// 注意需要在文件第一帧渲染之后才可操作
		/// </summary>
		public Action OnSubtitleCallBack {
			get;
			set;
		}
		/// <summary>
		/// Occurs when on subtitle call back.
		/// </summary>
		public Action<string> OnUpdateSubtitleTextCallBack {
			get;
			set;
		}

		# endregion

		#region Public Method

		/// <summary>
		/// Play the specified path and playerType.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="playerType">Player type.</param>
		/// <param name="rootDict">If set to <c>true</c> root dict.</param>
		public void Play(BraneTroType playerType, string path,int startTime=0, bool rootDict = true,bool isAutoStart = true)
		{
			//Create Controller Obj
			GameObject ControllerObj = CreateControllerObject ();

			// Any existing controller is destroyed first, so the switch below always builds a
			// controller of the requested type.
			if(null!=BraneTroController)
			{
				Stop ();
			}

			// Another P2P path needs a P2P task of its own.
			if (_IsStartP2P && path != _CurrentMoviePath) {
				IP2PServices.Instance.P2PStopPlay ();
				IP2PServices.Instance.P2PUnInit ();
				_IsStartP2P = false;
			}

			//Mark Current Player Type
			CurrentPlayerType = playerType;
			_CurrentMoviePath = path;
			_CurrentMovieStartTime = startTime;
			_IsCurrentMovieAutoStart = isAutoStart;

			if(null == BraneTroController)
			{
				switch (playerType)
				{
					case BraneTroType.GPU_PLAYER:
						BraneTroController = ControllerObj.AddComponent<BFGPUPlayer>();
						break;
					case BraneTroType.GPU_PLUS_PLAYER:
						BraneTroController = ControllerObj.AddComponent<BFGPUPlusPlayer>();
						break;
					case BraneTroType.CPU_PLAYER:
						BraneTroController = ControllerObj.AddComponent<BFCPUPlayer>();
						break;
				}
			}

			BraneTroController.gameObject.SetActive (true);
			// Callbacks are copied now, so handlers assigned later are not seen by this controller
			// until the next Play.
			BraneTroController.OnInfoCallBack = OnInfoCallBack;
			BraneTroController.OnErrorCallback = OnError;
			BraneTroController.OnEndCallBack = OnEndCallBack;
			BraneTroController.OnReadyCallBack = OnReadyCallBack;
			BraneTroController.OnSeekComplateCallBack = OnSeekComplateCallBackFunc;
			BraneTroController.OnVideoFirstFrameReadyCallBack = OnVideoFirstFrameReadyCallBack;
			BraneTroController.OnSubtitleCallBack = OnSubtitleCallBack;
			BraneTroController.OnUpdateSubtitleTextCallBack = OnUpdateSubtitleTextCallBack;

			BraneTroCommon.Log(" path "+path +" startTime "+ startTime+" playerType " +playerType.ToString());
			// P2P paths are started through the P2P service, and the controller is given only the
			// scheme prefix. If the start fails, nothing is played.
			if (path.StartsWith ("qstp://")) {
				if (!_IsStartP2P) {
					BraneTroCommon.Log ("P2PInit");
					IP2PServices.Instance.P2PInit ();
					int ret = IP2PServices.Instance.P2PStartPlay (path);
					if (ret >= 0) {
						_IsStartP2P = true;
					} else {
						Debug.Log ("p2p Error " + ret);
					}
				}

				if (_IsStartP2P) {
					BraneTroController.Play ("qstp://", startTime, true, isAutoStart);
				}
			} else if (path.StartsWith ("http://")) {
				// HTTP paths always use rootDict true, whatever the caller passed.
				BraneTroController.Play (path, startTime, true, isAutoStart);
			} else {
				BraneTroController.Play (path, startTime, rootDict, isAutoStart);
			}
		}
			
		private GameObject CreateControllerObject()
		{
			return new GameObject("BraneTroController"){
				transform =
				{
					parent = transform,
					localPosition = Vector3.zero,
					localRotation = Quaternion.identity,
					localScale = Vector3.one
				}
			};
		}

		/// <summary>
		/// Fallback only goes one way: a failure in the CPU player is reported but not retried, so
		/// this cannot loop.
		/// </summary>
		private void OnError()
		{

			if (null != OnErrorCallback) {
				OnErrorCallback ();
			}

			if (CurrentPlayerType != BraneTroType.CPU_PLAYER) {
				Pause ();
				Stop ();
				UnLoad ();

				// Replays from the original start time, not from the position where the failure
				// happened.
				Play (BraneTroType.CPU_PLAYER, _CurrentMoviePath, _CurrentMovieStartTime, true, _IsCurrentMovieAutoStart);
			}

		}


		/// <summary>
		/// Gets a value indicating whether this instance is playing.
		/// </summary>
		/// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
		public bool HasPlaying {
			get {
				if (null == BraneTroController) {
					return false;
				}
				return BraneTroController.HasPlaying; 
			}
		}

		/// <summary>
		/// Pause this instance.
		/// </summary>
		public void Pause ()
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("Pause  On None BraneTroController"); 
				return;
			}

			BraneTroCommon.Log ("Pause"); 
			BraneTroController.Pause ();
		}

		/// <summary>
		/// Resume this instance.
		/// </summary>
		public void Resume ()
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("Resume  On None BraneTroController"); 
				return;
			}
			BraneTroController.Resume ();
			BraneTroCommon.Log ("Resume"); 
		}

		/// <summary>
		/// Stop this instance.
		/// </summary>
		public void Stop ()
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("Stop  On None BraneTroController"); 
				return;
			}
			BraneTroController.Stop ();
			BraneTroCommon.Log ("Stop"); 
			// The controller's object is destroyed at once, so a Play in the same frame can create
			// a fresh one.
			DestroyImmediate (BraneTroController.gameObject);
			BraneTroController = null;
		}

		/// <summary>
		/// UnLoad this instance.
		/// </summary>
		public void UnLoad ()
		{
			// Requires a current screen; calling this before CreateScreen throws.
			BFScreenManager.CurrentScreen.GetLeftScrren().GetComponent<MeshRenderer>().material.mainTexture = Texture2D.blackTexture;

			BFScreenManager.CurrentScreen.GetRightScrren().GetComponent<MeshRenderer>().material.mainTexture = Texture2D.blackTexture;

			if (null != VideoTextureDump) {
				Destroy (VideoTextureDump);
				VideoTextureDump = null;
			}

			if (_IsStartP2P) {
				BraneTroCommon.Log ("P2PUnInit");
				IP2PServices.Instance.P2PStopPlay ();
				IP2PServices.Instance.P2PUnInit ();
				_IsStartP2P = false;
			}

			BraneTroCommon.Log ("UnLoad"); 
		}

		/// <summary>
		/// Determines whether this instance is playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
		public bool IsPlaying()
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("IsPlaying  On None BraneTroController"); 
				return false;
			}
			return BraneTroController.IsPlaying; 
		}

		/// <summary>
		/// Gets the duration.
		/// </summary>
		/// <returns>The duration.</returns>
		public int GetDuration(){
			if (null == BraneTroController) {
				BraneTroCommon.Log ("GetDuration  On None BraneTroController"); 
				return 0;
			}
			return BraneTroController.GetDuration (); 
		}

		/// <summary>
		/// Gets the seek position.
		/// </summary>
		/// <returns>The seek position.</returns>
		public int GetSeekPosition(){
			if (null == BraneTroController) {
				BraneTroCommon.Log ("GetSeekPosition  On None BraneTroController"); 
				return 0;
			}
			// While a relative seek is still pending, the accumulated seconds are added so the UI
			// shows the target position.
			if (0 != _OperateStartTime) {
				int curSeek = BraneTroController.GetSeekPosition ();
				curSeek += _OperateProgress * 1000;
				return curSeek;
			}
			return BraneTroController.GetSeekPosition (); 
		}

		public void SeekTo (int iSeek)
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("Seek  On None BraneTroController"); 
				return;
			}
			// Seeking runs while playing; the paused state is restored in
			// OnSeekComplateCallBackFunc.
			if (BraneTroController.CurrentState == IBPlayer.MEDIAPLAYER_STATE.PAUSED) {
				_SeeekOnPause = true;
				BraneTroController.Resume ();
			}

			_CurrentSeekPosition = null;
			_OperateStartTime = 0f;
			_OperateProgress = 0;		

			// Clamped to 0..duration in ms.
			int iDuration = GetDuration ();
			if (iSeek > iDuration) {
				iSeek = iDuration;
			}
			if (iSeek <= 0) {
				iSeek = 0;
			}

			BraneTroCommon.Log ("SeekTo:"+iSeek); 
			BraneTroController.Seek (iSeek);
		}

		/// <summary>
		/// Seek the specified _SeekTime.
		/// </summary>
		/// <param name="iSeek">Seek time.</param>
		public void Seek (int iSeek, bool isUpdateNow = false)
		{
		
			if (null == BraneTroController) {
				BraneTroCommon.Log ("Seek  On None BraneTroController"); 
				return;
			}
			if (BraneTroController.CurrentState == IBPlayer.MEDIAPLAYER_STATE.PAUSED) {
				_SeeekOnPause = true;
				BraneTroController.Resume ();
			}

			if (isUpdateNow) {
				int iCurrentSeek = GetSeekPosition ();
				// A pending base is used so that the accumulated offset is measured from where
				// accumulation began.
				if (_CurrentSeekPosition != null) {
					iCurrentSeek = _CurrentSeekPosition.Value;
				}
				int iDuration = GetDuration ();

				iCurrentSeek += iSeek * 1000;
				if (iCurrentSeek > iDuration) {
					iCurrentSeek = iDuration;
				}
				if (iCurrentSeek <= 0) {
					iCurrentSeek = 0;
				}
				_CurrentSeekPosition = null;
				_OperateStartTime = 0f;
				_OperateProgress = 0;		
					

				BraneTroCommon.Log ("Seek:"+iCurrentSeek); 
				BraneTroController.Seek (iCurrentSeek);		
			} else {
				if (null == _CurrentSeekPosition) {
					_CurrentSeekPosition = GetSeekPosition ();
				}

				_OperateStartTime = Time.realtimeSinceStartup;
				_OperateProgress += iSeek;

				int iCurrentSeek = _CurrentSeekPosition.Value;
				iCurrentSeek += _OperateProgress * 1000;
				int iDuration = GetDuration ();
				if (iCurrentSeek > iDuration) {
					// The offset is clamped to whole seconds. For example, with a base of 8000 ms
					// and a duration of 10500 ms, the offset is limited to 2.
					_OperateProgress = (iDuration - _CurrentSeekPosition.Value) / 1000;
				}
				if (iCurrentSeek <= 0) {
					_OperateProgress = -_CurrentSeekPosition.Value / 1000; 
				}	

			}
		}

		#endregion

		#region event
		void Update()
		{
			// Applies the accumulated offset once 2 real seconds have passed since the last press.
			if (0 != _OperateStartTime && Time.realtimeSinceStartup - _OperateStartTime > 2f) {
				Seek (_OperateProgress, true);
				_CurrentSeekPosition = null;
				_OperateStartTime = 0f;
				_OperateProgress = 0;
			}
		}

		void OnSeekComplateCallBackFunc()
		{
			if (null != OnSeekComplateCallBack) {
				OnSeekComplateCallBack ();
			}
			// Pauses again only if the seek itself had forced a resume.
			if (_SeeekOnPause) {
				_SeeekOnPause = false;
				BraneTroController.Pause ();
			}
		}


		/// <summary>
		/// 初始化字幕，保证字幕可用
		/// 列表[0]为无字幕
		/// </summary>
		public virtual void InitSubTitle ()
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("InitSubTitle  On None BraneTroController"); 
				return;
			}
			BraneTroController.InitSubTitle ();
		}
		/// <summary>
		/// Sets the index of the sub title.
		/// 当前播放识频的id，0是无字幕，指定到第一字幕file://PATH&stream_id=1
		/// </summary>
		/// <param name="index">Index.</param>
		public virtual void SetSubTitleIndex (int index)
		{
			if (null == BraneTroController) {
				BraneTroCommon.Log ("SetSubTitleIndex  On None BraneTroController"); 
				return;
			}
			BraneTroController.SetSubTitleIndex (index);
		}
		#endregion
	}
}
