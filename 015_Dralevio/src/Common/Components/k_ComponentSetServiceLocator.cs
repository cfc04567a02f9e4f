using System;
using System.Collections.Generic;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// A short-lived service locator that can be used to retrieve service objects from an <see cref="IComponentLoader"/>
    /// and a set of set IDs.
    /// </summary>
    public class k_ComponentSetServiceLocator : IServiceLocator
    {
        #region Variables
        private IComponentLoader mk_ComponentLoader;
        private List<string> mk_SetIds;
        private bool mb_Recursive;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs an instance of the <see cref="k_ComponentSetServiceLocator"/> class.
        /// </summary>
        /// <param name="ak_ComponentLoader">the component that retrieves configurations for the specified sets.
        /// </param>
        /// <param name="as_SetId">the specific configuration set to get configurations from.</param>
        /// <param name="ab_Recursive">whether component configurations from sets nested within the specified
        /// set should be included.</param>
        /// <exception cref="ArgumentNullException"><paramref name="ak_ComponentLoader"/> is <see langword="null"/>.
        /// </exception>
        public k_ComponentSetServiceLocator(IComponentLoader ak_ComponentLoader, String as_SetId, Boolean ab_Recursive)
            : this(ak_ComponentLoader, new String[] { as_SetId }, ab_Recursive)
        {
        }
        /// <summary>
        /// Constructs an instance of the <see cref="k_ComponentSetServiceLocator"/> class.
        /// </summary>
        /// <param name="ak_ComponentLoader">the component that retrieves configurations for the specified sets.
        /// </param>
        /// <param name="ak_SetIds">the specific configuration sets to get configurations from.</param>
        /// <param name="ab_Recursive">whether component configurations from sets nested within the specified
        /// set should be included.</param>
        /// <exception cref="ArgumentNullException"><paramref name="ak_ComponentLoader"/> is <see langword="null"/>.
        /// </exception>
        public k_ComponentSetServiceLocator(IComponentLoader ak_ComponentLoader, IEnumerable<String> ak_SetIds,
            Boolean ab_Recursive)
        {
            if (ak_ComponentLoader == null) throw new ArgumentNullException("ak_ComponentLoader");
            if (ak_SetIds == null) throw new ArgumentNullException("ak_SetIds");

            mk_ComponentLoader = ak_ComponentLoader;
            // The set IDs are copied, so later changes to the caller's sequence do not affect this
            // locator; a null ID inside it is not rejected here.
            mk_SetIds = new List<String>(ak_SetIds);
            mb_Recursive = ab_Recursive;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Get array of all current configuration set IDs
        /// </summary>
        public String[] SetIds
        {
            // Returns a copy, so editing the array does not change the locator's sets.
            get { return mk_SetIds.ToArray(); }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Duplicates are allowed, so a set added twice is searched twice.
        /// </summary>
        public void AddSetId(String as_SetId)
        {
            mk_SetIds.Add(as_SetId);
        }
        /// <summary>
        /// Removes only the first matching occurrence if the ID was added more than once.
        /// </summary>
        public bool RemoveSetId(String as_SetId)
        {
            return mk_SetIds.Remove(as_SetId);
        }
        /// <summary>
        /// Sets are searched in the order they were added and components in the loader's order; the
        /// first non-null service wins. The active components are fetched again on every call, so
        /// changes in the loader show up without rebuilding this locator.
        /// </summary>
        public Object FindService(Type ak_Type)
        {
            if (ak_Type == null) throw new ArgumentNullException("ak_Type");

            foreach (String ls_SetId in mk_SetIds)
            {
                IComponent[] lk_Components = mk_ComponentLoader.GetActiveComponents(ls_SetId, mb_Recursive);
                foreach (IComponent lk_Component in lk_Components)
                {
                    Object lk_Service = lk_Component.FindService(ak_Type);
                    if (lk_Service != null)
                        return lk_Service;
                }
            }
            // Null means no active component in any listed set provides the type, including when
            // the list of sets is empty.
            return null;
        }
        #endregion
    }
}
