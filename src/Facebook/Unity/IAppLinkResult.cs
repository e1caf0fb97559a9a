namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines properties for the App Link result object.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>Gets the URL.</summary>
        /// <value>The URL.</value>
        string Url { get; }

        /// <summary>Gets the target URL.</summary>
        /// <value>The target URL.</value>
        string TargetUrl
        {
            // Get-only, like every member here, so the interface gives no way to set the links.
            get;
        }

        /// <summary>Gets the referer app link.</summary>
        /// <value>The referer app link.</value>
        string Ref
        {
            get;
        }

        /// <summary>Gets the link extras.</summary>
        /// <value>The link extras.</value>
        IDictionary<string, object> Extras
        {
            // Values are typed object, so callers cast each extra themselves.
            get;
        }
    }
}
