/*
 * Combines several IResourceGuard instances into one, passing each Check and UpdateCurrentValue
 * call to every guard in the order they were added.
 */
using System.Collections.Generic;
using System.Web;

namespace Dralevio.Web
{
	public class MultiResourceGuard : IResourceGuard
	{
		private List<IResourceGuard> resourceGuards;

		public MultiResourceGuard()
			: this(new List<IResourceGuard>(5))
		{ }

		/// <summary>
		/// Copies the sequence, so later changes to the caller's collection have no effect; a null
		/// argument throws.
		/// </summary>
		public MultiResourceGuard(IEnumerable<IResourceGuard> resourceGuards)
		{
			this.resourceGuards = new List<IResourceGuard>(resourceGuards);
		}

		public void Add(IResourceGuard resourceGuard)
		{
			resourceGuards.Add(resourceGuard);
		}

		public bool Remove(IResourceGuard resourceGuard)
		{
			return resourceGuards.Remove(resourceGuard);
		}

		#region IResourceGuard Members

		/// <summary>
		/// If a guard throws, the exception propagates and the guards after it are not called.
		/// </summary>
		public void Check(HttpContext context, long contentLength, ResourceAccessType accessType)
		{
			foreach (IResourceGuard guard in resourceGuards)
			{
				guard.Check(context, contentLength, accessType);
			}
		}

		public void UpdateCurrentValue(HttpContext context, long inBytes, long outBytes, long savedBytes, long deletedBytes)
		{
			foreach (IResourceGuard guard in resourceGuards)
			{
				guard.UpdateCurrentValue(context, inBytes, outBytes, savedBytes, deletedBytes);
			}
		}

		#endregion
	}
}
