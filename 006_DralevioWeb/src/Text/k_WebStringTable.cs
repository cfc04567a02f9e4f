/*
 * Treats a negative string id as a request for the HTML-encoded form of the string with the
 * matching positive id, and adds the encoded text under the negative id.
 */
using System;

using Dralevio.Common.Text;
using System.Web;

namespace Dralevio.Web.Text
{
    public class k_WebStringTable : k_StringTable
    {
        public override bool TryLoad(int ai_Id, int ai_Lcid, out string as_String)
        {
            if (!base.TryLoad(Math.Abs(ai_Id), ai_Lcid, out as_String))
                return false;

            if (ai_Id >= 0)
                return true;

            // A string already marked as encoded is returned unchanged instead of being encoded
            // twice. Example: id -7 loads string 7, encodes it and adds it under -7.
            k_StringInfo lk_Info;
            if (base.TryLoadInfo(-ai_Id, ai_Lcid, out lk_Info) && 
                lk_Info.IsEncoded)
                return true;

            as_String = HttpUtility.HtmlEncode(as_String);
            Add(ai_Id, ai_Lcid, as_String);

            return true;
        }

        public override bool TryLoadInfo(int ai_Id, int ai_Lcid, out k_StringInfo ak_StringInfo)
        {
            if (!base.TryLoadInfo(Math.Abs(ai_Id), ai_Lcid, out ak_StringInfo))
                return false;

            if (ai_Id >= 0)
                return true;

            // A negative id reports the positive id's info with the Encoded flag added.
            ak_StringInfo = new k_StringInfo(
                ak_StringInfo.MetaFlags | e_StringMetaFlags.Encoded,
                ak_StringInfo.MetaProperties);

            return true;
        }
    }
}
