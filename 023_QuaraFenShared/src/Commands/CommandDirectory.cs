/*
 * Keeps a name-keyed directory of Prism composite commands so callers can register, look up and
 * remove commands by name and be notified of each change. Each name maps to one CompositeCommand
 * that groups every command registered under that name, and the entry exists only while it holds
 * at least one command.
 */
using System;
using System.Collections.Generic;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace QuaraFen.Shared.Commands
{
    /// <summary>
    /// Stores command object reference which are exchanged through the system by their name
    /// </summary>
    public class CommandDirectory : ICommandDirectory
    {
        Dictionary<string, CompositeCommand> commands;

        [Log]
        public CommandDirectory()
        {
            commands = new Dictionary<string, CompositeCommand>();
        }

        #region ICommandDirectory Members

        public Action<string> CommandRegistered { get; set; }

        private void RaiseCommandRegistered(string commandName)
        {
            if (CommandRegistered != null) CommandRegistered(commandName);
        }

        public Action<string> CommandUnregistered { get; set; }

        private void RaiseCommandUnregistered(string commandName)
        {
            if (CommandUnregistered != null) CommandUnregistered(commandName);
        }

        public void RegisterCommand(string name, ICommand command)
        {
            // Registering under an existing name adds to that group instead of replacing it, and
            // CommandRegistered fires on every call, not just the first.
            if (!commands.ContainsKey(name)) commands[name] = new CompositeCommand(true);

            commands[name].RegisterCommand(command);

            RaiseCommandRegistered(name);
        }

        public ICommand GetCommand(string name)
        {
            if (commands.ContainsKey(name)) return commands[name];
            else return null;
        }

        public ICommand GetSingleCommand(string name)
        {
            CompositeCommand commandGroup = GetCommand(name) as CompositeCommand;
            // Returns the earliest registered command still in the group, or null when the name is
            // unknown or the group is empty.
            if (commandGroup != null && commandGroup.RegisteredCommands.Count > 0) return commandGroup.RegisteredCommands[0];
            else return null;
        }

        public void UnregisterCommand(string name, ICommand command)
        {
            if (!commands.ContainsKey(name))
                throw new ArgumentException("Command with given name not found");

            commands[name].UnregisterCommand(command);

            // Dropping the empty group means GetCommand then returns null, and a later
            // RegisterCommand starts a fresh group.
            if (commands[name].RegisteredCommands.Count == 0) commands.Remove(name);

            RaiseCommandUnregistered(name);
        }

        #endregion
    }
}
