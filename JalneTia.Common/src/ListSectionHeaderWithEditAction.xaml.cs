/*
 * Header row that shows a section title and an edit button. Its bindable properties forward their
 * values directly to the child controls through change callbacks. The lazily created edit command
 * switches edit mode on or off and relabels the button. InitializeComponent must run before any of
 * those children are touched.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;

namespace JalneTia
{

    public partial class ListSectionHeaderWithEditAction : Grid
    {
        #region Fields
        /// <summary>
        /// Created on the first read of EditCommand and reused after that, so every binding gets
        /// the same command instance.
        /// </summary>
        private ICommand _editCommand;

        /// <summary>
        /// The callback copies the new string into TitleLabel. The default of null triggers no
        /// callback, so the label keeps its initial text until a value is assigned.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(ListSectionHeaderWithEditAction), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: TitleTextPropertyChanged);
        /// <summary>
        /// The callback fires only when the value changes, so EditButton keeps its initial
        /// visibility until this property first moves away from false.
        /// </summary>
        public static readonly BindableProperty EditableSectionElementsProperty = BindableProperty.Create(nameof(EditableSectionElements), typeof(bool), typeof(ListSectionHeaderWithEditAction), false, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: EditableSectionElementsPropertyChanged);
        public static readonly BindableProperty IsEditModeProperty = BindableProperty.Create(nameof(IsEditMode), typeof(bool), typeof(ListSectionHeaderWithEditAction), false, Microsoft.Maui.Controls.BindingMode.OneWay);

        #endregion

        #region Properties

        public ICommand EditCommand => _editCommand ??= new RelayCommand(OnEditLabelTapped);



        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }
        public bool EditableSectionElements
        {
            get => (bool)GetValue(EditableSectionElementsProperty);
            set => SetValue(EditableSectionElementsProperty, value);
        }
        public bool IsEditMode
        {
            get => (bool)GetValue(IsEditModeProperty);
            set => SetValue(IsEditModeProperty, value);
        }

        #endregion

        #region Methods
        public ListSectionHeaderWithEditAction()
        {
            InitializeComponent();

            // Colours and starting text are set here, after InitializeComponent has created
            // EditButton.
            BackgroundColor = StyleHelper.Aluminium;
            EditButton.Text = AppStrings.Customise;
            EditButton.TextColor = StyleHelper.Blueprint;
        }


        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sectionHeader = bindable as ListSectionHeaderWithEditAction;
            sectionHeader.TitleLabel.Text = (string)newValue;
        }

        private static void EditableSectionElementsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sectionHeader = bindable as ListSectionHeaderWithEditAction;
            sectionHeader.EditButton.IsVisible = (bool)newValue;
        }
        /// <summary>
        /// Each tap flips IsEditMode, for example from false to true. The button label then follows
        /// it: Done while editing and Customise otherwise.
        /// </summary>
        public void OnEditLabelTapped()
        {
            IsEditMode = !IsEditMode;
            EditButton.Text = IsEditMode ? AppStrings.Done : AppStrings.Customise;
        }
        #endregion
    }
}
