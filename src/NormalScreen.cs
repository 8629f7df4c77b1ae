/*
 * Maps the whole video texture onto one mesh used for both eyes, whatever is3D says.
 */
using AlvoMex;
using UnityEngine;

public class NormalScreen : BFScreenOutSide
{
    [SerializeField]
    private MeshFilter _screen;

    private void Awake()
    {
        SetScreenMesh(_screen, _screen);
    }

    public override void SetPlayMode(bool is3D)
    {
        _Is3D = false;

        // Scale 1 and offset 0 with _ULeft 0 and _URight 1 cover the full texture; Resize then
        // reapplies the stored size.
        var scale = new Vector2(1f, 1f);
        var offset = new Vector2(0f, 0f);
        var render = _screen.gameObject.GetComponent<MeshRenderer>();
        render.material.SetTextureScale("_MainTex", scale);
        render.material.SetTextureOffset("_MainTex", offset);
        render.material.SetFloat("_ULeft", 0f);
        render.material.SetFloat("_URight", 1f);
        Resize(ScreenWidth, ScreenHeight);
    }
}
