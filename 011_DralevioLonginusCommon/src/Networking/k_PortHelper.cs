/*
 * Finds a usable local port by briefly binding a TcpListener, either to a port the OS picks or to
 * random ports in a given range. It retries a bounded number of times.
 */
using System.Net;
using System.Net.Sockets;
using NLog;
using System;

namespace Dralevio.Longinus.Common.Networking
{
	public class k_PortHelper : IPortHelper
	{
		private const int					MI_MAX_TRIES		= 5;

		private static readonly Logger		Log					= LogManager.GetCurrentClassLogger();


		#region Implementation of IPortHelper

		/// <summary>
		/// With min and max both 0, no Random is used. Port 0 is bound, so the OS assigns a free
		/// port, with up to five attempts.
		/// </summary>
		public int FindPort(e_Protocol ae_Protocol)
		{
			return this.FindPort(ae_Protocol, MI_MAX_TRIES, 0, 0);
		}

		public int FindPort(e_Protocol ae_Protocol, int ai_PortMin, int ai_PortMax)
		{
			// Example: 5000–5010 gives 10 tries. Random.Next excludes the upper bound, so ports
			// 5000–5009 are drawn.
			var li_MaxTries		= ai_PortMax - ai_PortMin > 0 ? ai_PortMax - ai_PortMin : 1;
			return this.FindPort(ae_Protocol, li_MaxTries, ai_PortMin, ai_PortMax);
		}

		private int FindPort(e_Protocol ae_Protocol, int ai_MaxTries, int ai_PortMin, int ai_PortMax)
		{
			if (ai_MaxTries < 1)
			{
				throw new ArgumentException("Max tries must be greater than 0.", "ai_MaxTries");
			}

			Random lk_Random			= null;
			if (ai_PortMin != ai_PortMax)
			{
				lk_Random	= new Random(Environment.TickCount);
			}
			int li_SelectedPort		= ai_PortMin;
			Exception ex			= null;
			for (int i = 0; i < ai_MaxTries; i++)
			{
				try
				{
					li_SelectedPort = (lk_Random != null ? lk_Random.Next(ai_PortMin, ai_PortMax) : ai_PortMin);
					var lk_TempListener = new TcpListener(IPAddress.Any, li_SelectedPort);
					lk_TempListener.Start(0);
					// Reads the port that was actually bound, which turns a requested 0 into the
					// assigned number.
					li_SelectedPort = ((IPEndPoint)lk_TempListener.LocalEndpoint).Port;
					lk_TempListener.Stop();

					return li_SelectedPort;
				}
				catch (Exception lk_Exception)
				{
					ex	= lk_Exception;
				}
			}

			if (ex != null)
			{
				// After all tries fail, the last exception is rethrown.
				throw ex;
			}

			return li_SelectedPort;
		}

		#endregion
	}
}
