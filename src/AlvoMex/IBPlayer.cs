/*
 * Abstract MonoBehaviour base for video players that keeps a playback state and turns changes to
 * it into callbacks on Unity's frame loop. Setting CurrentState and calling OnInfo only store
 * values. Update runs each frame: it delivers the pending info, and if the state differs from the
 * one last seen, it fires the public callback and then the protected hook for READY, END or ERROR.
 * Pause, Resume and Stop here only change the state; subclasses supply the real player through the
 * abstract members.
 */
using UnityEngine;
using System;

namespace AlvoMex {
    public abstract class IBPlayer : MonoBehaviour {
		
        /// <summary>
        /// Only Play clears this here; IsPlaying stays false until something else sets it once a
        /// frame is shown.
        /// </summary>
        protected bool _IsFirstFrameReady = false;
		
		public Texture SplashTexture = null;   // 播放占位图片（主要在视频画面未加载出来时避免闪烁，提升播放体验）
		
        private MEDIAPLAYER_STATE _LastState = MEDIAPLAYER_STATE.NOT_READY;
        private MEDIAPLAYER_STATE _CurrentState = MEDIAPLAYER_STATE.NOT_READY;
		
        /// <summary>
        /// Pending info, where 0 means none. A later OnInfo in the same frame overwrites an earlier
        /// one, and an info with code 0 is never delivered.
        /// </summary>
        protected int _InfoCode = 0;
        protected object _InfoParam = null;
		
        public enum MEDIAPLAYER_STATE
        {
            NOT_READY,
            READY,
            END,
            PLAYING,
            PAUSED,
            STOPPED,
            ERROR
        };
		
        public bool IsAutoStart { get; set; }
        public int TextureWidth { get; set; }
        public int TextureHeight { get; set; }
        public Action<int, object> OnInfoCallBack { get; set; }
        public Action OnErrorCallback { get; set; }
        public Action OnEndCallBack { get; set; }
        public Action OnReadyCallBack { get; set; }
        public Action OnSeekComplateCallBack { get; set; }
        public Action OnVideoFirstFrameReadyCallBack { get; set; }
        public Action OnSubtitleCallBack { get; set; }
        public Action<string> OnUpdateSubtitleTextCallBack { get; set; }

		// 播放
        public virtual void Play(string path, int startTime, bool rootDict = true, bool isAutoStart = true)
        {
            _IsFirstFrameReady = false;
            this.IsAutoStart = isAutoStart;
            this.CurrentState = MEDIAPLAYER_STATE.NOT_READY;
            // Resetting the last seen state makes the next READY count as a change, even if the
            // previous video had also reached READY.
            _LastState = MEDIAPLAYER_STATE.NOT_READY;
        }

		// 暂停
        public virtual void Pause()
        {
            this.CurrentState = MEDIAPLAYER_STATE.PAUSED;
        }
		// 继续
        public virtual void Resume()
        {
            this.CurrentState = MEDIAPLAYER_STATE.PLAYING;
        }
		// 停止
        public virtual void Stop()
        {
            this.CurrentState = MEDIAPLAYER_STATE.STOPPED;
        }
        
		// 视频播放就绪
		protected virtual void OnReady() {
		}
		
		// 播放结束
        protected virtual void OnEnd() {
		}
		
		// 错误
        protected virtual void OnError() {
		}
		// 拖动中的一些信息
        public virtual void OnInfo(int iCode, object param)
        {
            _InfoCode = iCode;
            _InfoParam = param;
        }
		
		// 是否播放中
        public bool IsPlaying
        {
            get { return _IsFirstFrameReady && CurrentState == MEDIAPLAYER_STATE.PLAYING; }
        }
        
		
		// 已经播放
		public bool HasPlaying
        {
            get { return CurrentState == MEDIAPLAYER_STATE.PAUSED || CurrentState == MEDIAPLAYER_STATE.PLAYING; }
        }
		
       
		// 获取视频时长
		public abstract int GetDuration();
       
		// 获取播放位置
		public abstract int GetSeekPosition();
		
		// 设置播放位置
		public abstract void Seek(int iSeek);
		
		// 获取当前播放状态
        public MEDIAPLAYER_STATE CurrentState
        {
			get { return _CurrentState; }
			set
			{
				BraneTroCommon.Log("Type " + this.GetType().ToString() + " State Changed Old State " + _CurrentState.ToString() + " new State " + value.ToString());
				_CurrentState = value;
			}
        }

        public virtual void InitSubTitle()
        {

        }

        public virtual void SetSubTitleIndex(int index) { }

        public virtual void Update()
        {
			if (_InfoCode != 0)	{
				if (OnInfoCallBack != null)	{
					OnInfoCallBack(_InfoCode, _InfoParam);
				}
				// Code 1023 also fires the subtitle callback, after the general info callback has
				// run.
				if (_InfoCode == 1023) {
					if (OnSubtitleCallBack != null) { 
						OnSubtitleCallBack();
					}
				}
				_InfoCode = 0;
				_InfoParam = null;
			}
			
			// Only the state at frame time is compared, so a state passed through between two
			// frames is missed. For example, READY followed by PLAYING before Update runs fires no
			// ready callback. PLAYING, PAUSED, STOPPED and NOT_READY update the last state without
			// any callback.
			if (_LastState != CurrentState)
			{
				_LastState = CurrentState;
				switch (CurrentState)
				{
					case MEDIAPLAYER_STATE.READY:
						if (OnReadyCallBack != null) {
							OnReadyCallBack();
						}
						OnReady();
						break;
					case MEDIAPLAYER_STATE.END:
						if (OnEndCallBack != null) {
							OnEndCallBack();
						}
						OnEnd();
						break;
					case MEDIAPLAYER_STATE.ERROR:
						if (OnErrorCallback != null) {
							OnErrorCallback();
						}
						OnError();
						break;
					default:
						break;
				}
			}
        }
		
		// 销毁播放器
		public abstract void DestoryPlayer();
		
		protected abstract void CreatePlayer ();
    }


}
