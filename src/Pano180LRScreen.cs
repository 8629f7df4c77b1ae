/*
 * Drives a two-mesh screen. SetPlayMode sets _Orientation to 0 on both materials whatever is3D
 * says; Resize only records the size, and flips do nothing.
 */
using AlvoMex;
using UnityEngine;

public class Pano180LRScreen : BFScreenOutSide
{
    [SerializeField]
    private MeshFilter _leftScreen;
    [SerializeField]
    private MeshFilter _rightScreen;

    private void Awake()
    {
        SetScreenMesh(_leftScreen, _rightScreen);
    }

    public override void SetPlayMode(bool is3D)
    {
        // Both eyes get the same value, unlike the 1 set by the 360 up-down screen.
        _leftScreen.GetComponent<Renderer>().material.SetFloat("_Orientation", 0f);
        _rightScreen.GetComponent<Renderer>().material.SetFloat("_Orientation", 0f);
    }

    public override void Resize(int width, int height)
    {
        ScreenWidth = width;
        ScreenHeight = height;
    }

    public override void Flip()
    {
    }

    public override void FlipByAngle(int angle)
    {
    }
}
