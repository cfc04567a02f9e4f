using System;
//
using Dralevio.Common.Text;

namespace Dralevio.Common.Components
{
    public class k_ServiceHelper
    {
        #region Variables
        protected readonly IServiceLocator mk_ServiceLocator;
        private IEnvironmentDescription mk_EnvironmentDescription;
        private IStringMacroMap mk_StringMacroMap;
        private IEventBroker mk_EventBroker;
        #endregion
        #region Constructors
        public k_ServiceHelper(IServiceLocator ak_ServiceLocator)
        {
            mk_ServiceLocator = ak_ServiceLocator;
        }
        #endregion
        #region Methods
        public Boolean TryFind<TService>(out TService ak_Service) where TService : class
        {
            // The as cast yields null, not an exception, when the found object is of a different
            // type.
            ak_Service = mk_ServiceLocator.FindService(typeof(TService)) as TService;
            return ak_Service != null;
        }
        public TService FindThrow<TService>() where TService : class
        {
            Type lk_Type = typeof(TService);
            // Unlike TryFind, a direct cast throws InvalidCastException when the object has the
            // wrong type.
            TService lk_Service = (TService)mk_ServiceLocator.FindService(lk_Type);
            if (lk_Service == null)
                throw new k_ServiceMissingException(lk_Type);
            return lk_Service;
        }
        #endregion
        #region Properties
        public IServiceLocator ServiceLocator
        {
            get { return mk_ServiceLocator; }
        }
        public IEnvironmentDescription EnvironmentDescription
        {
            get
            {
                // Only successful lookups are cached; a missing service is looked up again on
                // every access.
                if (mk_EnvironmentDescription == null)
                    if (!TryFind(out mk_EnvironmentDescription))
                        return null;
                return mk_EnvironmentDescription;
            }
        }
        public IStringMacroMap StringMacroMap
        {
            get
            {
                if (mk_StringMacroMap == null)
                    if (!TryFind(out mk_StringMacroMap))
                        return null;
                return mk_StringMacroMap;
            }
        }
        public IEventBroker EventBroker
        {
            get
            {
                if (mk_EventBroker == null)
                    if (!TryFind(out mk_EventBroker))
                        return null;
                return mk_EventBroker;
            }
        }
        #endregion
    }
    #region Exception class
    /// <summary>
    /// Represents an error caused by a missing required service.
    /// </summary>
    public class k_ServiceMissingException : Exception
    {
        #region Variables
        /// <summary>
        /// Gets the type of the missing service.
        /// </summary>
        public readonly Type ServiceType;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs an instance of the <see cref="k_ServiceMissingException"/> class with the specified error 
        /// message.
        /// </summary>
        /// <param name="ak_ServiceType">the type of the service that is missing.</param>
        /// <param name="as_Message">a message that describes the missing service or services.</param>
        public k_ServiceMissingException(Type ak_ServiceType, String as_Message)
            : base(as_Message)
        {
            ServiceType = ak_ServiceType;
        }
        /// <summary>
        /// Constructs an instance of the <see cref="k_ServiceMissingException"/> class.
        /// </summary>
        /// <param name="ak_ServiceType">the type of the service that is missing.</param>
        public k_ServiceMissingException(Type ak_ServiceType)
            : base(String.Format("Required service '{0}' missing", ak_ServiceType))
        {
            ServiceType = ak_ServiceType;
        }
        #endregion
    }
    #endregion
}
