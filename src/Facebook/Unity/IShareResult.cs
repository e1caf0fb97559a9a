namespace Facebook.Unity
{
    /// <summary>
    /// Defines the share result object.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the post identifier.
        /// </summary>
        /// <value>The post identifier.</value>
        string PostId
        {
            // A read-only string; the IResult members carry the error and cancel state.
            get;
        }
    }
}
