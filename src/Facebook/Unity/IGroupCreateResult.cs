namespace Facebook.Unity
{
    /// <summary>
    /// Defines properties for the group create result object.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>Gets the identifier of the newly created group</summary>
        /// <value>The group Id.</value>
        string GroupId { get; }
    }
}
