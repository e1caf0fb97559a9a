namespace Facebook.Unity
{
    /// <summary>
    /// Defines the login result object.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The current access token.</value>
        AccessToken AccessToken
        {
            // Same property shape as IAccessTokenRefreshResult, but the two interfaces are
            // unrelated types.
            get;
        }
    }
}
