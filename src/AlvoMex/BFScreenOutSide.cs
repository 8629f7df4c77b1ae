/*
 * Shows the video texture on a pair of meshes and fits it to the screen through shader properties.
 * SetPlayMode chooses between one mesh showing the whole texture and two meshes, each sampling one
 * half of a side-by-side frame on its own layer. Resize then sets the material offsets _UOffset
 * and _VOffset from the screen size, the mode and the _Rotator angle read from the left material.
 * Flip and FlipByAngle write the angle into both materials and resize again. SetScreenMesh carries
 * texture, mode and angle over when the meshes are swapped.
 */
using UnityEngine;

namespace AlvoMex
{
    public class BFScreenOutSide : IBFScreen
    {
        public Texture splash;
        /// <summary>
        /// Last rotation angle in degrees. Resize and Flip reread it from the left material's
        /// _Rotator, and SetScreenMesh reapplies it to new meshes.
        /// </summary>
        public int m_Rotator;

        MeshFilter m_LeftMesh;
        MeshFilter m_RightMesh;
        /// <summary>
        /// 3D flag kept between calls so Resize and SetScreenMesh can reapply the mode.
        /// </summary>
        protected bool _Is3D;
        private void Awake()
        {
        }

        void OnDisable()
        {

        }

        public override void SetScreenMesh(MeshFilter leftMesh, MeshFilter rightMesh)
        {
            // The texture is read from the old left mesh before the fields are replaced. When
            // there was no previous mesh it stays null, and SetTexture then leaves the new meshes'
            // textures as they are.
            Texture2D curTexTure = null;
            if (m_LeftMesh != null)
            {
                //当前控制的贴图
                curTexTure = m_LeftMesh.gameObject.GetComponent<Renderer>().material.mainTexture as Texture2D;
            }

            m_LeftMesh = leftMesh;
            m_RightMesh = rightMesh;

            SetTexture(curTexTure);
            SetPlayMode(_Is3D);
            FlipByAngle(m_Rotator);
        }

        public override GameObject GetLeftScrren()
        {
            return m_LeftMesh.gameObject;
        }

        public override GameObject GetRightScrren()
        {
            return m_RightMesh.gameObject;
        }

        public override int GetScreenRotator()
        {
            return m_Rotator;
        }

        //设置播放区域的贴图
        public override void SetTexture(Texture tx)
        {
            // A null texture is ignored, so TextureInstance and both materials keep their previous
            // texture.
            if (tx == null)
                return;
            BraneTroCommon.Log("out screen SetTexture");
            base.SetTexture(tx);
            m_LeftMesh.gameObject.GetComponent<Renderer>().material.mainTexture = tx;
            m_RightMesh.gameObject.GetComponent<Renderer>().material.mainTexture = tx;
        }

        public override void SetPlayMode(bool is3d)
        {
            // In 3D, the right mesh samples the left half of the frame (scale 0.5, offset 0) and
            // the left mesh the right half (offset 0.5), each on its own layer, and the right mesh
            // is shown. In 2D, both sample the whole texture on the default layer and the right
            // mesh is hidden.
            _Is3D = is3d;
            if (_Is3D)
            {
                string layerLeft = BFScreenManager.LeftLayerName;
                string layerRight = BFScreenManager.RightLayerName;

                Vector2 texScale = new Vector2(0.5f, 1f);
                Vector2 uvOffset = new Vector2(0.0f, 0f);
                MeshRenderer r = m_RightMesh.gameObject.GetComponent<MeshRenderer>();
                r.material.SetTextureScale("_MainTex", texScale);
                r.material.SetTextureOffset("_MainTex", uvOffset);
                r.material.SetFloat("_URight", 0.5f);

                texScale = new Vector2(0.5f, 1f);
                uvOffset = new Vector2(0.5f, 0f);
                r = m_LeftMesh.GetComponent<MeshRenderer>();
                r.material.SetTextureScale("_MainTex", texScale);
                r.material.SetTextureOffset("_MainTex", uvOffset);

                m_LeftMesh.gameObject.layer = LayerMask.NameToLayer(layerLeft);
                m_RightMesh.gameObject.layer = LayerMask.NameToLayer(layerRight);
                m_RightMesh.gameObject.SetActive(true);
                r.material.SetFloat("_ULeft", 0.5f);
            }
            else
            {
                string layerLeft = BFScreenManager.DefaultLayerName;
                string layerRight = BFScreenManager.DefaultLayerName;

                Vector2 texScale = new Vector2(1f, 1f);
                Vector2 uvOffset = new Vector2(0.0f, 0f);
                MeshRenderer r = m_RightMesh.gameObject.GetComponent<MeshRenderer>();
                r.material.SetTextureScale("_MainTex", texScale);
                r.material.SetTextureOffset("_MainTex", uvOffset);
                r.material.SetFloat("_URight", 1f);

                r = m_LeftMesh.gameObject.GetComponent<MeshRenderer>();
                r.material.SetTextureScale("_MainTex", texScale);
                r.material.SetTextureOffset("_MainTex", uvOffset);
                r.material.SetFloat("_ULeft", 0f);

                m_LeftMesh.gameObject.layer = LayerMask.NameToLayer(layerLeft);
                m_RightMesh.gameObject.layer = LayerMask.NameToLayer(layerRight);
                m_RightMesh.gameObject.SetActive(false);
            }

            // Offsets depend on the mode, so they are recomputed from the stored screen size. This
            // does nothing until a non-zero size has been set.
            Resize(ScreenWidth, ScreenHeight);
        }

