using System;
using System.Threading;

namespace Dralevio.Longinus.Common
{
	/// <summary>
	/// Runs a service call from a COM caller's thread on a worker thread and waits for it, so the
	/// caller's thread is not re-entered while the call is under way (and the channel's thread
	/// state stays off the caller's thread). Exceptions of the call are thrown to the caller.
	/// </summary>
	public class k_ReentranceProtector<T>
	{
		public T Result { get; private set; }

		public void Run(Func<T> ak_Call)
		{
			Exception lk_Error = null;
			var lk_Thread = new Thread(() =>
			{
				try
				{
					Result = ak_Call();
				}
				catch (Exception e)
				{
					lk_Error = e;
				}
			});
			lk_Thread.Start();
			lk_Thread.Join();
			if (lk_Error != null)
			{
				throw lk_Error;
			}
		}
	}
}
