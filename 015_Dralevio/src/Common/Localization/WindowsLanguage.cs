namespace Dralevio.Common.Localization
{
    /// <summary>
    /// Primary language ids of Windows (the low 10 bits of an LCID).
    /// </summary>
    public enum WindowsLanguage
    {
        LanguageIndependent = 0x00,
        German = 0x07,
        English = 0x09,
        Spanish = 0x0A,
        French = 0x0C,
        Italian = 0x10,
        Korean = 0x12,
        Dutch = 0x13,
        Polish = 0x15,
        Portuguese = 0x16,
        Russian = 0x19,
    }
}