        //重新设置屏幕大小
        public override void Resize(int width, int height)
        {
            // Ignored for a zero size or when auto-resize is off; in those cases ScreenWidth and
            // ScreenHeight are not updated either.
            if (width == 0 || height == 0 || _AutoResize == false)
                return;

            ScreenWidth = width;
            ScreenHeight = height;
            float cW = width;
            float cH = height;

            if (_Is3D)
            {
                float screenScale = (float)width / height;
                BraneTroCommon.Log("**********3d width " + width + "height " + height + "fffff " + screenScale);
                // A 3D screen at least 2.5 times wider than tall gives each half-frame half the
                // width. For example, 3840x1080 yields cW 1920, the same fit as a 1920x1080 2D
                // screen.
                if (screenScale >= 2.50f) //横屏
                {
                    cW = width * 0.5f;
                }
            }
            // The fit is computed against a fixed 1920x1080 frame, not the video's own size, so
            // videoScale is always 0.5625.
            Vector3 texSize = new Vector3(1920, 1080, 0);
            float videoScale = texSize.y / texSize.x;

            m_Rotator = m_LeftMesh.gameObject.GetComponent<Renderer>().material.GetInt("_Rotator");
            // At 90 or 270 degrees the original width and height are swapped, which replaces any
            // 3D halving above.
            if (m_Rotator == 90 || m_Rotator == 270)
            {
                cW = height;
                cH = width;
            }

            //播放缩放比例
            float viewScale = cH / cW;
            float reScale = videoScale / viewScale;

            Vector3 iToViewSize = texSize;
            MEDIA_SCALE viewMediaScale;
            // Example for a 1440x1080 screen with no rotation: viewScale is 0.75 and reScale is
            // 0.75. Since 0.5625 < 0.75, the frame scales to 1440x810, then X_TO_Y sets the height
            // to 1440*0.75, giving 1440x1080. For a 1080x1920 portrait screen, viewScale is about
            // 1.778, and Y_TO_X gives 1080/1.778 = 607.5 wide by 1080 high.
            if (viewScale < 1)
            {
                if (videoScale < 1 && viewScale > videoScale)
                {
                    iToViewSize *= reScale;
                }
                viewMediaScale = MEDIA_SCALE.SCALE_X_TO_Y;
            }
            else
            {
                if (videoScale > 1 && viewScale > videoScale)
                {
                    iToViewSize *= reScale;
                }
                viewMediaScale = MEDIA_SCALE.SCALE_Y_TO_X;
            }

            if (viewMediaScale == MEDIA_SCALE.SCALE_X_TO_Y)
                iToViewSize = new Vector3(iToViewSize.x, iToViewSize.x * viewScale, iToViewSize.z);
            else if (viewMediaScale == MEDIA_SCALE.SCALE_Y_TO_X)
                iToViewSize = new Vector3(iToViewSize.y / viewScale, iToViewSize.y, iToViewSize.z);

            cW = iToViewSize.x;
            cH = iToViewSize.y;

            BraneTroCommon.Log("iWidth" + cW + " iHeight" + cH);

            //比例（可根据具体情况再处理）
            float offsetH = Mathf.Clamp(1 - (cW / 1920), 0, 1f) * 0.5f;
            float offsetV = Mathf.Clamp(1 - (cH / 1080), 0, 1f) * 0.5f;

            m_LeftMesh.gameObject.GetComponent<Renderer>().material.SetFloat("_UOffset", offsetH);
            m_LeftMesh.gameObject.GetComponent<Renderer>().material.SetFloat("_VOffset", offsetV);

            m_RightMesh.gameObject.GetComponent<Renderer>().material.SetFloat("_UOffset", offsetH);
            m_RightMesh.gameObject.GetComponent<Renderer>().material.SetFloat("_VOffset", offsetV);
        }

        //翻转
        public override void Flip()
        {
            // Returns while ScreenWidth is zero. Otherwise the angle steps by 90 from the
            // material's current value and wraps 270 to 0, both meshes get the same value, and
            // Resize reapplies the fit for the new orientation.
            if (ScreenWidth == 0 || ScreenWidth == 0)
                return;

            m_Rotator = m_LeftMesh.gameObject.GetComponent<Renderer>().material.GetInt("_Rotator");
            m_Rotator += 90;
            if (m_Rotator >= 360)
            {
                m_Rotator = 0;
            }
            m_LeftMesh.gameObject.GetComponent<Renderer>().material.SetInt("_Rotator", m_Rotator);
            m_RightMesh.gameObject.GetComponent<Renderer>().material.SetInt("_Rotator", m_Rotator);
            Resize(ScreenWidth, ScreenHeight);
        }

        //按角度翻转 如 90 180 270 360
        public override void FlipByAngle(int angle)
        {
            if (ScreenWidth == 0 || ScreenWidth == 0)
                return;

            m_Rotator = angle;
            // Any angle of 360 or more becomes 0 rather than being reduced by 360, so 450 also
            // gives 0. Smaller values, including negative ones, are written as given.
            if (m_Rotator >= 360)
            {
                m_Rotator = 0;
            }
            m_LeftMesh.gameObject.GetComponent<Renderer>().material.SetInt("_Rotator", m_Rotator);
            m_RightMesh.gameObject.GetComponent<Renderer>().material.SetInt("_Rotator", m_Rotator);
            Resize(ScreenWidth, ScreenHeight);
        }

        void Update()
        {

        }
    }
}
