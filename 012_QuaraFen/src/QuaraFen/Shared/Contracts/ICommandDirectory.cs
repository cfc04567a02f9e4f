/*
 * Name-keyed registry of commands with lookups by name, plus settable callbacks that receive the
 * command name on registration and unregistration; unregistering takes both the name and the
 * command instance.
 */
using System;
using System.Windows.Input;

namespace QuaraFen.Shared.Contracts
{
    public interface ICommandDirectory
    {
        #region Methods

        void RegisterCommand(string name, ICommand command);

        void UnregisterCommand(string name, ICommand command);

        ICommand GetCommand(string name);

        ICommand GetSingleCommand(string name);
        #endregion

        #region Properties and fields

        Action<string> CommandRegistered { get; set; }

        Action<string> CommandUnregistered { get; set; }
        #endregion
    }
}
