using System;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// Replaces the macros $(Name) and $(Name:Parameter) in a text.
    /// </summary>
    public interface IStringMacroMap
    {
        String Expand(String as_Text);
        /// <summary>
        /// With ab_Recursive the values that macros resolve to are expanded in turn.
        /// </summary>
        String Expand(String as_Text, Boolean ab_Recursive);
        Boolean IsExpandable(String as_Text);
    }

    public interface IStringMacroMapFactory
    {
        IStringMacroMap Create();
    }

    /// <summary>
    /// Gives the value of a macro by its name and parameter; false when it has none.
    /// </summary>
    public interface IStringMacroResolver
    {
        /// <summary>
        /// Whether a value may be turned back into the macro that gives it.
        /// </summary>
        Boolean IsGeneralizable { get; }
        Boolean Resolve(String as_Name, String as_Parameter, out String as_Value);
    }

    public delegate Boolean StringMacroResolver(String as_Name, String as_Parameter, out String as_Value);
}
