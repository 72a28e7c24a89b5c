/*
 * Two form field views adapt existing controls, a label and a list time picker, to
 * IFormEntryElementView so form code can handle them the same way. Each forwards the interface's
 * binding context and layout options to the control's own properties, and stores a field id and a
 * FormStateManager reference that these classes do not read themselves.
 */
namespace JalneTia
{
    public class FormTextDescription : Label, IFormEntryElementView
    {
        public string FieldId { get; set; }

        /// <summary>
        /// The title is the label's displayed text, so setting it replaces what the user sees.
        /// </summary>
        public string TitleText
        {
            get => Text;
            set => Text = value;
        }

        /// <summary>
        /// A plain stored flag here; nothing in this class reads it.
        /// </summary>
        public bool CanUpdate { get; set; }

        public FormStateManager FormStateManager { get; set; }

        public FormTextDescription()
        {
            // Gives 12 units of horizontal and 5 units of vertical margin.
            Margin = new Thickness(12, 5);
        }

        object IFormEntryElementView.BindingContext
        {
            get => BindingContext;
            set => BindingContext = value;
        }
        LayoutOptions IFormEntryElementView.HorizontalOptions
        {
            get => HorizontalOptions;
            set => HorizontalOptions = value;
        }
        LayoutOptions IFormEntryElementView.VerticalOptions
        {
            get => VerticalOptions;
            set => VerticalOptions = value;
        }
    }

    public class FormTimePickerElementView : ListTimePickerView, IFormEntryElementView
    {
        public string FieldId { get; set; }
        /// <summary>
        /// Inverts IsDisabled, so setting false disables the picker, and reads reflect IsDisabled
        /// changes made elsewhere.
        /// </summary>
        public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }
        public FormStateManager FormStateManager { get; set; }

        public FormTimePickerElementView()
        {
        }


        object IFormEntryElementView.BindingContext
        {
            get => BindingContext;
            set => BindingContext = value;
        }
        LayoutOptions IFormEntryElementView.HorizontalOptions
        {
            get => HorizontalOptions;
            set => HorizontalOptions = value;
        }
        LayoutOptions IFormEntryElementView.VerticalOptions
        {
            get => VerticalOptions;
            set => VerticalOptions = value;
        }
    }
}
