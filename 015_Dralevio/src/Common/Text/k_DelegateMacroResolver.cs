/*
 * Adapts a StringMacroResolver delegate to IStringMacroResolver. The generalizable flag is fixed
 * at construction, and each Resolve call passes its arguments and the delegate's result straight
 * through.
 */
using System;

namespace Dralevio.Common.Text
{
    internal class k_DelegateMacroResolver : IStringMacroResolver
    {
        private readonly StringMacroResolver mk_Resolver;
        private readonly Boolean mb_Generalizable;

        public k_DelegateMacroResolver(StringMacroResolver ak_Resolver, Boolean ab_Generalizable)
        {
            mk_Resolver = ak_Resolver;
            mb_Generalizable = ab_Generalizable;
        }

        public bool IsGeneralizable
        {
            get { return mb_Generalizable; }
        }

        public bool Resolve(string as_Name, string as_Parameter, out string as_Value)
        {
            return mk_Resolver(as_Name, as_Parameter, out as_Value);
        }
    }
}
