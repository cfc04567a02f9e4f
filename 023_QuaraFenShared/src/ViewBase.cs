/*
 * Base user control bound to a view model. The model becomes the DataContext, is attached on
 * Loaded and detached on Unloaded. Context models also get activation on focus changes and handle
 * keyboard shortcuts. Shortcuts are matched on key-up against the model's shortcut map and run
 * only when the view and every visual ancestor are visible.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaraFen.Shared.Contracts;
using Key = System.Windows.Input.Key;

namespace QuaraFen.Shared
{
	public class ViewBase : UserControl
	{
		public IViewModel ViewModel { get; protected set; }
		public ViewBase()
		{
			// The parameterless constructor is only for the designer; at run time it throws.
			if (!DesignerProperties.GetIsInDesignMode(this))
				throw new InvalidOperationException("Don't use this constructor. You need a view model.");
		}
		public ViewBase(IViewModel viewModel)
		{
			// A null model leaves the view without any event handlers.
			if (viewModel == null) return;
			ViewModel = viewModel;
			DataContext = viewModel;
			if (viewModel.IsContext)
			{
				GotFocus += ViewBase_GotFocus;
				LostFocus += ViewBase_LostFocus;
			}
			// KeyUp is hooked in Loaded and unhooked in Unloaded, so shortcuts fire only while the
			// view is loaded.
			Loaded += ViewBase_Loaded;
			Unloaded += ViewBase_Unloaded;
		}

		private void ViewBase_KeyUp(object sender, KeyEventArgs e)
		{
			if (e == null) return;
			var focused = FocusManager.GetFocusedElement(this);
			// Delete and Backspace stay with a focused TextBox; the exact type check does not
			// match TextBox subclasses.
			if (e.Key == Key.Delete || e.Key == Key.Back)
			{
				if (focused != null && focused.GetType() == typeof(TextBox))
					return;
			}
			for (DependencyObject obj = this; obj != null; obj = VisualTreeHelper.GetParent(obj))
			{
				if (obj is UIElement)
					if ((obj as UIElement).Visibility != Visibility.Visible)
						return;
			}
			if (ViewModel == null) return;
			var v = ViewModel as ICommandContext;
			if (v == null || v.Shortcuts == null) return;
			foreach (var commandShortcuts in v.Shortcuts)
			{
				// Modifiers must match exactly: with Ctrl+S registered, Ctrl+Shift+S does not fire
				// it. Only the first matching shortcut runs.
				if (Keyboard.Modifiers == commandShortcuts.Key.Item1 && e.Key == commandShortcuts.Key.Item2)
				{
					commandShortcuts.Value.Execute(null);
					break;
				}
			}
		}

		private void ViewBase_Unloaded(object sender, RoutedEventArgs e)
		{
			ViewModel.Detach();
			if (ViewModel.IsContext)
				KeyUp -= ViewBase_KeyUp;
		}

		protected virtual void ViewBase_Loaded(object sender, RoutedEventArgs e)
		{
			ViewModel.Attach();
			if (ViewModel.IsContext)
				KeyUp += ViewBase_KeyUp;
		}

		private void ViewBase_LostFocus(object sender, RoutedEventArgs e)
		{
			ViewModel.SetActivation(false);
		}

		private void ViewBase_GotFocus(object sender, RoutedEventArgs e)
		{
			ViewModel.SetActivation(true);
		}


		public static bool HasPropertyChanged(PropertyChangedEventArgs e, string propertyName)
		{
			// A null or empty property name means all properties changed, so it counts as a match
			// for any name.
			return e.PropertyName == propertyName || string.IsNullOrEmpty(e.PropertyName);
		}
	}
}
