/*
 * Component that installs a process-wide ServicePointManager certificate validation callback and
 * removes it again on Dispose. The callback accepts a server certificate only when SSL reports no
 * policy errors. The component provides no services.
 */
namespace Dralevio.Longinus.Common.ServicePointManager
{
	using System;
	using System.Net;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using Dralevio.Common;
	using Dralevio.Common.Components;

	public class k_ServicePointManagerComponent : IComponent, IServiceLocator, IDisposable
	{
		#region Private Fields

		private bool mb_RemoveCertificateValidationCallback;

		#endregion

		#region IComponent Members

		public void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
		{
			// Refuses to replace a callback that something else installed, because the callback is
			// global to the process.
			if (System.Net.ServicePointManager.ServerCertificateValidationCallback != null)
			{
				throw new Exception("Server certificate validation callback already defined");
			}
				
			System.Net.ServicePointManager.ServerCertificateValidationCallback	= ValidateServerCertificate;
			this.mb_RemoveCertificateValidationCallback							= true;
		}

		private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}

		#endregion

		#region IServiceLocator Members

		public object FindService(Type ak_Type)
		{
			return null;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// The callback is cleared only if this instance set it, so another component's
			// callback is left in place.
			if (this.mb_RemoveCertificateValidationCallback)
			{
				System.Net.ServicePointManager.ServerCertificateValidationCallback	= null;
			}
			this.mb_RemoveCertificateValidationCallback							= false;
		}

		#endregion
	}
}
