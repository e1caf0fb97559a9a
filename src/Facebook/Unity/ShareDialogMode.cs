namespace Facebook.Unity
{
    /// <summary>
    /// Defines the mode the share dialog renders in.
    /// </summary>
    /// <remarks>
    /// Not some of these may not be obviously documented at this time.  These are indented to be the same as
    /// the Facebook SDK.
    /// </remarks>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Let the SDK decide what mode to run the share dialog in.
        /// </summary>
        AUTOMATIC,

        /// <summary>
        /// Run the share composer within the Facebook app.
        /// </summary>
        NATIVE,

        /// <summary>
        /// Run the share dialog using a web view.
        /// </summary>
        WEB,

        /// <summary>
        /// Run the share dialog as a feed post with a link attachment.
        /// </summary>
        FEED
    }
}
