using System;
using System.Collections.Generic;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// Base of the components: keeps the locator and the typed arguments, and answers the
    /// services the component registered.
    /// </summary>
    public abstract class k_Component<TArguments> : IComponent where TArguments : class
    {
        protected TArguments mk_Settings;
        protected IServiceLocator mk_SvLocator;
        private readonly Dictionary<Type, Object> mk_Services = new Dictionary<Type, Object>();

        public virtual void Initialize(IServiceLocator ak_SvLocator, Object ak_Arguments)
        {
            mk_SvLocator = ak_SvLocator;
            mk_Settings = ak_Arguments as TArguments;
        }

        public virtual Object FindService(Type ak_Type)
        {
            Object lk_Service;
            lock (mk_Services)
                mk_Services.TryGetValue(ak_Type, out lk_Service);
            return lk_Service;
        }

        public virtual void Dispose()
        {
            UnregisterServices(false);
        }

        /// <summary>
        /// Offers the service from this component and registers it in the locator's global service
        /// table; false when the table already holds that type.
        /// </summary>
        protected Boolean TryRegister<TService>(TService ak_Service) where TService : class
        {
            lock (mk_Services)
                mk_Services[typeof(TService)] = ak_Service;
            return mk_SvLocator.TryRegister(ak_Service);
        }

        /// <summary>
        /// Withdraws every registered service; with ab_Dispose the services are disposed too.
        /// </summary>
        protected void UnregisterServices(Boolean ab_Dispose)
        {
            KeyValuePair<Type, Object>[] lk_Services;
            lock (mk_Services)
            {
                lk_Services = new KeyValuePair<Type, Object>[mk_Services.Count];
                ((ICollection<KeyValuePair<Type, Object>>)mk_Services).CopyTo(lk_Services, 0);
                mk_Services.Clear();
            }
            IGlobalServiceTable lk_Table = mk_SvLocator == null ? null : mk_SvLocator.Find<IGlobalServiceTable>();
            foreach (KeyValuePair<Type, Object> lk_Service in lk_Services)
            {
                if (lk_Table != null)
                    lk_Table.UnregisterService(lk_Service.Value, lk_Service.Key);
                IDisposable lk_Disposable = lk_Service.Value as IDisposable;
                if (ab_Dispose && lk_Disposable != null)
                    lk_Disposable.Dispose();
            }
        }
    }
}
