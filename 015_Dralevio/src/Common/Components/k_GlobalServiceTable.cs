/*
 * Keeps one service object per interface type in a dictionary, and every member locks on that
 * dictionary itself. Registration adds a service under a type key and lookup reads it back.
 * Removal needs both the type and the same service object.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// A simple generic service table for services that are considered singletons.
    /// </summary>
    public class k_GlobalServiceTable : IGlobalServiceTable, IServiceLocator
    {
        #region Variables

        /// <summary>
        /// Keyed by the interface type a service was registered under; the same instance is the
        /// lock object for every member.
        /// </summary>
        private readonly IDictionary<Type, Object> mk_Dictionary;

        #endregion
        #region Constructors
        public k_GlobalServiceTable()
        {
            mk_Dictionary = new Dictionary<Type, Object>();
        }
        public k_GlobalServiceTable(Int32 ai_Capacity)
        {
            mk_Dictionary = new Dictionary<Type, Object>(ai_Capacity);
        }
        #endregion
        #region IGlobalServiceTable Members

        public Boolean TryRegisterService(Object ak_Service, Type ak_InterfaceType)
        {
            if (ak_Service == null)
                throw new ArgumentNullException("ak_Service");
            if (ak_InterfaceType == null)
                throw new ArgumentNullException("ak_InterfaceType");

            // Passing lb_Lock by ref to Monitor.Enter lets the finally block exit only when the
            // lock was actually taken.
            Boolean lb_Lock = false;
            try
            {
                Monitor.Enter(mk_Dictionary, ref lb_Lock);
                // An existing registration is left in place and false is returned, so the first
                // registration for a type wins.
                if (!mk_Dictionary.ContainsKey(ak_InterfaceType))
                    mk_Dictionary.Add(ak_InterfaceType, ak_Service);
                else
                    return false;
                return true;
            }
            finally
            {
                if (lb_Lock) Monitor.Exit(mk_Dictionary);
            }
        }

        public void RegisterService(Object ak_Service, Type ak_InterfaceType)
        {
            if (ak_Service == null)
                throw new ArgumentNullException("ak_Service");
            if (ak_InterfaceType == null)
                throw new ArgumentNullException("ak_InterfaceType");

            Boolean lb_Lock = false;
            try
            {
                Monitor.Enter(mk_Dictionary, ref lb_Lock);
                // Dictionary.Add throws ArgumentException when the type is already registered,
                // whereas TryRegisterService returns false instead.
                mk_Dictionary.Add(ak_InterfaceType, ak_Service);
            }
            finally
            {
                if (lb_Lock) Monitor.Exit(mk_Dictionary);
            }
        }

        public Boolean UnregisterService(Object ak_Service, Type ak_InterfaceType)
        {
            if (ak_Service == null)
                throw new ArgumentNullException("ak_Service");
            if (ak_InterfaceType == null)
                throw new ArgumentNullException("ak_InterfaceType");

            Boolean lb_Lock = false;
            try
            {
                Monitor.Enter(mk_Dictionary, ref lb_Lock);
                // Removal through the key/value pair interface succeeds only when the stored
                // service also equals ak_Service; a different service under the same type stays,
                // and false is returned.
                return mk_Dictionary.Remove(new KeyValuePair<Type, Object>(ak_InterfaceType, ak_Service));
            }
            finally
            {
                if (lb_Lock) Monitor.Exit(mk_Dictionary);
            }
        }

        #endregion
        #region IServiceLocator Members

        public Object FindService(Type ak_InterfaceType)
        {
            Object lk_Service;
            Boolean lb_Lock = false;
            try
            {
                Monitor.Enter(mk_Dictionary, ref lb_Lock);
                // An unknown type leaves lk_Service null, so a null result means not registered; a
                // null type makes TryGetValue throw ArgumentNullException.
                mk_Dictionary.TryGetValue(ak_InterfaceType, out lk_Service);
            }
            finally
            {
                if (lb_Lock) Monitor.Exit(mk_Dictionary);
            }
            return lk_Service;
        }

        #endregion
    }
}
