namespace Facebook.Unity
{
    /// <summary>
    /// OG action types.
    /// The list of available action operations on the fb.ogaction endpoint.
    /// https://developers.facebook.com/docs/reference/fql/fb_og_action
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// The user performed an action (e.g. fb_sample_music:listen within the app.
        /// </summary>
        SEND,

        /// <summary>
        /// The user was asked to perform an action (e.g. fb_sample_music:share) 
        /// within the app and responded. 
        /// </summary>
        ASKFOR,

        /// <summary>
        /// The user has been asked to perform an action on the Facebook website (e.g. fb_sample_music:favorite)
        /// and responded.
        /// </summary>
        TURN
    }
}
