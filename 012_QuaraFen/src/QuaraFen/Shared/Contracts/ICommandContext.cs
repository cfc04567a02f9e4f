using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    /// Command context is a class containing and managing commands for its current context.
    /// </summary>
    public interface ICommandContext
    {
        #region Methods

        /// <summary>
        /// Activate context and register commands.
        /// </summary>
        void Activate();

        /// <summary>
        /// Deactive context and unregister commands.
        /// </summary>
        void Deactivate();
        #endregion

        #region Events

        /// <summary>
        /// The event that is fired when context is activated.
        /// </summary>
        event EventHandler Activated;

        /// <summary>
        /// The event that is fired when context is deactivated.
        /// </summary>
        event EventHandler Deactivated;
        #endregion

        #region Properties and fields

        /// <summary>
        /// Includes shortcuts and the commands they are mapped to.
        /// </summary>
        Dictionary<Tuple<ModifierKeys, Key>, ICommand> Shortcuts { get; }
        #endregion
    }
}
