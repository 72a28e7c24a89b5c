using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalneTia {
	public class ObservableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			OnRaisePropertyChanged(propertyName);
		}

		protected virtual void OnRaisePropertyChanged(string propertyName)
		{ }

		protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException(nameof(propertyName));

			// Equal values raise nothing and return false, so callers can skip follow-up work.
			if (EqualityComparer<T>.Default.Equals(field, value))
			    return false;

			field = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Determines whether this instance has any binding to its <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance has some binding; otherwise, <c>false</c>.
		/// </returns>
		public bool HasPossibleBindings
		{
			get
			{
				var propertyChangedHandler = PropertyChanged;
				// True when any handler is subscribed, which includes the Binding notifiers above.
				return propertyChangedHandler != null && propertyChangedHandler.GetInvocationList().Any();
			}
		}
	}
}
