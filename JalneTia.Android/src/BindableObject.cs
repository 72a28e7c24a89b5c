/*
 * Gives an object two binding collections owned by it, disposes both on Unbind, and raises
 * PropertyChanged for the calling member.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalneTia
{
	public class BindableObject : DisposableObject, IBindings, IUnbind
	{
		public BindingCollection Bindings { get; private set; }

		public LegacyBindingCollection LegacyBindings
		{
			get; private set;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public BindableObject()
		{
			this.Bindings = new BindingCollection(this);
			this.LegacyBindings = new LegacyBindingCollection(this);
		}

		public void Unbind()
		{
			this.OnUnbind();
		}

		/// <summary>
		/// Overrides should call this base method, or neither collection is disposed.
		/// </summary>
		protected virtual void OnUnbind()
		{
			this.Bindings.Dispose();
			this.LegacyBindings.Dispose();
		}

		/// <summary>
		/// The compiler fills in the caller's name, so a property setter can call this with no
		/// argument.
		/// </summary>
		protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
