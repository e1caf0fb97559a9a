namespace Facebook.Unity
{
	/// <summary>
	/// Used when the results need to be raised along with a callback ID.
	/// </summary>
	internal interface IInternalResult : IResult
	{
		/// <summary>
		/// Gets the original callback ID used.
		/// </summary>
		/// <value>Callback identifier.</value>
		string CallbackId
		{
			// Internal, so this is visible only inside its own assembly and its friend assemblies.
			get;
		}
	}
}
