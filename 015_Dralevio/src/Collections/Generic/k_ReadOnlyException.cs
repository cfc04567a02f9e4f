using System;


namespace Dralevio.Collections.Generic
{
	/// <summary>
	/// Indicates write/set operation is not allowed in read-only
	/// class instance.
	/// </summary>
	public class k_ReadOnlyException : InvalidOperationException
	{
		/// <summary>
		/// Initializes new instance of <see cref="k_ReadOnlyException"/>
		/// class with specified message.
		/// </summary>
		/// <param name="as_Message">
		/// Error message.
		/// </param>
		public k_ReadOnlyException(string as_Message)
			: base(as_Message)
		{
		}


		/// <summary>
		/// Initializes new instance of <see cref="k_ReadOnlyException"/>
		/// class with generic message.
		/// </summary>
		public k_ReadOnlyException()
			: base("Write/set operation is not allowed for the class instance")
		{
		}
	}
}
