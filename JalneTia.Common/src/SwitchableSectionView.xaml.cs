/*
 * A stack layout with a header switch cell whose bindable IsElementsVisible flag shows or hides
 * every other child. A change to the flag updates the header's toggle state, switches the
 * background between two StyleHelper colours and resets the child margins. OnCellToggleChanged
 * writes a toggle value into the flag, and children added later are given the flag's current
 * visibility.
 */
using System.CodeDom.Compiler;

using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

public partial class SwitchableSectionView : StackLayout
{
    public string TitleText
    {
        get { return (string)GetValue(TitleTextProperty); }
        set { SetValue(TitleTextProperty, value); }
    }
    public bool IsElementsVisible
    {
        get { return (bool)GetValue(IsElementsVisibleProperty); }
        set { SetValue(IsElementsVisibleProperty, value); }
    }

    public static readonly BindableProperty TitleTextProperty =
        BindableProperty.Create(
            nameof(TitleText),
            typeof(string),
            typeof(SwitchableSectionView),
            propertyChanged: TitleTextPropertyChanged);

    public static readonly BindableProperty IsElementsVisibleProperty =
        BindableProperty.Create(
            nameof(IsElementsVisible),
            typeof(bool),
            typeof(SwitchableSectionView),
            propertyChanged: IsElementsVisiblePropertyChanged,
            defaultValue: false);

    public SwitchableSectionView()
	{
		InitializeComponent();
	}

    static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (SwitchableSectionView)bindable;
        control.SectionHeader.TitleText = (string)newValue;
        // Any title change makes the header visible, including a change to null.
        control.SectionHeader.IsVisible = true;
    }

    void OnCellToggleChanged(bool newValue)
    {
        IsElementsVisible = newValue;
    }

    static void IsElementsVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var sectionView = (SwitchableSectionView)bindable;
        var isElementsVisible = (bool)newValue;
        sectionView.SectionHeader.IsCellToggled = isElementsVisible;
        // When the flag is true, margin is 4. The header gets a bottom margin of 4, the other
        // views get 4 on the left and right, and only the last child also gets 4 at the bottom.
        // When the flag is false, all of these become 0.
        var margin = isElementsVisible ? 4 : 0;
        sectionView.BackgroundColor = isElementsVisible ? StyleHelper.Aluminium : StyleHelper.White;
        var lastChild = sectionView.Children.LastOrDefault();
        sectionView.Children.ForEach(child =>
        {
            // The header is never hidden here. Its left, top and right margins are kept, and only
            // its bottom margin changes.
            if (child is ListSwitchCell switchCell && child == sectionView.SectionHeader)
            {
                switchCell.Margin = new Microsoft.Maui.Thickness(switchCell.Margin.Left, switchCell.Margin.Top, switchCell.Margin.Right, margin);
            }
            else if (child is View view)
            {
                view.IsVisible = isElementsVisible;
                view.Margin = new Microsoft.Maui.Thickness(margin, 0, margin, child == lastChild ? margin : 0);
            }
        });
    }

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);

        // The header itself is skipped. Because of the SectionHeader != null check, a
        // ListSwitchCell added while the header field is still null keeps its own visibility.
        if (child is View childItem && child != SectionHeader && (child is not ListSwitchCell || SectionHeader != null))
        {
            childItem.IsVisible = IsElementsVisible;
        }
    }
}
