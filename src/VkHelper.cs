/*
 * Static helpers around the VK login state: they decide whether the login screen should be shown,
 * submit a score for the first user returned by VkUsersLoader, and open a VK public page.
 */
using System.Collections;
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class VkHelper {
    public VkHelper()
    {
    }


    public static bool IsNeedShowLoginScreen()
    {
        if (VkApi.VkApiInstance.IsUserLoggedIn)
        {
            return false;
        }
        return true;
    }

    public static void IncAttemptLoginScreenShow()
    {
    }

    /// <summary>
    /// Stops quietly, without reporting anything, when the user is not logged in, the user load
    /// fails or returns no users. Otherwise it sends the score under the first user's id.
    /// </summary>
    public static IEnumerator TrySubmitScore(int score)
    {
        if (!VkApi.VkApiInstance.IsUserLoggedIn)
        {
            yield break;
        }
        VkUsersLoader currentUserLoader = new VkUsersLoader();
        yield return currentUserLoader.Load(null);
        if (!string.IsNullOrEmpty(currentUserLoader.Error))
        {
            yield break;
        }
        if (currentUserLoader.VkUserList == null || currentUserLoader.VkUserList.Count == 0)
        {
            yield break;
        }
        VkSendScoreLoader loader = new VkSendScoreLoader();
        yield return loader.Send(currentUserLoader.VkUserList[0].id.ToString(), score);
    }

    public static bool TryShowLoginScreen()
    {
        if (!VkHelper.IsNeedShowLoginScreen())
        {
            return false;
        }
        ScreenController.instance.SelectScreen<AccountLogInScreen>(false);
        return true;
    }

    public static void OpenVkPublicPage(int publicId)
    {
        Application.OpenURL(string.Format("http://vk.com/public{0}", publicId.ToString()));
    }
}
