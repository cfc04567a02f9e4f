/*
 * Property attribute carrying command metadata: a name, an optional modifier-plus-key shortcut and
 * two flags, exposed through ICommandAttribute.
 */
using System;
using System.Windows.Input;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared
{
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class CommandAttribute : Attribute, ICommandAttribute
	{
		public bool IsContextIndependendActive { get; set; }
		public bool RegisterWithCommandDirectory { get; set; }
		public Tuple<ModifierKeys, Key> Shortcut { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// By default a command is not context-independent active but is registered with the
		/// command directory.
		/// </summary>
		public CommandAttribute()
		{
			IsContextIndependendActive = false;
			RegisterWithCommandDirectory = true;
		}
	}
}
