/*
 * Base class for a video display surface as a MonoBehaviour, holding the screen size and the
 * current texture. Its sizing, flipping, mesh and mode members are virtual no-ops here, with
 * getters returning 0 or null. Subclasses such as BFScreenOutSide override only what they support.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlvoMex
{
    //播放显示区域
    public abstract class IBFScreen : MonoBehaviour
    {
        /// <summary>
        /// Read by subclasses' Resize; while it is false, BFScreenOutSide ignores size changes.
        /// </summary>
        protected bool _AutoResize = true;

        public int ScreenWidth
        {
            get;
            set;
        }
        public int ScreenHeight
        {
            get;
            set;
        }

        public Texture TextureInstance
        {
            get;
            protected set;
        }

        public virtual void SetTexture(Texture tx)
        {
            TextureInstance = tx;
        }

        public virtual void DestroySelf()
        {
            // DestroyImmediate removes the GameObject at once instead of at the end of the frame.
            DestroyImmediate(gameObject);
        }

        public virtual void Resize(int width, int height)
        {
        }

        public virtual void Flip()
        {

        }

        public virtual void FlipByAngle(int angle)
        {

        }

        public virtual int GetScreenRotator()
        {
            return 0;
        }

        public virtual void SetScreenMesh(MeshFilter leftMesh, MeshFilter rightMesh)
        {

        }

        public virtual GameObject GetLeftScrren()
        {
            return null;
        }

        public virtual GameObject GetRightScrren()
        {
            return null;
        }

        public virtual void SetPlayMode(bool is3d)
        {
        }
    }
}
