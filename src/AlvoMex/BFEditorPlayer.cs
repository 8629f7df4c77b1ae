/*
 * A preview player whose control calls all do nothing. Duration is a fixed large value and
 * position is always 0, so callers can drive it without the Android decoder.
 */
using UnityEngine;

namespace AlvoMex
{   //预览播放
    public class BFEditorPlayer : IBPlayer
    {
        protected override void CreatePlayer()
        {

        }

        public override void DestoryPlayer()
        {
        }

        /// <summary>
        /// base.Play is not called, so the base class state stays untouched.
        /// </summary>
        public override void Play(string path, int startTime, bool rootDict = true, bool isAutoStart = true)
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Stop()
        {
        }

        public override int GetDuration()
        {
            return 100000000;
        }

        public override int GetSeekPosition()
        {
            return 0;
        }

        public override void Seek(int iSeek)
        {
        }
    }
}
