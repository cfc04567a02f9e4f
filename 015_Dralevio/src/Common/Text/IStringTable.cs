using System;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// Localized strings by id or name, in the active language with a fallback language.
    /// </summary>
    public interface IStringTable
    {
        int ActiveLcid { get; set; }
        int FallbackLcid { get; set; }
        bool TryLoad(int ai_Id, out String as_String);
        bool TryLoad(int ai_Id, int ai_Lcid, out String as_String);
        bool TryLoad(String as_Name, out String as_String);
        String Load(int ai_Id);
        String Load(int ai_Id, int ai_Lcid);
        String Load(String as_Name);
        String this[int ai_Id] { get; }
        String this[String as_Name] { get; }
    }

    /// <summary>
    /// The writable side of a string table that its loaders fill.
    /// </summary>
    public interface IStringDictionary
    {
        IStringMacroMap MacroMap { get; set; }
        void AddLoader(IStringLoader ak_Loader);
        void Add(int ai_Id, int ai_Lcid, String as_String);
        void AddInfo(int ai_Id, int ai_Lcid, k_StringInfo ak_StringInfo);
        void AddName(String as_Name, int ai_Id);
    }

    /// <summary>
    /// Puts the strings of an id, or the id of a name, into a string dictionary; false when the
    /// loader does not know them.
    /// </summary>
    public interface IStringLoader
    {
        bool TryLoad(int ai_Id, int[] ak_Lcids, IStringDictionary ak_Dictionary);
        bool TryResolveName(String as_Name, IStringDictionary ak_Dictionary);
    }

    [Flags]
    public enum e_StringMetaFlags : byte
    {
        None = 0,
        Encoded = 1,
        Expandable = 2,
        ExpandableUndefined = 4,
    }
}
