/*
 * Command metadata: a name, an optional modifier-and-key shortcut, and flags for directory
 * registration and context-independent activation.
 */
using System;
using System.Windows.Input;

namespace QuaraFen.Shared.Contracts
{
    public interface ICommandAttribute
    {
        #region Properties and fields

        bool IsContextIndependendActive { get; set; }

        string Name { get; set; }

        bool RegisterWithCommandDirectory { get; set; }

        Tuple<ModifierKeys, Key> Shortcut { get; set; }
        #endregion
    }
}
