/*
 * Network component that creates the firewall, NAT and port helpers, registers them with the host
 * service locator and also answers lookups for them itself. Dispose unregisters all three, then
 * disposes them in reverse order of creation.
 */
namespace Dralevio.Longinus.Common.Networking
{
	using System;
	using Dralevio.Common;
	using Dralevio.Common.Components;
	using NLog;

	public class k_NetworkingComponent : IComponent, IServiceLocator, IDisposable
	{
		#region Private Fields

		private static Logger				Log					= LogManager.GetCurrentClassLogger();
		private IServiceLocator			mk_SvLocator;
		private IFirewallHelper			mk_FirewallHelper;
		private INatHelper					mk_NatHelper;
		private IPortHelper				mk_PortHelper;

		#endregion

		#region IComponent Members

		public void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
		{
			this.mk_SvLocator		= ak_SvLocator;
			this.mk_FirewallHelper	= k_FirewallHelper.Create();
			// If the locator finds no scheduler, k_NatHelper receives null and starts a scheduler
			// of its own.
			this.mk_NatHelper		= new k_NatHelper(ak_SvLocator.Find<IScheduler>());
			this.mk_PortHelper		= new k_PortHelper();
			
			this.mk_SvLocator.TryRegister(this.mk_FirewallHelper);
			this.mk_SvLocator.TryRegister(this.mk_NatHelper);
			this.mk_SvLocator.TryRegister(this.mk_PortHelper);
			Log.Debug("NetworkingComponent initialized.");
		}

		#endregion

		#region IServiceLocator Members

		/// <summary>
		/// Matches the exact requested interface type. Any other type yields null.
		/// </summary>
		public object FindService(Type ak_Type)
		{
			if (ak_Type == typeof(INatHelper))
			{
				return this.mk_NatHelper;
			}

			if (ak_Type == typeof(IFirewallHelper))
			{
				return this.mk_FirewallHelper;
			}

			if (ak_Type == typeof(IPortHelper))
			{
				return this.mk_PortHelper;
			}

			return null;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The NAT helper's Dispose deletes its port mappings from the NAT devices, so disposing
		/// this component also closes those ports.
		/// </summary>
		public void Dispose()
		{
			if (this.mk_SvLocator != null)
			{
				this.mk_SvLocator.TryUnregister(this.mk_FirewallHelper);
				this.mk_SvLocator.TryUnregister(this.mk_NatHelper);
				this.mk_SvLocator.TryUnregister(this.mk_PortHelper);
				this.mk_SvLocator = null;
			}

			if (this.mk_PortHelper != null)
			{
				if (this.mk_PortHelper is IDisposable)
				{
					((IDisposable)this.mk_PortHelper).Dispose();
				}
				this.mk_PortHelper = null;
			}

			if (this.mk_NatHelper != null)
			{
				if (this.mk_NatHelper is IDisposable)
				{
					((IDisposable)this.mk_NatHelper).Dispose();
				}
				this.mk_NatHelper = null;
			}

			if (this.mk_FirewallHelper != null)
			{
				if (this.mk_FirewallHelper is IDisposable)
				{
					((IDisposable)this.mk_FirewallHelper).Dispose();
				}
				this.mk_FirewallHelper = null;
			}
		}

		#endregion
	}
}
