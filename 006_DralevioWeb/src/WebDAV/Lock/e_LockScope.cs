namespace Dralevio.Web.WebDAV.Lock {
	/// <summary>
	/// Defines the scope of locks.Classes coresponds to the WebDAV
	/// lock types used in LOCK method.
	/// </summary>
	/// <remarks>
	/// 1 byte enum is used to save storage.
	/// </remarks>
	public enum e_LockScope : byte {
		/// <summary>
		/// Shared is 0, so a default e_LockScope value is Shared.
		/// </summary>
		Shared,
		Exclusive,
	}
}
