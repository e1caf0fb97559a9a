namespace Facebook.Unity
{
    using UnityEngine;

    /// <summary>
    /// Defines accessors for results of Pay requests.
    /// </summary>
    public interface IPayResult : IResult
    {
        /// <summary>
        /// Gets the error code from a failed request.
        /// </summary>
        /// <value>The error code.</value>
        long ErrorCode
        {
            // A long, so codes outside the int range are kept intact.
            get;
        }
    }
}
