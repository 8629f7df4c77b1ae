/*
 * Base MonoBehaviour for the P2P acceleration service: it provides one shared instance, and its
 * default members do nothing and return 0 or false.
 */
using UnityEngine;

namespace AlvoMex {
	public class IP2PServices : MonoBehaviour 
	{
        static IP2PServices _Instance = null;

        public static IP2PServices Instance
        {
            get
            {
                // An IP2PServices component already in the scene is reused. Only when none exists
                // is a new Global object created with the Android implementation, and its Init is
                // then run. The result is cached, and Unity's overloaded null check makes a
                // destroyed instance compare as null, so the search runs again.
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType(typeof(IP2PServices)) as IP2PServices;
                    if (_Instance == null)
                    {
                        GameObject go = new GameObject("Global");
                        _Instance = go.AddComponent<AndroidP2PServices>();
                        _Instance.Init();
                    }
                }
                return _Instance;
            }
        }

        protected virtual void Init()
        {
        }

        /// <summary>
        /// 初始化P2P库
        /// </summary>
        public virtual void P2PInit()
        {
            
        }
        /// <summary>
        /// 反初始化服务
        /// </summary>
        public virtual void P2PUnInit()
        {
            
        }
        /// <summary>
        /// 开始P2P加速
        /// </summary>
        /// <param name="qstp">视频地址</param>
        /// <returns>task_id(如果不成功，返回负数)，-1</returns>
		public virtual int P2PStartPlay(string qstp)
        {
            return 0;
        }
        /// <summary>
        /// 结束P2P加速
        /// </summary>
        public virtual void P2PStopPlay()
        {
            
        }
        /// <summary>
        /// 获取当前加速速度
        /// </summary>
        /// <returns>速度（KB/s）</returns>
        public virtual int P2PGetSpeed()
        {
            return 0;
        }
        /// <summary>
        /// 自动判断状态
        /// </summary>
        /// <returns>是否正常？</returns>
        public virtual bool P2PActive()
        {
            return false;
        }
	}
}
