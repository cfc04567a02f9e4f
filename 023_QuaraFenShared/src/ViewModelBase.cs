/*
 * Base view model that, on Attach, registers itself as a command context and finds its public
 * properties marked with CommandAttribute or AutoCommandAttribute by reflection. Each is wrapped
 * in a CommandInfo, which adds the command to Commands, to the shortcut map and optionally to the
 * container's ICommandDirectory; Detach undoes all of this. Activate and Deactivate set IsActive
 * on IActiveAware commands and have every CommandInfo raise CanExecuteChanged. With a null
 * container, context-manager and directory calls are skipped.
 */
using Microsoft.Practices.Composite;
using Unity;
using QuaraFen.Shared.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace QuaraFen.Shared
{
	/// <summary>
	/// A minimal implementation of IViewModel.
	/// </summary>
	public abstract class ViewModelBase : PropertyChangedBase, IViewModel, ICommandContext
	{
		#region private types

		/// <summary>
		/// Holds one discovered command, found by reflection. RaiseCanExecuteChanged and IsActive
		/// are looked up by name on the command's runtime type; either may be missing, in which
		/// case that step is skipped.
		/// </summary>
		private class CommandInfo : IDisposable
		{
			#region private fields

			private ICommand command;
			private ICommandAttribute commandAttribute;
			private System.Reflection.MethodInfo raiseCanExecuteChangedMethod;
			private System.Reflection.PropertyInfo isActiveProperty;
			private ViewModelBase viewModelBase;
			private string commandName;

			#endregion

			#region constructor

			public CommandInfo(System.Reflection.PropertyInfo propertyInfo, ICommandAttribute commandAttribute, ViewModelBase viewModelBase)
			{
				this.viewModelBase = viewModelBase;
				this.commandAttribute = commandAttribute;
				// The property is read once, here, so it must already hold a command when Attach
				// runs; a null value throws.
				this.command = (ICommand)propertyInfo.GetValue(viewModelBase, null);
				if (command == null)
				{
					throw new InvalidOperationException("Unable to find command type.");
				}

				var commandType = command.GetType();
				raiseCanExecuteChangedMethod = commandType.GetMethod("RaiseCanExecuteChanged");
				isActiveProperty = commandType.GetProperty("IsActive");
				// A null or empty attribute Name falls back to the property name, so a property
				// SaveCommand with no Name registers as "SaveCommand".
				commandName = string.IsNullOrEmpty(commandAttribute.Name) ? propertyInfo.Name : commandAttribute.Name;
				viewModelBase.RegisterCommand(commandName, command, commandAttribute.Shortcut, commandAttribute.RegisterWithCommandDirectory);

				if (commandAttribute.IsContextIndependendActive && isActiveProperty != null)
				{
					isActiveProperty.SetValue(command, true, null);
				}
			}
	
			#endregion

			#region public methods

			public void RefreshCommandState(bool isActive)
			{
				if (commandAttribute == null)
				{
					return;
				}

				if (raiseCanExecuteChangedMethod != null)
				{
					raiseCanExecuteChangedMethod.Invoke(command, null);
				}

				// Re-sets IsActive to true after SetActivationInternal has set every IActiveAware
				// command to false, keeping context-independent commands active through
				// Deactivate.
				if (commandAttribute.IsContextIndependendActive && isActiveProperty != null)
				{
					isActiveProperty.SetValue(command, true, null);
				}
			}

			#endregion

			#region IDisposable

			public void Dispose()
			{
				// Dispose nulls both fields below, so a second call returns here and unregisters
				// nothing twice.
				if (command == null || commandAttribute == null)
				{
					return;
				}

				viewModelBase.UnregisterCommand(commandName, command, commandAttribute.RegisterWithCommandDirectory);

				command = null;
				commandAttribute = null;
			}

			#endregion
		}

		#endregion

		#region private fields

		protected IUnityContainer container;
		private bool registeredAsContext;
		private List<CommandInfo> registeredCommandInfoList;
		private bool isAttached;
		/// <summary>
		/// Created lazily by the Shortcuts getter.
		/// </summary>
		private Dictionary<Tuple<ModifierKeys, Key>, ICommand> shortcuts;

		#endregion

		#region protected properties

		protected List<ICommand> Commands { get; private set; }

		#endregion

		#region constructor

		public ViewModelBase(IUnityContainer container, bool registerAsContext = true)
		{
			registeredAsContext = registerAsContext;
			this.container = container;
			Commands = new List<ICommand>();
            RegisteredCommands = new Dictionary<string, ICommand>();
		}

        #endregion

        #region public properties

        public Dictionary<string, ICommand> RegisteredCommands{get; private set;}

        #endregion

		#region public properties

		public Dictionary<Tuple<ModifierKeys, Key>, ICommand> Shortcuts
		{
			get
			{
				if (shortcuts == null)
				{
					shortcuts = new Dictionary<Tuple<ModifierKeys, Key>, ICommand>();
				}

				return shortcuts;
			}
		}

		public bool IsAttached
		{
			get
			{
				return isAttached;
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Only a true value changes anything: it makes this view model the context manager's
		/// current context, while false leaves the current context as it is.
		/// </summary>
		public void SetActivation(bool isActive)
		{
			if (isActive && registeredAsContext && container != null)
			{
				container.Resolve<ICommandContextManager>().CurrentCommandContext = this;
			}
		}

		#endregion

		#region protected methods

		protected void RegisterCommand(string name, ICommand command, Tuple<ModifierKeys, Key> shortcut = null, bool registerWithCommandDirectory = true)
		{
			if (shortcut != null)
			{
				// The indexer overwrites, so when two commands share a shortcut the later
				// registration wins.
				Shortcuts[shortcut] = command;
			}

			Commands.Add(command);

			if (registerWithCommandDirectory && container != null)
			{
				container.Resolve<ICommandDirectory>().RegisterCommand(name, command);
			}
		}

		protected void UnregisterCommand(string name, ICommand command, bool unregisterFromCommandDirectory = true)
		{
			// Only the first shortcut found for this command is removed; a command mapped to
			// several shortcuts keeps the rest.
			var foundShortcut = Shortcuts.Where(x => x.Value == command).Select(x => x.Key).FirstOrDefault();
			if (foundShortcut != null)
			{
				Shortcuts.Remove(foundShortcut);
			}

			Commands.Remove(command);

			if (unregisterFromCommandDirectory && container != null)
			{
				container.Resolve<ICommandDirectory>().UnregisterCommand(name, command);
			}
		}

		/// <summary>
		/// Runs once per attach: the non-null list makes repeated calls no-ops until
		/// UnregisterCommands sets it back to null.
		/// </summary>
		protected virtual void RegisterCommands()
		{
			if (registeredCommandInfoList != null)
			{
				return;
			}

			registeredCommandInfoList = new List<CommandInfo>();
			var properties = GetType().GetProperties();
			ICommandAttribute commandAttribute;
			foreach (var propertyInfo in properties)
			{
				// CommandAttribute wins when a property carries both attributes;
				// AutoCommandAttribute is only checked when it is absent.
				commandAttribute = ((CommandAttribute[])propertyInfo.GetCustomAttributes(typeof(CommandAttribute), true)).FirstOrDefault();
				if (commandAttribute == null)
				{
					commandAttribute = ((AutoCommandAttribute[])propertyInfo.GetCustomAttributes(typeof(AutoCommandAttribute), true)).FirstOrDefault();
				}

				if (commandAttribute != null)
				{
					registeredCommandInfoList.Add(new CommandInfo(propertyInfo, commandAttribute, this));
				}
			}
		}

		protected virtual void UnregisterCommands()
		{
			if (registeredCommandInfoList == null)
			{
				return;
			}

			foreach (var commandInfo in registeredCommandInfoList)
			{
				commandInfo.Dispose();
			}

			// Resetting to null lets the next Attach discover and register the commands again.
			registeredCommandInfoList = null;
		}

		public void RefreshCommandStates()
		{
			RefreshCommandStates(false);
		}

		protected virtual void RefreshCommandStates(bool isActive)
		{
			if (registeredCommandInfoList != null)
			{
				foreach (var commandInfo in registeredCommandInfoList)
				{
					commandInfo.RefreshCommandState(isActive);
				}
			}
		}

		/// <summary>
		/// The order matters: IsActive is set on every command first, and the refresh afterwards
		/// raises CanExecuteChanged and restores context-independent commands to active.
		/// </summary>
		private void SetActivationInternal(bool isActive)
		{
			IActiveAware activeAware;
			foreach (var command in Commands)
			{
				activeAware = command as IActiveAware;
				if (activeAware != null)
				{
					activeAware.IsActive = isActive;
				}
			}

			RefreshCommandStates(isActive);
		}

		#endregion

		#region Activated

		public event EventHandler Activated;

		public virtual void Activate()
		{
			SetActivationInternal(true);

			if (Activated != null)
			{
				Activated(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Deativated

		public event EventHandler Deactivated;

		public virtual void Deactivate()
		{
			SetActivationInternal(false);

			if (Deactivated != null)
			{
				Deactivated(this, EventArgs.Empty);
			}
		}

		#endregion

		#region ICommandContext

		public bool IsContext
		{
			get
			{
				return registeredAsContext;
			}
		}

		#endregion

		#region IViewModel

		/// <summary>
		/// A second call does nothing. Commands are registered before OnAttach runs, so overrides
		/// already see them in Commands and Shortcuts.
		/// </summary>
		public void Attach()
		{
			if (isAttached)
			{
				return;
			}

			if (registeredAsContext && container != null)
			{
				container.Resolve<ICommandContextManager>().RegisterContext(this);
			}

			RegisterCommands();

			isAttached = true;
			OnAttach();
		}

		public virtual void OnAttach()
		{

		}

		/// <summary>
		/// Does nothing unless attached. OnDetach runs after the context and all commands have been
		/// unregistered.
		/// </summary>
		public void Detach()
		{
			if (!isAttached)
			{
				return;
			}

			if (registeredAsContext && container != null)
			{
				container.Resolve<ICommandContextManager>().UnregisterContext(this);
			}

			UnregisterCommands();

			isAttached = false;
			OnDetach();
		}

		public virtual void OnDetach()
		{

		}

		#endregion
	}
}
