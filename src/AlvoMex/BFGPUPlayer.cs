/*
 * Two Android player variants that reuse BFCPUPlayer's load, texture and render flow.
 * BFGPUPlusPlayer derives from BFCPUPlayer, and BFGPUPlayer derives from BFGPUPlusPlayer. Each
 * replaces CreatePlayer with the same setup: the left-eye flag, a listener bound to this player,
 * and the Java factory, but passes a different mode integer. BFGPUPlusPlayer also declares its own
 * RealStartPlay, which repeats the texture and Surface setup with small differences.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AlvoMex
{
    //GPU 方式解码
    public class BFGPUPlayer : BFGPUPlusPlayer
    {
        protected override void CreatePlayer()
        {
            AndroidJavaClass androidPlayCheckUtil = new AndroidJavaClass("com.storm.smart.play.utils.PlayCheckUtil");
            androidPlayCheckUtil.CallStatic("setSupportLeftEye", true);

            BraneTroListener listener = new BraneTroListener(this);
            AndroidJavaClass androidPlayerFactory = new AndroidJavaClass("com.storm.smart.play.call.PlayerWithoutSurfaceFactory");
            // Mode 1 is the only difference from BFGPUPlusPlayer's setup; the left-eye flag,
            // listener and factory class are the same.
            StormPlayer = androidPlayerFactory.CallStatic<AndroidJavaObject>("createPlayer", AndroidUtility.Current(), 1);
            BraneTroCommon.Log("BFGPUPlayer");
            StormPlayer.Call("setListener", listener);
            BraneTroCommon.Log("setListener");
        }
    }

    //GPU方式解码 手机编码 
    public class BFGPUPlusPlayer : BFCPUPlayer
    {
        protected override void CreatePlayer()
        {
            AndroidJavaClass androidPlayCheckUtil = new AndroidJavaClass("com.storm.smart.play.utils.PlayCheckUtil");
            androidPlayCheckUtil.CallStatic("setSupportLeftEye", true);

            BraneTroListener listener = new BraneTroListener(this);
            AndroidJavaClass androidPlayerFactory = new AndroidJavaClass("com.storm.smart.play.call.PlayerWithoutSurfaceFactory");
            // Mode 3 here, against 2 in BFCPUPlayer and 1 in BFGPUPlayer.
            StormPlayer = androidPlayerFactory.CallStatic<AndroidJavaObject>("createPlayer", AndroidUtility.Current(), 3);
            BraneTroCommon.Log("BFGPUPlusPlayer");
            StormPlayer.Call("setListener", listener);
            BraneTroCommon.Log("setListener");
        }

        /// <summary>
        /// Differs from BFCPUPlayer.RealStartPlay in two ways. It issues no 104 plugin event after
        /// setSurface, and it resumes whenever IsAutoStart is set, even if the player was paused
        /// during setup.
        /// </summary>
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

            GL.IssuePluginEvent((int)RENDER_EVENT.RENDER_INIT);
            yield return new WaitForEndOfFrame();
            IntPtr androidSurface = BFMJ_Media_Surface(BraneTroManager.Instance.VideoTexture.GetNativeTexturePtr(), TextureWidth, TextureHeight);
            // Polls once per frame until the plugin returns a non-zero Surface for the texture,
            // with no retry limit.
            while (androidSurface == IntPtr.Zero)
            {
                androidSurface = BFMJ_Media_Surface(BraneTroManager.Instance.VideoTexture.GetNativeTexturePtr(), TextureWidth, TextureHeight);
                yield return 0;
            }
            IntPtr setSurfaceMethodId = AndroidJNI.GetMethodID(StormPlayer.GetRawClass(), "setSurface", "(Landroid/view/Surface;)V");
            jvalue[] parms = new jvalue[1];
            parms[0] = new jvalue();
            parms[0].l = androidSurface;
            BraneTroCommon.Log("setSurface");
            AndroidJNI.CallVoidMethod(StormPlayer.GetRawObject(), setSurfaceMethodId, parms);
            BraneTroCommon.Log("init succeed");
            StartCoroutine("CallPluginAtEndOfFrames");
            StartCoroutine("OnFirstFrameUpdate");
            if (IsAutoStart)
            {
                Resume();
            }
        }
    }
}
