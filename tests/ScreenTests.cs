/*
 * Checks the shader parameters BFScreenOutSide writes to its left and right mesh materials for 2D
 * playback, side-by-side 3D and 90-degree rotation. Screen3840 gives each eye a MeshRenderer and
 * MeshFilter, registers both and sizes the screen to 3840x1080. Mat reads back the renderer's
 * material, where those parameters land.
 */
using AlvoMex;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    private static Material Mat(MeshFilter mesh)
    {
        return mesh.GetComponent<MeshRenderer>().material;
    }

    private static MeshFilter Mesh(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<MeshFilter>();
    }

    private static BFScreenOutSide Screen3840(out MeshFilter left, out MeshFilter right)
    {
        var screen = new GameObject("Screen").AddComponent<BFScreenOutSide>();
        left = Mesh("Left");
        right = Mesh("Right");
        screen.SetScreenMesh(left, right);
        screen.Resize(3840, 1080);
        return screen;
    }

    [Fact]
    public void PlayMode3DSplitsTheWideFrame()
    {
        Engine.Reset();
        var screen = Screen3840(out MeshFilter left, out MeshFilter right);
        // 2D: the whole 3840x1080 frame is fitted, so a quarter is cut top and bottom.
        Assert.False(right.gameObject.activeSelf);
        Assert.Equal(0.25f, Mat(left).GetFloat("_VOffset"), 4);

        // In 3D the right mesh is shown, and each eye is put on its own layer, 8 for left and 9
        // for right.
        screen.SetPlayMode(true);
        Assert.True(right.gameObject.activeSelf);
        Assert.Equal(8, left.gameObject.layer);
        Assert.Equal(9, right.gameObject.layer);
        // Each eye samples half the texture width: the left starts at u = 0.5 and the right at u =
        // 0.
        Assert.Equal(new Vector2(0.5f, 1f), Mat(left).GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(0.5f, 0f), Mat(left).GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0f, 0f), Mat(right).GetTextureOffset("_MainTex"));
        Assert.Equal(0.5f, Mat(left).GetFloat("_ULeft"));
        Assert.Equal(0.5f, Mat(right).GetFloat("_URight"));
        // 3D: each eye gets 1920x1080, which fits exactly.
        Assert.Equal(0f, Mat(left).GetFloat("_VOffset"));
        Assert.Equal(0f, Mat(right).GetFloat("_UOffset"));
        Assert.Equal(3840, screen.ScreenWidth);
    }

    [Fact]
    public void FlipSteps90Degrees()
    {
        Engine.Reset();
        var screen = Screen3840(out MeshFilter left, out MeshFilter right);
        screen.SetPlayMode(true);
        // Four Flips step through 90, 180 and 270, and the fourth wraps back to 0.
        foreach (int angle in new[] { 90, 180, 270, 0 })
        {
            screen.Flip();
            Assert.Equal(angle, screen.GetScreenRotator());
            Assert.Equal(angle, Mat(left).GetInt("_Rotator"));
            Assert.Equal(angle, Mat(right).GetInt("_Rotator"));
            // Turned by 90, the 3840x1080 view is fitted upright: 1080 / (3840 / 1080) wide.
            float u = angle % 180 == 90 ? (1 - 1080f / (3840f / 1080f) / 1920f) * 0.5f : 0f;
            // At 90 or 270: 1080 / (3840 / 1080) = 303.75; 303.75 / 1920 ≈ 0.1582; (1 - 0.1582) ×
            // 0.5 ≈ 0.4209. At 0 and 180 the offset is 0.
            Assert.Equal(u, Mat(right).GetFloat("_UOffset"), 4);
        }
    }
}
