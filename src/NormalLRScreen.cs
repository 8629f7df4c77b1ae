/*
 * Drives a two-mesh screen in which each eye samples half the texture width. SetPlayMode always
 * marks the screen as 3D, whatever is3D says, and Resize flattens wide 3D frames outside VR mode.
 */
using AlvoMex;
using UnityEngine;


public class NormalLRScreen : BFScreenOutSide
{
    [SerializeField]
    private MeshFilter _leftScreen;
    [SerializeField]
    private MeshFilter _rightScreen;

    private Vector3 _defaultScale;
    public bool IsVrMode { get; set; }

    private void Awake()
    {
        _defaultScale = transform.localScale;
        SetScreenMesh(_leftScreen, _rightScreen);
    }

    public override void SetPlayMode(bool is3D)
    {
        _Is3D = true;

        // Scale 0.5 with offset 0 covers u 0–0.5 on the right screen; offset 0.5 covers u 0.5–1 on
        // the left.
        var scale = new Vector2(0.5f, 1f);
        var offset = new Vector2(0f, 0f);
        var render = _rightScreen.gameObject.GetComponent<MeshRenderer>();
        render.material.SetTextureScale("_MainTex", scale);
        render.material.SetTextureOffset("_MainTex", offset);
        render.material.SetFloat("_URight", 0.5f);

        scale = new Vector2(0.5f, 1f);
        offset = new Vector2(0.5f, 0f);
        render = _leftScreen.GetComponent<MeshRenderer>();
        render.material.SetTextureScale("_MainTex", scale);
        render.material.SetTextureOffset("_MainTex", offset);
        render.material.SetFloat("_ULeft", 0.5f);

        Resize(ScreenWidth, ScreenHeight);
    }

    public override void Resize(int width, int height)
    {
        base.Resize(width, height);

        // For example, 3840×1080 gives 3.56. Outside VR mode a 3D screen is then halved in height
        // and enlarged by 1.1; otherwise the scale saved in Awake is restored.
        var ratio = (float)width / height;
        if (!IsVrMode && _Is3D && ratio >= 2.5)
        {
            transform.localScale = new Vector3(_defaultScale.x, _defaultScale.y * 0.5f, _defaultScale.z) * 1.1f;
        }
        else
        {
            transform.localScale = _defaultScale;
        }
    }
}
