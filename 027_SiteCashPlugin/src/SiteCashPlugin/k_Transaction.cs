using System;
using CreditCardLib;            // CreditCard ActiveX control

namespace SiteCashPlugin
{
    /// <summary>
    /// Holds a single transaction
    /// </summary>
    class k_Transaction : MarshalByRefObject
    {
        public ICreditCardInfo mk_CardInfo;
        public decimal mk_cyAmount;
        public int mi_TransID;          // per instance of the control
        public k_3DSecure mk_3DSecure;  // only when used for 3Dsecure
        private Guid mk_Guid;           // unique across machines/time

        /// <summary>
        /// The GUID is created once here and never changes, so GetId returns the same value for the
        /// life of the object.
        /// </summary>
        public k_Transaction(ICreditCardInfo ak_CardInfo,
                             decimal ak_cyAmount,
                             int ai_TransID)
        {
            // a GUID is better for debugging if execution takes place in multiple different processes
            mk_Guid = Guid.NewGuid();

            mk_CardInfo = ak_CardInfo;
            mk_cyAmount = ak_cyAmount;
            // The TransID is only unique within one control instance, not across processes.
            mi_TransID = ai_TransID;
            mk_3DSecure = null;
        }

        /// <summary>
        /// Return the guid of this transaction
        /// </summary>
        public string GetId()
        {
            return mk_Guid.ToString();
        }

        /// <summary>
        /// Any earlier 3-D Secure state is dropped first, so each call starts a fresh step sequence
        /// with a new XID.
        /// </summary>
        public void Init3DSecure(int ai_XidLen)
        {
            Release3DSecure();
            mk_3DSecure = new k_3DSecure(ai_XidLen);
            mk_3DSecure.mh_StepResult = 0;
        }

        public void Release3DSecure()
        {
            mk_3DSecure = null;
        }
    }
}
