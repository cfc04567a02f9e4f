/*
 * Gathers callbacks of three kinds (ICommand objects, Action delegates and COM objects) into one
 * list and runs them in order. Add and CreateCommand accept an ICommand as is and wrap an Action
 * in ActionCommand or a COM object in ComObjectCommand. Add drops any other value, and
 * CreateCommand returns null for it. Setting OnEvent removes the value and then re-adds it.
 * Execute runs every entry and logs each failure through Trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Dralevio.Client.Configuration.GarmeVan
{
  #region Commands

  internal class ActionCommand : ICommand
  {
    internal readonly Action Action;

    internal ActionCommand(Action action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      Action = action;
    }

    public void Execute()
    {
      Action.Invoke();
    }
  }

  /// <summary>
  ///   Caution, ComObjectCommand can store a nonsignificant object.
  ///   Check the ComObject property if you need the correct command.
  /// </summary>
  internal class CommandList
  {
    private readonly List<ICommand> _list;

    /// <summary>
    /// Returns null when IsDbNull reports true and for an object that is neither an ICommand, an
    /// Action nor a COM object. Each call wraps an Action in a new ActionCommand.
    /// </summary>
    internal static ICommand CreateCommand(object commandObj)
    {
      if (commandObj.IsDbNull())
      {
        return null;
      }

      var command = commandObj as ICommand;
      if (command != null)
      {
        return command;
      }

      var action = commandObj as Action;
      if (action != null)
      {
        return new ActionCommand(action);
      }

      return Marshal.IsComObject(commandObj) ? new ComObjectCommand(commandObj) : null;
    }

    internal CommandList()
    {
      _list = new List<ICommand>(1);
    }

    /// <summary>
    /// Each add wraps the delegate in a new ActionCommand. Remove drops only the first entry whose
    /// delegate compares equal, so a handler added twice has to be removed twice.
    /// </summary>
    internal event Action Event
    {
      add { _list.Add(new ActionCommand(value)); }
      remove
      {
        int index = _list.FindIndex(c => c is ActionCommand && ((ActionCommand) c).Action == value);
        if (index != -1)
        {
          _list.RemoveAt(index);
        }
      }
    }

    internal void Remove(object value)
    {
      // When IsDbNull reports true, the whole list is cleared, so assigning such a value through
      // OnEvent empties the list.
      if (value.IsDbNull())
      {
        _list.Clear();
      }
      else if (value is ICommand)
      {
        _list.Remove((ICommand) value);
      }
      else if (value is Action)
      {
        Event -= (Action) value;
      }
      else if (Marshal.IsComObject(value))
      {
        int index = _list.FindIndex(c => c is ComObjectCommand && ((ComObjectCommand) c).ComObject == value);
        if (index != -1)
        {
          _list.RemoveAt(index);
        }
      }
    }

    internal void Add(object value)
    {
      // Entries whose ComObject is null are purged on every Add, even when the value that follows
      // is then ignored.
      _list.RemoveAll(c => c is ComObjectCommand && ((ComObjectCommand) c).ComObject == null);
      if (value.IsDbNull())
      {
        return;
      }
      if (value is ICommand)
      {
        _list.Add((ICommand) value);
      }
      else if (value is Action)
      {
        Event += ((Action) value);
      }
      else if (Marshal.IsComObject(value))
      {
        _list.Add(new ComObjectCommand(value));
      }
    }

    internal object OnEvent
    {
      set
      {
        // Removing first means a value already held once ends up at the end of the list instead of
        // being held twice.
        Remove(value);
        Add(value);
      }
    }

    internal void Execute()
    {
      foreach (ICommand command in _list)
      {
        try
        {
          command.Execute();
        }
        catch (Exception x)
        {
          // A failing command is logged and skipped, so the commands after it still run.
          Trace.TraceInformation(x.ToString());
        }
      }
    }

    internal void RemoveDetachedObjects()
    {
      _list.RemoveAll(c => c is ComObjectCommand && ((ComObjectCommand) c).ComObject == null);
    }
  }

  #endregion
}
