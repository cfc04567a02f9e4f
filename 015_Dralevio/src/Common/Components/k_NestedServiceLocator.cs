using System;
using System.Collections.Generic;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// An ordered service locator that acts as an aggregate of the service locators it contains.
    /// </summary>
    public class k_NestedServiceLocator : IServiceLocator
    {
        #region Variables
        /// <summary>
        /// The order of locators is the lookup priority; earlier locators win.
        /// </summary>
        private List<IServiceLocator> mk_ServiceLocators;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs an instance of the <see cref="k_NestedServiceLocator"/> class.
        /// </summary>
        public k_NestedServiceLocator()
        {
            mk_ServiceLocators = new List<IServiceLocator>();
        }
        /// <summary>
        /// Constructs an instance of the <see cref="k_NestedServiceLocator"/> class with the specified service 
        /// locator.
        /// </summary>
        /// <param name="lk_ServiceLocator">an initial service locator that is to be finded from.</param>
        public k_NestedServiceLocator(IServiceLocator lk_ServiceLocator)
        {
            mk_ServiceLocators = new List<IServiceLocator>();
            // A null locator is accepted here and makes FindService throw later.
            mk_ServiceLocators.Add(lk_ServiceLocator);
        }
        /// <summary>
        /// Constructs an instance of the <see cref="k_NestedServiceLocator"/> class with the specified enumeration 
        /// of service locators.
        /// </summary>
        /// <param name="lk_ServiceLocators">a set of service locators that provide the specified services.</param>
        public k_NestedServiceLocator(IEnumerable<IServiceLocator> lk_ServiceLocators)
        {
            mk_ServiceLocators = new List<IServiceLocator>(lk_ServiceLocators);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Append a new service locator to the aggregate of service locators.
        /// </summary>
        /// <param name="lk_ServiceLocator">the new service locator to append.</param>
        public void AddServiceLocator(IServiceLocator lk_ServiceLocator)
        {
            mk_ServiceLocators.Add(lk_ServiceLocator);
        }
        /// <summary>
        /// Remove the specified service locator from the aggregate of service locators.
        /// </summary>
        /// <param name="lk_ServiceLocator">the service locator to remove.</param>
        /// <returns>
        /// Returns <see langword="true" /> if <paramref name="lk_ServiceLocator" /> is successfully found and removed; otherwise, <see langword="false" />. This method also returns <see langword="false" /> if <paramref name="lk_ServiceLocator" /> was not found in the aggregate of service locators.
        /// </returns>
        public Boolean RemoveServiceLocator(IServiceLocator lk_ServiceLocator)
        {
            return mk_ServiceLocators.Remove(lk_ServiceLocator);
        }
        #endregion
        #region IServiceLocator Members

        /// <summary>
        /// Finds the service by <paramref name="ak_Type" /> from each service locator in the service locator order.
        /// </summary>
        /// <param name="ak_Type">the service type.</param>
        /// <returns>
        /// Returns the service if the service locators in the service locator order have this service type; otherwise, returns <see langword="null"/>.
        /// </returns>
        public Object FindService(Type ak_Type)
        {
            // Returns the first non-null result. An empty aggregate always returns null.
            foreach (IServiceLocator lk_ServiceLocator in mk_ServiceLocators)
            {
                Object lk_Service = lk_ServiceLocator.FindService(ak_Type);
                if (lk_Service != null)
                    return lk_Service;
            }
            return null;
        }

        #endregion
    }
}
