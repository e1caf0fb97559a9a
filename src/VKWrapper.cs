/*
 * Forwards game commands to a Java plugin class through Unity's Android bridge. Each public method
 * looks up the current Unity activity, calls a static method on the Java Sender class, and then
 * logs and clears any pending Java exception. Most commands go through StartActivityForCallBack
 * with a command name, the activity and one string in which several arguments are joined by "<,>".
 * Only isLoggedIn reads a value back directly. The static game object name set by init is passed
 * with every later command, so init is expected to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every command builds fresh bridge objects inside using blocks, so no Java reference is kept
/// between calls. The fields below are never assigned here and stay null; only the static
/// _gameObjId carries state from one call to the next.
/// </summary>
public class VKWrapper : IVKWrapper {
    /// <summary>
    /// Static, so one value is shared by every VKWrapper instance. It keeps this default until init
    /// replaces it, and every later command passes it as the first argument of
    /// StartActivityForCallBack.
    /// </summary>
    static string _gameObjId = "VkManagerComponent";
    private AndroidJavaClass _ActivityClass;
    private AndroidJavaObject _ActivityObject;
    private AndroidJavaClass _MyActivityClass;
    
    public VKWrapper() 
    {
        
    }

    /// <summary>
    /// Stores gameObjID for later commands, then sends the INIT command with the version first:
    /// appID 123 with vkVersion "5.33" becomes "5.33&lt;,&gt;123". Unlike the other commands there
    /// is no try/catch here, so a managed exception from the bridge reaches the caller, after
    /// _gameObjId has already been replaced.
    /// </summary>
    public void init(int appID, string vkVersion, string gameObjID)
    {
        _gameObjId = gameObjID;

        to_log("Start");

        Debug.Log("vk plugin -> init java class");

        // UnityPlayer.currentActivity is the running Android activity. The stacked using blocks
        // release these Java references in reverse order when the block ends, including when an
        // exception leaves it.
        using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
        {

            jcVkSender.CallStatic("StartActivityForCallBack", gameObjID, "INIT", currentActivity, vkVersion+"<,>"+appID );


            // A pending Java exception is printed to the Android log by ExceptionDescribe and
            // removed by ExceptionClear, so later JNI calls on this thread are not made while it
            // is still pending.
            if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
            {
                Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }

            // Runs after the first check has cleared any pending exception, so it logs again only
            // if another exception is pending by this point.
            if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
            {
                Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }
        }
        Debug.Log("vk plugin -> init called");

        to_log("Finish");
    }
    /// <summary>
    /// Sends LOGIN and returns at once without waiting; no login result is read here.
    /// </summary>
    public void login()
    {
        to_log("Login");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                // The empty string keeps the same four-argument call shape that every
                // StartActivityForCallBack call in this class uses.
                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "LOGIN", currentActivity, String.Empty);
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                
            }
            
        }

        catch (Exception ex)
        {
            // Only the message is logged, so the caller sees no sign that login failed.
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// result starts as false, so a managed exception, which is caught below, makes the method
    /// report that the user is not logged in.
    /// </summary>
    public bool isLoggedIn()
    {
        to_log("isLoggedIn");
        bool result = false;
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                // Unlike the other commands, this is a direct synchronous call whose boolean comes
                // straight back through the bridge.
                result = jcVkSender.CallStatic<bool>("isLoggedIn");

                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                    
                }
                
            }
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
        return result;
    }

    /// <summary>
    /// Packs four fields in the order content, groupID, imageID, url: "Hi", 5, 7 and "u" give
    /// "Hi&lt;,&gt;5&lt;,&gt;7&lt;,&gt;u".
    /// </summary>
    public void post(string content, int groupID, int imageID, string url)
    {
        to_log("Login");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "POST", currentActivity, content + "<,>" +
                    groupID + "<,>" +
                    imageID + "<,>" + url);
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                
            }
            // Written whenever the using block ends without a managed exception, even after a Java
            // exception was logged and cleared above. It only marks that the request was handed
            // over.
            to_log("SUCCESS:  post");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Sends JOIN_GROUP with the group id as the whole argument, so 42 is sent as "42".
    /// </summary>
    public void joinGroup(int groupID)
    {
        to_log("joinGroup");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "JOIN_GROUP", currentActivity, groupID.ToString());
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                
            }
            to_log("SUCCESS:  joinGroup");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Same shape as joinGroup, but sent under the LEAVE_GROUP command.
    /// </summary>
    public void leave(int groupID)
    {
        to_log("leaveGroup");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "LEAVE_GROUP", currentActivity, groupID.ToString());

                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
            to_log("SUCCESS:  leaveGroup");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Joins the ids with "&lt;,&gt;" in list order: [1, 2, 3] becomes "1&lt;,&gt;2&lt;,&gt;3", a
    /// single id has no separator, and an empty list gives an empty string. A null list makes
    /// Select throw inside the try, where the exception is caught and logged.
    /// </summary>
    public void getGroups(List<int> groupIds)
    {
        to_log("getGroups");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "GET_GROUPS_BY_ID", currentActivity, String.Join("<,>", groupIds.Select(s => s.ToString()).ToArray()));
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                
            }
            to_log("SUCCESS:  getGroups:");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Sends LOGOUT with an empty argument. Unlike most other commands, no success line is logged
    /// afterwards.
    /// </summary>
    public void logout()
    {
        to_log("logout");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "LOGOUT", currentActivity, String.Empty);

                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// count comes first and offset second, so count 20 with offset 40 gives "20&lt;,&gt;40". No
    /// friend data is returned here; this only hands the request to the Java side.
    /// </summary>
    public void getAppFriends(int count, int offset)
    {
        to_log("getAppFriends");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {
                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "GET_APP_FRIENDS", currentActivity,
                    count + "<,>" + offset);
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
            to_log("SUCCESS:  getAppFriends:");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Uses the same argument format as getAppFriends. The command text is exactly what the Java
    /// side receives, so editing the string changes which command is sent.
    /// </summary>
    public void getAvailableFriends(int count, int offset)
    {
        to_log("getAvialableFriends");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {
                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "GET_APP_AVIALABLE_FRIENDS", currentActivity,
                    count + "<,>" + offset);
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
            to_log("SUCCESS:  getAvailableFriends:");

        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Sends GET_USER with no arguments; no user data is read back here.
    /// </summary>
    public void getUser()
    {
        to_log("get User");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "GET_USER", currentActivity, String.Empty);
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
            to_log("SUCCESS:  getUser:");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }


    /// <summary>
    /// Packs userId, inviteText, requestName and inviteKey in that order, so 7, "Join", "r", "k"
    /// gives "7&lt;,&gt;Join&lt;,&gt;r&lt;,&gt;k". A null string concatenates as empty, so a null
    /// inviteKey leaves a trailing "&lt;,&gt;" with nothing after it.
    /// </summary>
    public void sendInvitation(int userId, String inviteText, String requestName, String inviteKey)
    {
        to_log("sendInvitation");
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "INVITE_FRIENDS", currentActivity,
                    userId + "<,>" + inviteText + "<,>" + requestName + "<,>" + inviteKey);
                
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
            to_log("SUCCESS:  sendInvitation:");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }
    /// <summary>
    /// Same four-field layout as sendInvitation, sent as REQUEST_TO_FRIENDS.
    /// VkManagerComponent.RequestFriend calls this and then waits for a matching response.
    /// </summary>
    public void sendRequest(int userId, String requestText, String requestName, String requestKey)
    {
        to_log("sendRequest");

        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var jcVkSender = new AndroidJavaClass("vk.vkplugin.Sender"))
            {

                jcVkSender.CallStatic("StartActivityForCallBack", _gameObjId, "REQUEST_TO_FRIENDS", currentActivity,
                    userId + "<,>" + requestText + "<,>" + requestName + "<,>" + requestKey);

                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
                if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
                {
                    Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe();
                    AndroidJNI.ExceptionClear();
                }
            }
            to_log("SUCCESS:  sendRequest:");
        }

        catch (Exception ex)
        {
            to_log("ERROR:" + ex.Message);
        }
    }

    /// <summary>
    /// Gives every wrapper log line one shared "TAG." prefix.
    /// </summary>
    private void to_log(String message)
    {
        Debug.Log("TAG." + message);
    }
    /// <summary>
    /// Only logs when the value is null and never throws; the message says which value was missing.
    /// </summary>
    private void ensure_not_null(object mustBeNotNull, String message)
    {
        if (mustBeNotNull == null)
            to_log("NULL is detected: " + message);
    }


}
