namespace JalneTia
{
    /// <summary>
    /// Defines a ViewModel for the detail screen for FormSection.
    /// </summary>
    public class FormSectionDetailViewModel : ViewModel
    {
        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public int SchemaVersion { get; }

        /// <summary>
        /// Holds the section which the user is going to add new sections/items/groups into.
        /// </summary>
        private JalneTia.Models.Forms.FormSectionElement _section;
        public JalneTia.Models.Forms.FormSectionElement Section
        {
            get
            {
                return _section;
            }
            set
            {
                this.SetProperty(ref _section, value);
            }
        }

        /// <summary>
        /// Provides object for safely manipulating the form.
        /// </summary>
        public FormStateManager FormStateManager { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="workspace">The parent workspace.</param>
        public FormSectionDetailViewModel(
            IWorkspace workspace,
            JalneTia.Models.Forms.FormSectionElement section,
            FormStateManager formStateManager,
            int schemaVersion
        )
            : base(workspace)
        {
            SchemaVersion = schemaVersion;
            // Assigned through the property so that a change notification is raised.
            Section = section;
            FormStateManager = formStateManager;
        }

        public void DismissView()
        {
            // The view is popped with a slide animation to match how it is presented.
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Cancelling only dismisses the view; it does not undo changes already made to the
        /// section.
        /// </summary>
        public async void Cancel()
        {
            DismissView();
        }
    }
}
