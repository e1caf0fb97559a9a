/*
 * Mobile-only handlers that receive a ResultContainer when an app invite, a deferred app link
 * fetch or an access token refresh completes.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookResultHandler : IFacebookResultHandler
    {
        void OnAppInviteComplete(ResultContainer resultContainer);

        void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);

        void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
    }
}
