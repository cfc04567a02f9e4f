using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// Expands $(Name) and $(Name:Parameter) through the resolver mapped to Name; with
    /// EnableEnvironmentVars an unmapped Name is looked up among the environment variables. A macro
    /// that nothing resolves stays as written. Names are not case-sensitive.
    /// </summary>
    public class k_StringMacroMap : IStringMacroMap
    {
        private static readonly Regex mk_MacroPattern = new Regex(@"\$\(([^):]+)(?::([^)]*))?\)");
        private readonly Dictionary<String, IStringMacroResolver> mk_Resolvers =
            new Dictionary<String, IStringMacroResolver>(StringComparer.OrdinalIgnoreCase);

        public Boolean EnableEnvironmentVars { get; set; }

        public void AddStaticMapping(String as_Name, String as_Value, Boolean ab_Generalizable)
        {
            AddDynamicMapping(as_Name, new k_StaticMacroResolver(as_Value, ab_Generalizable));
        }

        public void AddDynamicMapping(String as_Name, StringMacroResolver ak_Resolver, Boolean ab_Generalizable)
        {
            AddDynamicMapping(as_Name, new k_DelegateMacroResolver(ak_Resolver, ab_Generalizable));
        }

        /// <summary>
        /// A later mapping of the same name replaces the earlier one.
        /// </summary>
        public void AddDynamicMapping(String as_Name, IStringMacroResolver ak_Resolver)
        {
            lock (mk_Resolvers)
                mk_Resolvers[as_Name] = ak_Resolver;
        }

        public String Expand(String as_Text)
        {
            return Expand(as_Text, false);
        }

        public String Expand(String as_Text, Boolean ab_Recursive)
        {
            if (as_Text == null)
                return null;
            return mk_MacroPattern.Replace(as_Text, ak_Match =>
            {
                String ls_Value;
                if (!TryResolve(ak_Match, out ls_Value))
                    return ak_Match.Value;
                return ab_Recursive ? Expand(ls_Value, true) : ls_Value;
            });
        }

        public Boolean IsExpandable(String as_Text)
        {
            if (as_Text == null)
                return false;
            foreach (Match lk_Match in mk_MacroPattern.Matches(as_Text))
            {
                String ls_Name = lk_Match.Groups[1].Value;
                lock (mk_Resolvers)
                    if (mk_Resolvers.ContainsKey(ls_Name))
                        return true;
                if (EnableEnvironmentVars && Environment.GetEnvironmentVariable(ls_Name) != null)
                    return true;
            }
            return false;
        }

        private Boolean TryResolve(Match ak_Match, out String as_Value)
        {
            String ls_Name = ak_Match.Groups[1].Value;
            String ls_Parameter = ak_Match.Groups[2].Success ? ak_Match.Groups[2].Value : null;
            IStringMacroResolver lk_Resolver;
            lock (mk_Resolvers)
                mk_Resolvers.TryGetValue(ls_Name, out lk_Resolver);
            if (lk_Resolver != null)
                return lk_Resolver.Resolve(ls_Name, ls_Parameter, out as_Value);
            as_Value = EnableEnvironmentVars ? Environment.GetEnvironmentVariable(ls_Name) : null;
            return as_Value != null;
        }
    }
}
