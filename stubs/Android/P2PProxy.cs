// Stand-in for the P2P service (Java): com.storm.smart.core.P2PProxy, serving qstp://NAME from a local folder
using System.IO;
using UnityEngine;

namespace com.storm.smart.core
{
    public class P2PProxy
    {
        private static string _folder;
        private static int _nextTask;
        private bool _inited;
        private int _task = -1;
        private float _startTime;

        // Host side: the folder the streams come from (setting P2P_DIR, else persistentDataPath/p2p).
        public static string Folder
        {
            get { return _folder ?? StandIns.Settings.Get("P2P_DIR", Path.Combine(Application.persistentDataPath, "p2p")); }
            set { _folder = value; }
        }

        // The file behind the stream being served, and how much of it the player has taken.
        internal static string ServedFile { get; private set; }
        internal static long Served;

        public static P2PProxy createInstance(object activity)
        {
            return new P2PProxy();
        }

        public void p2pInit()
        {
            _inited = true;
        }

        // A task id, or -1 when not initialised or there is no such stream.
        public int p2pStartPlay(string qstp)
        {
            if (!_inited || !qstp.StartsWith("qstp://"))
            {
                return -1;
            }
            string file = Path.Combine(Folder, qstp.Substring("qstp://".Length));
            if (!File.Exists(file))
            {
                return -1;
            }
            ServedFile = file;
            Served = 0;
            _startTime = Time.realtimeSinceStartup;
            _task = _nextTask++;
            return _task;
        }

        public void p2pStopPlay()
        {
            _task = -1;
            ServedFile = null;
        }

        public void p2pUninit()
        {
            p2pStopPlay();
            _inited = false;
        }

        // KB/s served to the player since the task started.
        public int p2pGetSpeed(int taskId)
        {
            float seconds = Time.realtimeSinceStartup - _startTime;
            return taskId != _task || seconds <= 0 ? 0 : (int)(Served / 1024 / seconds);
        }
    }
}
