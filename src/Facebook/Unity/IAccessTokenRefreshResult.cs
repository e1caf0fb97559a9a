namespace Facebook.Unity
{
	/// <summary>
	/// Provides a container for the access token refresh result from the native SDK.
	/// </summary>
	public interface IAccessTokenRefreshResult : IResult
	{
		/// <summary>
		/// Gets the access token.
		/// </summary>
		/// <value>The current access token.</value>
		AccessToken AccessToken
		{
			// Only a getter; error and cancel state come from the inherited IResult members.
			get;
		}
	}
}
