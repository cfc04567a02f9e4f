/*
 * Raises PropertyChanged with the given property name, and does nothing when no handler is
 * attached.
 */
using System.ComponentModel;

namespace QuaraFen.Shared
{
	public class PropertyChangedBase : INotifyPropertyChanged
	{
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
