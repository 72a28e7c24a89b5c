using JalneTia.Models.Forms;
using JalneTia.Models.Forms.Enumeration;
using JalneTia.Common.Views.Forms.Elements;
using MauiBindingMode = Microsoft.Maui.Controls.BindingMode;

namespace JalneTia.Common.Forms;

/// <summary>
/// Builds the view for one entry element of a form, bound two ways to the element's Value, and
/// editable only when both the element and the form allow updates.
/// </summary>
public static class FormElementFactory
{
    public static View CreateEntryElement(FormEntryElement element, FormStateManager formStateManager)
    {
        IFormEntryElementView view = element.FormEntryTypeEnum switch
        {
            FormEntryType.MultiLineFreeText => Bind(new FormMultilineFreeTextElementView(), BaseListItem.DetailTextProperty),
            FormEntryType.Address => Bind(new FormAddressElementView(), BaseListItem.DetailTextProperty),
            FormEntryType.DatePicker => Bind(new FormDatePickerElementView(), ListDatePickerView.DateTimeValueProperty),
            FormEntryType.Toggle => Bind(new FormSwitchElementView(), ListSwitchCell.IsCellToggledProperty),
            FormEntryType.SingleSelect => CreateSingleSelect(element),
            FormEntryType.Signature => new FormSignatureElementView(),
            FormEntryType.TimePicker => new FormTimePickerElementView(),
            FormEntryType.TextDescription => new FormTextDescription(),
            _ => Bind(new FormFreeTextElementView(), BaseListItem.DetailTextProperty)
        };

        view.BindingContext = element;
        view.TitleText = element.Label;
        view.FieldId = element.FieldId;
        view.FormStateManager = formStateManager;
        view.CanUpdate = element.CanUpdate && (formStateManager?.CanUpdateForm ?? false);

        return (View)view;
    }

    private static T Bind<T>(T view, BindableProperty property) where T : BindableObject
    {
        view.SetBinding(property, nameof(FormEntryElement.Value), MauiBindingMode.TwoWay);
        return view;
    }

    /// <summary>
    /// The element's value is the chosen option's value, so the picker shows the option holding it
    /// and a new choice writes that option's value back. Options are offered as list entities.
    /// </summary>
    private static FormComboBoxElementView CreateSingleSelect(FormEntryElement element)
    {
        var options = element.Options.OrderBy(o => o.SortOrder)
            .Select(o => new GenericEntity { Id = o.Value?.ToString(), Text = o.DisplayName, Item = o }).ToList();
        var view = new FormComboBoxElementView
        {
            DisplayNameReference = nameof(GenericEntity.Text),
            ItemSource = options,
            SelectedItem = options.FirstOrDefault(o => o.Id == element.Value?.ToString())
        };
        view.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(ListSelectListView.SelectedItem))
            {
                element.Value = ((view.SelectedItem as GenericEntity)?.Item as FormOption)?.Value;
            }
        };
        return view;
    }
}
