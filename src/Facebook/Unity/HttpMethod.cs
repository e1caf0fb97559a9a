namespace Facebook.Unity
{
    /// <summary>
    /// Enumeration of HTTP methods. This is used for when making Graph API calls.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Retrieve the information identified by the URL.
        /// </summary>
        GET,

        /// <summary>
        /// Accept the information enclosed (eg. form details).
        /// </summary>
        POST,

        /// <summary>
        /// Delete the information identified by the URL.
        /// </summary>
        DELETE
    }
}
