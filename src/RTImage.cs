/*
 * Renders a camera into a temporary 4x anti-aliased render texture and copies it into a new
 * Texture2D, or copies from whatever render target is currently active. GetByCamera then sets the
 * camera target and the active render texture to null and destroys the render texture. The caller
 * owns the returned Texture2D.
 */
using UnityEngine;

public static class RTImage
{
    public static Texture2D GetByCamera(Camera cam, int width, int height)
    {
        RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        rt.antiAliasing = 4;
        rt.generateMips = false;

        cam.targetTexture = rt;
        cam.Render();
        cam.targetTexture = null;

        RenderTexture.active = rt;

        Texture2D image = GetScreenshot(width, height);

        RenderTexture.active = null;
        Object.DestroyImmediate(rt);

        return image;
    }

    public static Texture2D GetScreenshot(int width, int height)
    {
        Texture2D image = new Texture2D(width, height, TextureFormat.RGBA32, false);
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);       
        image.Apply();
        return image;
    }
}
