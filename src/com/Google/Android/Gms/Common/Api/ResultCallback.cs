namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Callback for receiving a <see cref="Com.Google.Android.Gms.Common.Api.Result" />.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        /// <summary>
        /// Called when the result is ready.
        /// </summary>
        void onResult(R result);
    }
}
