/*
 * Receives the Java player's callbacks through an AndroidJavaProxy and turns them into state
 * changes and callbacks on the owning player. Prepared, completion and error set CurrentState to
 * READY, END and ERROR. Info codes are logged and forwarded, seek completion invokes the player's
 * seek callback, and canStart answers true.
 */
using UnityEngine;

namespace AlvoMex
{
    //android底层事件监听回调通知
    public class BraneTroListener : AndroidJavaProxy
    {
        /// <summary>
        /// Held as IBPlayer, although the constructor accepts only a BFCPUPlayer or one of its
        /// subclasses, such as the GPU players.
        /// </summary>
        protected IBPlayer braneTro;

        private int _PtrAdress;
        private byte[] _Buffer;
        private int _Stride;
        private int _SelfStride;

        /// <summary>
        /// The string is the fully qualified Java interface this proxy implements. Java calls reach
        /// the public methods below by matching method name and parameters.
        /// </summary>
        public BraneTroListener(BFCPUPlayer player) : base("com.storm.smart.play.call.VelnelorPlayerListener")
        {
            braneTro = player;
        }

        public virtual void onPrepared(AndroidJavaObject stormPlayer)
        {
            // Only sets the state to READY; nothing here starts playback.
            BraneTroCommon.Log("onPrepared base");
            braneTro.CurrentState = IBPlayer.MEDIAPLAYER_STATE.READY;
        }

        public virtual void onCompletion(AndroidJavaObject stormPlayer)
        {
            BraneTroCommon.Log("onCompletion base");
            braneTro.CurrentState = IBPlayer.MEDIAPLAYER_STATE.END;
        }

        public virtual void onError(AndroidJavaObject stormPlayer, int What)
        {
            BraneTroCommon.Log("onError " + What);
            braneTro.CurrentState = IBPlayer.MEDIAPLAYER_STATE.ERROR;
        }

        public virtual void onInfo(AndroidJavaObject stormPlayer, int what, object extra)
        {
            BraneTroCommon.Log("OnInfo: what:" + what + " extra:" + extra);

            // None of the cases acts on its code. Every code, listed or not, reaches OnInfo below
            // together with its extra value.
            switch (what)
            {
                case 701: //媒体信息: 开始缓冲 
                    {
                        break;
                    }
                case 703: //媒体信息: 缓冲下载速度
                    {
                        break;
                    }
                case 711: //媒体信息: 文件格式
                    {
                        break;
                    }
                case 704: //媒体信息: 结束缓冲
                    {
                        break;
                    }
                case 712: //媒体信息: 播放进度
                    {
                        break;
                    }
                case 720:
                    {
                        break;
                    }
                case 713://媒体信息：视频缓冲
                    {
                        break;
                    }
                case 801: //异常信息: 无效或不完整数据
                    {
                        break;
                    }
                case 802: //异常信息: 解码错误
                    {
                        break;
                    }
                case 803: //异常信息: 无网络连接
                    {
                        break;
                    }
                case 1000: //异常信息：点播视频收费
                    {
                        break;
                    }
                case 1001:  //异常信息： 暂时无版权
                    {
                        break;
                    }
                case 1013: //媒体信息： 切换分辨率至第几个index，从1开始
                    {
                        break;
                    }
                case 1014: //媒体信息： 切换分辨率时视频功能不可用
                    {
                        break;
                    }
                case 1015: //媒体信息： 县级市盈联通
                    {
                        break;
                    }
                case 1016: //媒体信息： 县级市盈联通用户漫游时需要重新登录
                    {
                        break;
                    }
                case 1021: //媒体信息： 切换分辨率已经是该分辨率
                    {
                        break;
                    }
                case 901: //媒体信息: 快进到直播时间点
                    {
                        break;
                    }
                case 1023: //媒体信息： 视频关闭标识
                    {
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            braneTro.OnInfo(what, extra);
        }

        public virtual void onSeekToComplete(AndroidJavaObject bfAndroidPlayer)
        {
            // The callback is invoked only if one is registered; otherwise seek completion is
            // dropped.
            if (braneTro.OnSeekComplateCallBack != null)
            {
                braneTro.OnSeekComplateCallBack();
            }
        }

        public virtual bool canStart()
        {
            // Returns true unconditionally to the Java caller.
            return true;
        }
    }
}
