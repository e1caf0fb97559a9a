/*
 * Sends a friend invite or a friend request through VkManagerComponent and keeps the outcome. Send
 * picks the manager coroutine by request type and yields to it. The callback copies the status
 * into Success and the manager's current Error into Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class VkSendRequestLoader
{
    public VkSendRequestLoader()
    {

    }

    public string Error { get; private set; }
    public bool Success { get; private set; }

    public IEnumerator Send(VkRequestType vkRequestType, string sendedUserId, string text, string uniqueName, string key, bool separate)
    {
        switch (vkRequestType)
        {
            case VkRequestType.Invite:
                yield return VkManagerComponent.Instance.InviteFriend(sendedUserId, text, uniqueName, key, status =>
                    {
                        Success = status;
                        // Error is read from the manager when the callback runs, so it holds
                        // whatever the manager has at that moment.
                        Error = VkManagerComponent.Instance.Error;
                    });
                break;
            case VkRequestType.Request:
                yield return VkManagerComponent.Instance.RequestFriend(sendedUserId, text, uniqueName, key, status =>
                {
                    Success = status;
                    Error = VkManagerComponent.Instance.Error;
                });
                break;
            default:
                // Send is an iterator, so this throw happens when the coroutine first runs, not
                // when Send is called.
                throw new NotImplementedException("Haven't implementation for: " + vkRequestType);
        }
    }
}
