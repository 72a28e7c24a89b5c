/*
 * A MAUI banner frame that hides itself when its internal dismiss command runs, then passes the
 * dismissal on to an optional bindable command along with its bindable parameter.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DismissibleBannerView : Microsoft.Maui.Controls.Frame
{
	ICommand _innerDismissCommand;
	/// <summary>
	/// Created on first read and reused afterwards, so every binding gets the same command
	/// instance.
	/// </summary>
	public ICommand InnerDismissCommand
	{
		get
		{
			if (_innerDismissCommand == null)
			{
				_innerDismissCommand = new RelayCommand(Dismiss);
			}

			return _innerDismissCommand;
		}
	}

	public DismissibleBannerView()
	{
		InitializeComponent();
	}

	public static readonly BindableProperty DismissCommandProperty =
		BindableProperty.Create(nameof(DismissCommand), typeof(ICommand), typeof(DismissibleBannerView));

	public ICommand DismissCommand
	{
		get { return (ICommand)GetValue(DismissCommandProperty); }
		set { SetValue(DismissCommandProperty, value); }
	}

	public static readonly BindableProperty DismissCommandParameterProperty =
		BindableProperty.Create(nameof(DismissCommandParameter), typeof(object), typeof(DismissibleBannerView));

	public object DismissCommandParameter
	{
		get { return GetValue(DismissCommandParameterProperty); }
		set { SetValue(DismissCommandParameterProperty, value); }
	}

	void Dismiss()
	{
		// The banner hides even when no DismissCommand is bound; the outer command runs only after
		// hiding and receives DismissCommandParameter, which may be null.
		IsVisible = false;
		DismissCommand?.Execute(DismissCommandParameter);
	}
}
