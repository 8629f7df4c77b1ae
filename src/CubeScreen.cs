/*
 * Shows video on a single mesh passed as both screens; play mode and flips are ignored, and
 * resizing only records the new width and height.
 */
using AlvoMex;
using UnityEngine;


public class CubeScreen : BFScreenOutSide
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
