/*
 * Returns the value given at construction for every name and parameter, and always reports
 * success. The generalizable flag is likewise set once in the constructor.
 */
using System;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// This resolver maps macro templates into static values.
    /// </summary>
    internal class k_StaticMacroResolver : IStringMacroResolver
    {
        private String ms_Value;
        private Boolean mb_Generalizable;

        public k_StaticMacroResolver(String as_Value, Boolean ab_Generalizable)
        {
            ms_Value = as_Value;
            mb_Generalizable = ab_Generalizable;
        }

        public bool IsGeneralizable
        {
            get { return mb_Generalizable; }
        }

        public bool Resolve(string as_Name, string as_Parameter, out string as_Value)
        {
            // The name and parameter are ignored, so one instance answers every macro it is mapped
            // to in the same way.
            as_Value = ms_Value;
            return true;
        }
    }
}
