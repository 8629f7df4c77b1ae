/*
 * Wraps a Java P2P acceleration object reached through Unity's Android bridge, and tracks its
 * lifecycle in an integer state plus the current task id. Init or P2PInit creates the Java object.
 * P2PStartPlay starts a task and stores its id, which P2PGetSpeed and P2PActive then read.
 * P2PStopPlay and P2PUnInit tear this down, and P2PUnInit also drops the Java object, so a later
 * P2PInit creates a fresh one.
 */
using UnityEngine;

namespace AlvoMex {
    // 目前安卓P2P加速
    public class AndroidP2PServices : IP2PServices 
	{
        private AndroidJavaObject _P2PServices = null;
		
		private int P2PTaskId;
        private int P2PState = 0;   // 0 :未初始化,1 : 已经P2P初始化，2 已经开启加速(p2pStartPlay)

        public AndroidP2PServices()
        {

        }


        void Awake()
        {
        }

        /// <summary>
        /// The base Instance getter calls this right after adding the component, and P2PInit calls
        /// it again when the Java object is gone. It sets state 1 before any p2pInit call has been
        /// made.
        /// </summary>
        protected override void Init()
        {   // 创建P2P 服务 
			AndroidJavaClass p2pProxy = new AndroidJavaClass("com.storm.smart.core.P2PProxy");
			_P2PServices = p2pProxy.CallStatic<AndroidJavaObject>("createInstance", AndroidUtility.Current());
             
            Debug.LogWarning("create p2p Instance");
            P2PState = 1;
        }

        // 初始化P2P库
        public override void P2PInit()
        {
            if (_P2PServices == null) { Init(); }
            // Clears any earlier task id, so P2PActive and P2PGetSpeed report nothing until
            // P2PStartPlay runs.
            P2PTaskId = -1;
            if (_P2PServices != null) {
                _P2PServices.Call("p2pInit");
                P2PState = 1;
            }
        }
        /// <summary>
        /// 反初始化服务
        /// </summary>
        public override void P2PUnInit()
        {
            if (P2PState <= 0) { return; }
            if (_P2PServices != null) { _P2PServices.Call("p2pUninit"); }
            P2PState = 0;
            _P2PServices = null;
        }

        /// <summary>
        /// 开始P2P加速
        /// </summary>
        /// <param name="qstp">视频地址</param>
        /// <returns>task_id(如果不成功，返回负数)，-1</returns>
        public override int P2PStartPlay(string qstp)
        {
			if (P2PState <= 0) { return -1; }
            if (_P2PServices != null) {
                // The id is stored exactly as returned, even when negative, and the state still
                // becomes 2. For example, a result of -1 leaves state 2 with task -1, so P2PActive
                // returns false.
                P2PTaskId = _P2PServices.Call<int>("p2pStartPlay", qstp);
                P2PState = 2;
            }
            return P2PTaskId;
        }

        /// <summary>
        /// 结束P2P加速
        /// </summary>
        public override void P2PStopPlay()
        {
            if (P2PState <= 0) { return; }
            P2PTaskId = -1;
            if (_P2PServices != null) {
				_P2PServices.Call("p2pStopPlay");
                P2PState = 1;
            }
        }

        /// <summary>
        /// 自动判断状态
        /// </summary>
        /// <returns>是否正常？</returns>
        public override bool P2PActive()
        {
           return (P2PState > 1 && P2PTaskId >= 0);
        }

        /// <summary>
        /// 获取当前加速速度
        /// </summary>
        /// <returns>速度（KB/s）</returns>
        public override int P2PGetSpeed()
        {
            if (P2PTaskId < 0 || _P2PServices == null || P2PState <= 0) {
                return 0;
            }
			return _P2PServices.Call<int>("p2pGetSpeed", P2PTaskId);
        }
		// Update is called once per frame
		void Update () {
			
		}
    }

}
