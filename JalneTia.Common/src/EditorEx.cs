/*
 * Extends the MAUI Editor with two bindable boolean flags, a Completed event raised only when
 * InvokeCompleted is called, and a FocusChanged event raised from the property-change hook
 * whenever IsFocused changes.
 */
using System.Runtime.CompilerServices;

namespace JalneTia;

public class EditorEx : Editor
{
	public event EventHandler<EventArgs> Completed;

	/// <summary>
	/// No default value is passed, so this flag and ScrollDisabled both start false.
	/// </summary>
	public static readonly BindableProperty HideKeyboardAccessoryViewProperty =
		BindableProperty.Create(nameof(HideKeyboardAccessoryView), typeof(bool), typeof(EditorEx));

	public bool HideKeyboardAccessoryView
	{
		get => (bool)GetValue(HideKeyboardAccessoryViewProperty);
		set => SetValue(HideKeyboardAccessoryViewProperty, value);
	}

	public static readonly BindableProperty ScrollDisabledProperty =
		BindableProperty.Create(nameof(ScrollDisabled), typeof(bool), typeof(EditorEx));

	public bool ScrollDisabled
	{
		get => (bool)GetValue(ScrollDisabledProperty);
		set => SetValue(ScrollDisabledProperty, value);
	}

	public event EventHandler<FocusEventArgs> FocusChanged;

	public void InvokeCompleted()
	{
		// Handlers receive null event args and must not read them.
		Completed?.Invoke(this, null);
	}

	protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		base.OnPropertyChanged(propertyName);
		if (propertyName == nameof(IsFocused))
		{
			// IsFocused already holds the new state here, so handlers see the current focus.
			FocusChanged?.Invoke(this, new FocusEventArgs(this, IsFocused));
		}
	}
}
