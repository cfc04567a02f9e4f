using System;
using System.Linq;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    /// Handles switching between command contexts enabling the possiblitity of certain shortcuts to be mapped to different 
    /// commands in different contexts reducing the startup cost of having the definitive manager all the time.
    /// </summary>
    public interface ICommandContextManager
    {
        #region Properties and fields

        /// <summary>
        /// The current command context.
        /// </summary>
        ICommandContext CurrentCommandContext { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Registers command context to this manager.
        /// </summary>
        /// <param name="commandContext"></param>
        void RegisterContext(ICommandContext commandContext);

        /// <summary>
        /// Unregisters command context from this manager.
        /// </summary>
        /// <param name="commandContext"></param>
        void UnregisterContext(ICommandContext commandContext);
        #endregion

        #region Events

        /// <summary>
        /// Raised when CurrentCommandContext is replaced.
        /// </summary>
        event EventHandler CurrentCommandContextChanged;
        #endregion
    }
}
