/*
 * Resolves a macro by loading the parameter from the string table. A numeric parameter is loaded
 * by id in the table's active LCID, and anything else by name. The table's success flag is
 * returned.
 */
using System;
using System.Globalization;

namespace Dralevio.Common.Text
{
    public class k_StringTableMacroResolver : IStringMacroResolver
    {
        private readonly IStringTable mk_StringTable;

        public k_StringTableMacroResolver(IStringTable ak_StringTable)
        {
            mk_StringTable = ak_StringTable;
        }

        public bool IsGeneralizable
        {
            get { return false; }
        }

        public bool Resolve(string as_Name, string as_Parameter, out string as_Value)
        {
            int li_StringId;

            // NumberStyles.Number with invariant formatting accepts "1,024" as 1024 and allows
            // surrounding whitespace and a sign, while "Title" fails to parse and goes to the name
            // lookup.
            if (Int32.TryParse(as_Parameter, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out li_StringId))
            {
                return mk_StringTable.TryLoad(li_StringId, mk_StringTable.ActiveLcid, out as_Value);
            }

            return mk_StringTable.TryLoad(as_Parameter, out as_Value);
        }
    }
}
