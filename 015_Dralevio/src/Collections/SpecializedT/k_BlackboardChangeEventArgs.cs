/*
 * Carries one blackboard change to event handlers as its type, its key, and the item before and
 * after the change. The constructor sets all four values, and outside code can only read them.
 */
using System;
using Dralevio.Common;

namespace Dralevio.Collections.SpecializedT
{
    #region Classes

    public class k_BlackboardChangeEventArgs
    {
        /// <summary>
        /// Either item may be null. The constructor stores all four arguments as given and checks
        /// none of them.
        /// </summary>
        public k_BlackboardChangeEventArgs(e_BlackboardChangeType ae_ChangeType, string as_Key, r_Expirable? ar_OldItem, r_Expirable? ar_NewItem)
        {
            Type = ae_ChangeType;
            Key = as_Key;
            OldItem = ar_OldItem;
            NewItem = ar_NewItem;
        }

        #region Properties

        public e_BlackboardChangeType Type  { get; private set; }
        public string                 Key   { get; private set; }
        public r_Expirable?           OldItem { get; private set; }
        public r_Expirable?           NewItem { get; private set; }

        #endregion Properties
    }

    #endregion Classes
}
