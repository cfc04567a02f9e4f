/*
 * Resolves a macro by loading the parameter as a string name from the given table. It always
 * reports success, so a miss yields whatever Load returns for an unknown name.
 */
namespace Dralevio.Common.Text
{
    public class k_NameStringTableMacroResolver : IStringMacroResolver
    {
        private readonly IStringTable mk_StringTable;

        public k_NameStringTableMacroResolver(IStringTable ak_StringTable)
        {
            mk_StringTable = ak_StringTable;
        }

        public bool IsGeneralizable
        {
            get { return false; }
        }

        public bool Resolve(string as_Name, string as_Parameter, out string as_Value)
        {
            as_Value = mk_StringTable.Load(as_Parameter);
            return true;
        }
    }
}
