using System;
using System.Text;
using System.Globalization;
using CreditCardLib;            // CreditCard ActiveX control
using System.Net.NetworkInformation;    // needed for getting the MAC address

namespace SiteCashPlugin
{
    /// <summary>
    /// All data needed for performing a 3-D Secure
    /// transaction.
    /// </summary>
    class k_3DSecure
    {
        /// <summary>
        /// The object starts at e_Init with a zero step result.
        /// </summary>
        public e_3DSecureStep me_3DSecureStep;		    // step currently processing
        public int mh_StepResult;							    // last 3DS step Result
        public DateTime mdw_StartTime;						// time at the start of 3D Secure transaction, for logging

        //***************************************************************
        //* data members defined by Visa / MasterCard
        //***************************************************************
        public string ms_XID;								// returned to the merchant from the VERes, send the same one to the ACS
        public string ms_UrlACS;							// ACS URL, returned from the VERes
        public string ms_MD;
        public string ms_PaReq;								// send this to ACS.
        public string ms_PaResp;							// ACS gave this PaResp back to us

        public string ms_ErrorMessage;                      // error message from the payment service

        /// <summary>
        /// A length of zero or less skips creating an XID and leaves ms_XID null.
        /// </summary>
        public k_3DSecure(int ai_XidLen)
        {
            me_3DSecureStep = e_3DSecureStep.e_Init;
            mh_StepResult = 0;
            mdw_StartTime = DateTime.Now;

            // sometimes we don't need an XID
            if (ai_XidLen > 0)
            {
                // The XID is at least 22 characters long, because each base62 half is padded to
                // 11. A length above that makes Substring throw.
                ms_XID = CreateXID(ai_XidLen);
            }
        }

        /// <summary>
        /// Only Visa, MasterCard and Maestro are treated as 3-D Secure capable; every other card
        /// type returns false.
        /// </summary>
        static public bool Is3DSecureSupported(ICreditCardInfo lk_CardInfo)
        {
            switch (lk_CardInfo.CardType)
            {
                case (int)e_CardType.e_CardType_Visa:
                case (int)e_CardType.e_CardType_MasterCard:
                case (int)e_CardType.e_CardType_Maestro:
                    return true;

                default:
                    return false;
            }
        }

        static public string CreateXID(int ai_Len)
        {
            string szXID, szMac;
            double dTime;
            UInt64 obVal;
            StringBuilder obSb;

            // create XID
            dTime = DateTime.Now.ToOADate();
            // This takes the raw bit pattern of the OLE date, so each clock tick changes the
            // value.
            obVal = (UInt64)BitConverter.DoubleToInt64Bits(dTime);             // get raw bytes of the 8 bytes double

            // insert
            szXID = ToBase62(obVal);

            // If no interface is up, this is empty and the MAC part is taken as zero.
            szMac = GetMacAddress();
            // reverse the byte order of the MAC address
            obSb = new StringBuilder();

            // This walks the hex string two digits at a time from the end, which reverses the byte
            // order. For example, "0A1B2C" becomes "2C1B0A".
            for (int i = szMac.Length - 2; i >= 0; i -= 2)
            {
                obSb.Append(szMac.Substring(i, 2));
            }

            // off-load value
            szMac = obSb.ToString();

            // enter
            obVal = (szMac.Length > 0) ? UInt64.Parse(szMac, NumberStyles.HexNumber) : 0;
            szXID += ToBase62(obVal);

            // The time part comes first, so short lengths keep mostly the timestamp.
            return szXID.Substring(0, ai_Len);
        }

        /// <summary>
        /// Only the first interface with status Up and a hardware address is used, so the result depends on the adapter
        /// order.
        /// </summary>
        static private string GetMacAddress()
        {
            string szMac = "";

            foreach (NetworkInterface lk_NIC in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (lk_NIC.OperationalStatus == OperationalStatus.Up && lk_NIC.GetPhysicalAddress().GetAddressBytes().Length > 0)
                {
                    szMac += lk_NIC.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return szMac;
        }

        /// <summary>
        /// Convert a ulong into a base62 string, least significant digit first
        /// </summary>
        static private string ToBase62(ulong ar_Data)
        {
            const string BasisVector = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            ulong dw_Basis = 62;
            int i;

            // A zero input gives "0", which is then padded like any other value.
            string szResult = (ar_Data == 0) ? "0" : "";

            while (ar_Data != 0)
            {
                i = (int)(ar_Data % dw_Basis);
                szResult += BasisVector[i];
                ar_Data /= dw_Basis;
            }

            // fill up length with 0 to 11 characters
            while (szResult.Length < 11)
            {
                szResult += '0';
            }

            return szResult;
        }
    }

}
