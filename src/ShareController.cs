using System.IO;
using UnityEngine;

public static class ShareController
{
    private const string FileName = "share.png";

    /// <summary>
    /// picturePrefab must hold a UITexture and a Camera (in it or its children): the texture goes
    /// into the UITexture and the camera renders the picture at the texture's size. The PNG is
    /// written to persistentDataPath/share.png and all temporaries are destroyed before returning,
    /// so the caller may destroy the texture right after.
    /// </summary>
    public static void ShareScreenshot(Texture texture, GameObject picturePrefab, string subject, string body)
    {
        var picture = Object.Instantiate(picturePrefab);
        picture.SetActive(true);
        picture.GetComponentInChildren<UITexture>().mainTexture = texture;
        Texture2D image = RTImage.GetByCamera(picture.GetComponentInChildren<Camera>(), texture.width, texture.height);
        Object.DestroyImmediate(picture);

        Directory.CreateDirectory(Application.persistentDataPath);
        string path = Path.Combine(Application.persistentDataPath, FileName);
        File.WriteAllBytes(path, image.EncodeToPNG());
        Object.DestroyImmediate(image);

        Share(path, subject, body);
    }

#if UNITY_ANDROID && !UNITY_EDITOR
    private static void Share(string path, string subject, string body)
    {
        var intentClass = new AndroidJavaClass("android.content.Intent");
        var intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intent.Call<AndroidJavaObject>("setType", "image/png");
        var uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + path);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, subject);
        activity.Call("startActivity", chooser);
    }
#else
    private static void Share(string path, string subject, string body)
    {
        Debug.Log("Share: " + path + " | " + subject + " | " + body);
    }
#endif
}
