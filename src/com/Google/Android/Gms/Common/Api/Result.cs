namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Represents the result of an operation.
    /// </summary>
    public interface Result
    {
        /// <summary>
        /// Retrieves a <see cref="Com.Google.Android.Gms.Common.Api.Status" /> object that describes the status of the operation.
        /// </summary>
        /// <returns>The status of the operation.</returns>
        Status getStatus();
    }
}
