// Stand-in for the commands of Prism 2 (Microsoft.Practices.Composite): a composite command runs
// every registered command; built to monitor activity it takes only the active ones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Composite
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }
    }
}

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    public class CompositeCommand : ICommand
    {
        private readonly bool monitorCommandActivity;
        private readonly List<ICommand> registeredCommands = new List<ICommand>();

        public CompositeCommand(bool monitorCommandActivity)
        {
            this.monitorCommandActivity = monitorCommandActivity;
        }

        public IList<ICommand> RegisteredCommands
        {
            get { return registeredCommands.ToList(); }
        }

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            if (registeredCommands.Contains(command))
                return;
            registeredCommands.Add(command);
            command.CanExecuteChanged += OnCommandCanExecuteChanged;
            OnCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        public void UnregisterCommand(ICommand command)
        {
            if (registeredCommands.Remove(command))
            {
                command.CanExecuteChanged -= OnCommandCanExecuteChanged;
                OnCommandCanExecuteChanged(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            var commands = ActiveCommands();
            return commands.Count > 0 && commands.All(c => c.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            foreach (var command in ActiveCommands())
                command.Execute(parameter);
        }

        private List<ICommand> ActiveCommands()
        {
            return registeredCommands.Where(c => !monitorCommandActivity || !(c is IActiveAware) || ((IActiveAware)c).IsActive).ToList();
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
