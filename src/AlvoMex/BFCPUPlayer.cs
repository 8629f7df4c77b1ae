/*
 * Drives an Android native video player through JNI and routes its decoded frames into a Unity
 * texture. Play tears down any previous session, creates the native player with a listener, and
 * loads the path either directly or after copying it out of StreamingAssets. OnReady reads the
 * video size and runs RealStartPlay, which builds the texture and gets a native Surface for it
 * from the BFMJMediaSurface plugin. It hands that Surface to the Java player, then issues
 * render-thread update events each frame while the player exists. Stop, destroy, pause and seek
 * all go through the Call_ helpers, which return quietly when StormPlayer is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AlvoMex
{
    //CPU 方式解码
    public class BFCPUPlayer : IBPlayer
    {
        /// <summary>
        /// Set once the video texture for the current Play has been created. Play clears it so each
        /// new video gets a texture sized to it, and Call_Destroy sends the plugin destroy event
        /// only when it is set.
        /// </summary>
        protected bool _IsInitTexture;

        /// <summary>
        /// Event ids passed to GL.IssuePluginEvent, which delivers them to the native plugin on the
        /// render thread, so init, per-frame update and teardown run there in the order they are
        /// issued.
        /// </summary>
        protected enum RENDER_EVENT
        {
            RENDER_INIT = 100,
            RENDER_UPDATE = 101,
            RENDER_DESTROY = 102,
        }

        public string MoviePath
        {
            get;
            set;
        }

        /// <summary>
        /// Java-side player instance. It is null before CreatePlayer and after Call_Destroy, and
        /// the Call_ helpers and the frame-update loop use that null as their stop condition.
        /// </summary>
        protected AndroidJavaObject StormPlayer
        {
            get;
            set;
        }

        /// <summary>
        /// Stopping on component destruction releases the native player along with the GameObject.
        /// </summary>
        void OnDestroy()
        {
            Stop();
        }

        public override void DestoryPlayer()
        {
            Call_Destroy();
        }

        protected override void CreatePlayer()
        {
            Call_Create();
        }

        /// <summary>
        /// Only pausing is handled here; returning to the foreground does not call Resume.
        /// </summary>
        protected void OnApplicationPause(bool bPause)
        {
            if (bPause)
            {
                Pause();
            }
        }

        /// <summary>
        /// Reads the video size and starts texture setup, then marks the state PLAYING at once,
        /// before the coroutine has attached the surface.
        /// </summary>
        protected override void OnReady()
        {
            Call_Play();
            CurrentState = MEDIAPLAYER_STATE.PLAYING;
        }

        protected override void OnEnd()
        {
            Stop();
        }

        /// <summary>
        /// Runs half a second after the surface is attached and acts once per play. It shows the
        /// new texture on the current screen and sizes the screen to the video, and only then
        /// destroys the previous texture kept in VideoTextureDump, so the screen never points at a
        /// destroyed texture.
        /// </summary>
        protected IEnumerator OnFirstFrameUpdate()
        {
            yield return new WaitForSeconds(0.5f);
            if (!_IsFirstFrameReady)
            {
                BraneTroCommon.Log("OnFirstFrameReady");
                if (OnVideoFirstFrameReadyCallBack != null)
                {
                    OnVideoFirstFrameReadyCallBack();
                }
                //resize播放区域
                BFScreenManager.CurrentScreen.SetTexture(BraneTroManager.Instance.VideoTexture);
                BFScreenManager.CurrentScreen.Resize(TextureWidth, TextureHeight);
                _IsFirstFrameReady = true;
                if (BraneTroManager.Instance.VideoTextureDump != null)
                {
                    Destroy(BraneTroManager.Instance.VideoTextureDump);
                    BraneTroManager.Instance.VideoTextureDump = null;
                }
            }
        }

        /// <summary>
        /// Order matters here. Stop releases any previous native player before _IsInitTexture is
        /// cleared, because Call_Destroy checks that flag to send the destroy event. CreatePlayer
        /// must also run before Call_Load, since loading calls into StormPlayer.
        /// </summary>
        public override void Play(string path, int startTime, bool rootDict = true, bool isAutoStart = true)
        {
            Stop();
            _IsInitTexture = false;
            base.Play(path, startTime, rootDict, isAutoStart);

            MoviePath = path;
            CreatePlayer();
            //非包内视频
            if (rootDict)
            {
                Call_Load(path, startTime);
            }
            else
            {
                // On Android, StreamingAssets files sit inside the APK, so the video is first
                // copied to a real file and loaded from that copy.
                StartCoroutine(CopyStreamingAssetVideoAndLoad(path, startTime));
            }
        }

        void OnApplicationQuit()
        {
            // Recursively deletes the Data folder under persistentDataPath whenever it exists at
            // quit.
            if (Directory.Exists(Application.persistentDataPath + "/Data"))
            {
                Directory.Delete(Application.persistentDataPath + "/Data", true);
            }
        }

        /// <summary>
        /// The copy acts as a cache: when persistentDataPath/&lt;trimmed path&gt; already exists,
        /// it is loaded without reading StreamingAssets again. Otherwise the file is fetched with
        /// WWW, written in full and loaded, while a fetch error sets ERROR and loads nothing. For
        /// example, "movie.mp4" is read from streamingAssetsPath/movie.mp4 and written to
        /// persistentDataPath/movie.mp4.
        /// </summary>
        private IEnumerator CopyStreamingAssetVideoAndLoad(string strURL, int startTime)
        {
            strURL = strURL.Trim();
            string write_path = Application.persistentDataPath + "/" + strURL;

            if (!File.Exists(write_path))
            {
                Debug.Log("CopyStreamingAssetVideoAndLoad : " + strURL);
                WWW www = new WWW(Application.streamingAssetsPath + "/" + strURL);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(write_path);
                    File.WriteAllBytes(write_path, www.bytes);
                    //开始播放
                    Call_Load(write_path, startTime);
                }
                else
                {
                    Debug.Log(www.error);
                    CurrentState = MEDIAPLAYER_STATE.ERROR;
                }

                // Disposed on both outcomes, after the bytes or the error have been used.
                www.Dispose();
                www = null;
            }
            else
            {
                Call_Load(write_path, startTime);
            }
        }

        public override void Stop()
        {
            // Returns early unless a session is playing or in the READY state. Otherwise the
            // native player is stopped, then released, and the base state is updated last.
            if (!HasPlaying && CurrentState != MEDIAPLAYER_STATE.READY)
                return;

            Call_Stop();
            DestoryPlayer();
            base.Stop();
        }

        public override void Resume()
        {
            base.Resume();
            Call_Resume();
        }

        public override void Pause()
        {
            base.Pause();
            Call_Pause();
        }

        protected int GetVideoHeight()
        {
            return Call_GetHeight();
        }

        protected int GetVideoWidth()
        {
            return Call_GetWidth();
        }

        public override int GetDuration()
        {
            // Duration, position and seek are gated on HasPlaying and fall back to 0 or do
            // nothing. The Call_ helpers add a second guard for a null player.
            if (!HasPlaying)
                return 0;
            return Call_GetDuration();
        }

        public override int GetSeekPosition()
        {
            if (!HasPlaying)
                return 0;
            return Call_GetSeekPosition();
        }

        public override void Seek(int iSeek)
        {
            if (!HasPlaying)
                return;
            Call_Seek(iSeek);
        }

        public override void InitSubTitle()
        {
            base.InitSubTitle();
            Call_InitSubTitle();
        }

        public override void SetSubTitleIndex(int index)
        {
            base.SetSubTitleIndex(index);
            Call_SetSubTitleIndex(index);
        }

        #region ------------------------player--------------------------
        private void Call_Create()
        {
            // The integer given to createPlayer is what separates the Android players: 2 here, 1
            // in BFGPUPlayer and 3 in BFGPUPlusPlayer. The listener maps the Java callbacks to
            // CurrentState changes on this player.
            AndroidJavaClass androidPlayCheckUtil = new AndroidJavaClass("com.storm.smart.play.utils.PlayCheckUtil");
            androidPlayCheckUtil.CallStatic("setSupportLeftEye", true);

            BraneTroListener listener = new BraneTroListener(this);
            AndroidJavaClass androidPlayerFactory = new AndroidJavaClass("com.storm.smart.play.call.PlayerWithoutSurfaceFactory");
            StormPlayer = androidPlayerFactory.CallStatic<AndroidJavaObject>("createPlayer", AndroidUtility.Current(), 2);
            BraneTroCommon.Log("BFCPUPlayer");
            StormPlayer.Call("setListener", listener);
            BraneTroCommon.Log("setListener");
        }

        private void Call_Destroy()
        {
            if (StormPlayer == null)
                return;

            BraneTroCommon.Log("DestoryPlayer");
            // The plugin destroy event is sent only if RealStartPlay created a texture, matching
            // the RENDER_INIT it sent.
            if (_IsInitTexture)
            {
                GL.IssuePluginEvent((int)RENDER_EVENT.RENDER_DESTROY);
                BraneTroCommon.Log("GL.IssuePluginEvent(RENDER_EVENT.RENDER_DESTROY)");
            }
            StormPlayer.Call("release");
            StormPlayer = null;
        }

        private void Call_Load(string path, int startTime)
        {
            // Requires StormPlayer to exist. A false result from setVideoPath means the player
            // rejected the path and becomes the ERROR state.
            bool value = StormPlayer.Call<bool>("setVideoPath", path, startTime);
            BraneTroCommon.Log("can play? " + value);
            if (!value)
            {
                CurrentState = MEDIAPLAYER_STATE.ERROR;
                return;
            }
        }

        private void Call_Play()
        {
            // Width and height must be known before RealStartPlay, which sizes both the texture
            // and the Surface from them.
            TextureWidth = GetVideoWidth();
            TextureHeight = GetVideoHeight();
            BraneTroCommon.Log(string.Format(" TextureWidth {0} TextureHeight {1}", TextureWidth, TextureHeight));
            StartCoroutine("RealStartPlay");
        }

        protected virtual IEnumerator RealStartPlay()
        {
            BraneTroCommon.Log(" Real Start Play");

            //GPU 映射（实例放视频贴图）
            if (!_IsInitTexture)
            {
                _IsInitTexture = true;
                if (BraneTroManager.Instance.VideoTextureDump != null)
                {
                    Destroy(BraneTroManager.Instance.VideoTextureDump);
                    BraneTroManager.Instance.VideoTextureDump = null;
                }
                //写入上次贴图 避免销毁时变白
                BraneTroManager.Instance.VideoTextureDump = BraneTroManager.Instance.VideoTexture;
                BraneTroManager.Instance.VideoTexture = new Texture2D(TextureWidth, TextureHeight, TextureFormat.RGB24, false);
                BraneTroManager.Instance.VideoTexture.Apply();
            }

            // RENDER_INIT is issued, then the coroutine waits for the end of the frame so the
            // render thread has handled it before a Surface is requested for the texture.
            GL.IssuePluginEvent((int)RENDER_EVENT.RENDER_INIT);
            yield return new WaitForEndOfFrame();
            IntPtr androidSurface = BFMJ_Media_Surface(BraneTroManager.Instance.VideoTexture.GetNativeTexturePtr(), TextureWidth, TextureHeight);
            // A zero pointer means no Surface yet, so the call is retried once per frame until one
            // is returned, with no retry limit.
            while (androidSurface == IntPtr.Zero)
            {
                androidSurface = BFMJ_Media_Surface(BraneTroManager.Instance.VideoTexture.GetNativeTexturePtr(), TextureWidth, TextureHeight);
                yield return 0;
            }
            // The Surface is a raw JNI object reference, so setSurface is called through
            // AndroidJNI with its explicit signature and a single jvalue argument.
            IntPtr setSurfaceMethodId = AndroidJNI.GetMethodID(StormPlayer.GetRawClass(), "setSurface", "(Landroid/view/Surface;)V");
            jvalue[] parms = new jvalue[1];
            parms[0] = new jvalue();
            parms[0].l = androidSurface;
            BraneTroCommon.Log("setSurface");
            AndroidJNI.CallVoidMethod(StormPlayer.GetRawObject(), setSurfaceMethodId, parms);
            BraneTroCommon.Log("init succeed");
            GL.IssuePluginEvent(104);
            // Started by name so that Call_Stop can end it with StopCoroutine by name.
            StartCoroutine("CallPluginAtEndOfFrames");
            StartCoroutine("OnFirstFrameUpdate");

            // Playback starts only when auto-start was requested and the player was not paused
            // during the setup frames.
            if (IsAutoStart && CurrentState != MEDIAPLAYER_STATE.PAUSED)
            {
                Resume();
            }
        }

        private void Call_Stop()
        {
            if (StormPlayer == null)
                return;

            // Frame updates and subtitle polling are stopped before the native stop so nothing
            // keeps querying the player.
            StopCoroutine("CallPluginAtEndOfFrames");
            CancelInvoke("UpdateSubTitle");
            StormPlayer.Call("stop");
        }

        private void Call_Pause()
        {
            if (StormPlayer == null)
                return;
            StormPlayer.Call("pause");
        }

        private void Call_Resume()
        {
            if (StormPlayer == null)
                return;
            StormPlayer.Call("start");
        }

        private void Call_Seek(int iSeek)
        {
            if (StormPlayer == null)
                return;
            StormPlayer.Call("seekTo", iSeek);
        }

        private IEnumerator CallPluginAtEndOfFrames()
        {
            // Runs until Call_Destroy nulls StormPlayer. At the end of each frame, after
            // rendering, it asks the plugin to refresh the texture, skipping frames while either
            // dimension is zero.
            while (StormPlayer != null)
            {
                yield return new WaitForEndOfFrame();
                if (TextureWidth != 0
                    && TextureHeight != 0)
                {
                    //重新赋值pts
                    GL.IssuePluginEvent((int)RENDER_EVENT.RENDER_UPDATE);
                }
            }
        }

        private int Call_GetSeekPosition()
        {
            if (StormPlayer == null)
                return 0;
            return StormPlayer.Call<int>("getCurrentPosition");
        }

        private int Call_GetDuration()
        {
            if (StormPlayer == null)
                return 0;
            return StormPlayer.Call<int>("getDuration");
        }

        private int Call_GetWidth()
        {
            if (StormPlayer == null)
                return 0;
            // getVideoWidth is queried twice, once for the log and once for the result;
            // getVideoHeight below works the same way.
            BraneTroCommon.Log("GetVideoWidth" + StormPlayer.Call<int>("getVideoWidth"));
            return StormPlayer.Call<int>("getVideoWidth");
        }

        private int Call_GetHeight()
        {
            if (StormPlayer == null)
                return 0;
            BraneTroCommon.Log("GetVideoHeight" + StormPlayer.Call<int>("getVideoHeight"));
            return StormPlayer.Call<int>("getVideoHeight");
        }

        private void Call_InitSubTitle()
        {
            // Subtitle parsing uses _InfoParam from the base class and the stored MoviePath, so it
            // expects Play to have run first.
            Debug.LogWarning("initSubTitlePlug");
            SubTitleUtils.Instance.parseSubtitle(_InfoParam);
            SubTitleUtils.Instance.addSubtitlePlug(MoviePath);
        }

        private void Call_SetSubTitleIndex(int index)
        {
            // Switching tracks restarts polling. Any previous InvokeRepeating is cancelled, then
            // UpdateSubTitle runs immediately and every 0.5 seconds after, until Call_Stop cancels
            // it.
            SubTitleUtils.Instance.setSubTitleIndex(StormPlayer, index);
            CancelInvoke("UpdateSubTitle");
            InvokeRepeating("UpdateSubTitle", 0f, 0.5f);
        }

        void UpdateSubTitle()
        {
            // Skips while not playing, and treats both null and the literal "NULL" as no subtitle,
            // so the callback only receives real text.
            if (!IsPlaying)
                return;
            string text = SubTitleUtils.Instance.getSubTitleText(StormPlayer);
            if (text == null || text == "NULL")
                return;
            if (OnUpdateSubtitleTextCallBack != null)
            {
                OnUpdateSubtitleTextCallBack(text);
            }
        }

        [System.Runtime.InteropServices.DllImport("BFMJMediaSurface", EntryPoint = "BFMJ_InitMediaSurface")]
        protected static extern void BFMJ_InitMediaSurface();

        /// <summary>
        /// Returns the Surface for the given native texture at the given size. RealStartPlay treats
        /// IntPtr.Zero as not ready yet.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BFMJMediaSurface", EntryPoint = "BFMJ_Media_Surface")]
        protected static extern System.IntPtr BFMJ_Media_Surface(System.IntPtr texPtr, int width, int height);
        #endregion
    }
}
