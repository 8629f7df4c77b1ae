/*
 * Shows video on a single mesh passed as both screens; play mode and flips do nothing, and
 * resizing only records the size.
 */
using AlvoMex;
using UnityEngine;

public class Pano360Screen : BFScreenOutSide
{
    [SerializeField]
    private MeshFilter _screen;

    private void Awake()
    {
        SetScreenMesh(_screen, _screen);
    }

    public override void SetPlayMode(bool is3D)
    {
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
