namespace Facebook.Unity
{
    /// <summary>
    /// Used internally to communicate the type of platform eg. android.
    /// </summary>
	internal enum FacebookUnityPlatform
	{
        /// <summary>
        /// Unknown
        /// </summary>
		Unknown,
        /// <summary>
        /// Android
        /// </summary>
		Android,
        /// <summary>
        /// iOS
        /// </summary>
		IOS,
        /// <summary>
        /// WebGL
        /// </summary>
		WebGL,
        /// <summary>
        /// Web player
        /// </summary>
		WebPlayer
	}
}
