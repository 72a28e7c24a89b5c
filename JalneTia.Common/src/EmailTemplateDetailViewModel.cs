/*
 * Edits one email template that lives in the shared domain context. Load either finds the template
 * there or adds a new one, the bound properties read straight from that entity, and every edit
 * lands on it directly. The message is edited in a rich text editor and written back when editing
 * ends. Saving validates and submits only this template, announces the save, and then closes the
 * screen; cancelling removes a new template or reverts an existing one. Load must run before any
 * command, since every command dereferences EmailTemplate.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.EmailTemplates;
using Microsoft.Maui.Controls;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    /// <summary>
    /// Edits one email template: name, copies, subject and the formatted message. Archived
    /// templates are read-only until they are restored.
    /// </summary>
    public class EmailTemplateDetailViewModel : ViewModel
    {
        private readonly IPageNavigationService _pageNavigationService;
        private EmailTemplateEntity _emailTemplate;

        public EmailTemplateDetailViewModel(IPageNavigationService pageNavigationService)
        {
            _pageNavigationService = pageNavigationService;
            SaveCommand = new Command(async () => await Save());
            CancelCommand = new Command(() => DismissView(false));
            TemplateVariablesCommand = new Command(async () => await ShowTemplateVariables());
        }

        public override bool IsDetailView => true;

        public EmailTemplateEntity EmailTemplate
        {
            get => _emailTemplate;
            private set => SetProperty(ref _emailTemplate, value);
        }

        /// <summary>
        /// A new template shows the generic new-template title; any other shows its description,
        /// which is null until Load has run.
        /// </summary>
        public string Title => EmailTemplate?.IsNew == true ? AppStrings.NewEmailTemplate : EmailTemplate?.Description;

        public bool IsArchived
        {
            get => EmailTemplate?.IsArchived ?? false;
            set
            {
                // With no template loaded, or with the value unchanged, nothing is set and nothing
                // is raised.
                if (EmailTemplate == null || EmailTemplate.IsArchived == value)
                    return;

                EmailTemplate.IsArchived = value;
                RaisePropertyChanged(nameof(IsArchived));
                // IsEditDisabled is derived from IsArchived, so both are raised together.
                RaisePropertyChanged(nameof(IsEditDisabled));
            }
        }

        public bool IsEditDisabled => IsArchived;

        public string MoreOptionsHint => AppStrings.EmailTemplateMoreOptionsHint;

        /// <summary>
        /// The formatted message as a page for the read-only preview.
        /// </summary>
        public WebViewSource Message => new HtmlWebViewSource { Html = EmailTemplate?.FormattedBody ?? string.Empty };

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand TemplateVariablesCommand { get; }

        /// <summary>
        /// Takes the template with the given id from the domain context, or adds a new one for null.
        /// </summary>
        public void Load(System.Guid? id = null)
        {
            // An id that matches no template falls into the same branch as null, so a template
            // that cannot be found opens as a new blank one.
            var template = id == null ? null : MellatraDomainContext.Default.EmailTemplates.FirstOrDefault(t => t.Id == id);
            if (template == null)
            {
                template = new EmailTemplateEntity { Id = System.Guid.NewGuid() };
                // The new template joins the context straight away; this is why DismissView(false)
                // has to remove it again, and it uses IsNew to tell the two cases apart.
                MellatraDomainContext.Default.EmailTemplates.Add(template);
            }

            EmailTemplate = template;
            // The derived properties all read through EmailTemplate, and only EmailTemplate
            // notifies through SetProperty, so each of the others is raised by hand.
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(IsArchived));
            RaisePropertyChanged(nameof(IsEditDisabled));
            RaisePropertyChanged(nameof(Message));
        }

        public void EditMessage()
        {
            // The message of an archived template cannot be edited until IsArchived is set back to
            // false.
            if (IsEditDisabled)
                return;

            var editor = new RichTextEntryViewModel
            {
                Workspace = _pageNavigationService.GetCurrentWorkspace(),
                Text = EmailTemplate.FormattedBody,
                IsEmail = true,
                IsEnabled = true
            };
            // The body changes only once the editor reports the end of editing; Message is then
            // raised so the preview builds a new page.
            editor.EditingEnded += (sender, e) =>
            {
                EmailTemplate.FormattedBody = editor.Text;
                RaisePropertyChanged(nameof(Message));
            };
            editor.PushViewOnToWorkspace();
        }

        public void DismissView(bool save)
        {
            if (!save)
            {
                // Nothing has been submitted at this point, so removing a new template or
                // reverting an existing one undoes every change made on this screen.
                if (EmailTemplate.IsNew)
                    MellatraDomainContext.Default.EmailTemplates.Remove(EmailTemplate);
                else
                    MellatraDomainContext.Default.RevertEntity(EmailTemplate);
            }

            _pageNavigationService.DismissModal(this, TransitionAnimation.Slide);
            // This is raised after the modal closes; EmailTemplateListViewModel refills its list
            // when it receives it.
            RaiseViewDismissed();
        }

        private async Task Save()
        {
            if (!Validator.Validate(EmailTemplate))
                return;

            // Only this template is submitted. A false result is reported as an update conflict,
            // and the screen stays open with the edits still in place.
            if (!await MellatraDomainContext.Default.SubmitChanges(new Entity[] { EmailTemplate }))
            {
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.EmailTemplate));
                return;
            }

            // An open email dialog reloads its templates.
            AppContext.GetService<IMessagingService>()?.Send(new EmailTemplateSavedMessage { Id = EmailTemplate.Id });
            // Passing true skips the revert, so the saved entity stays in the context as it now
            // is.
            DismissView(true);
        }

        /// <summary>
        /// Lists the placeholders that PlaceHolderHelper fills when an email is sent.
        /// </summary>
        private Task ShowTemplateVariables()
        {
            var placeholders = new[]
            {
                AppStrings.EmailPlaceholderCompanyName, AppStrings.EmailPlaceholderSender, AppStrings.EmailPlaceholderCustomerName,
                AppStrings.EmailPlaceholderContactName, AppStrings.EmailPlaceholderSupplierName, AppStrings.EmailPlaceholderNumber,
                AppStrings.EmailPlaceholderReference, AppStrings.EmailPlaceholderDate, AppStrings.EmailPlaceholderDueDate,
                AppStrings.EmailPlaceholderExpiryDate, AppStrings.EmailPlaceholderDeliveryDate, AppStrings.EmailPlaceholderTotal,
                AppStrings.EmailPlaceholderDueTotal, AppStrings.EmailPlaceholderJobAddress, AppStrings.EmailPlaceholderSiteName,
                AppStrings.EmailPlaceholderMonth, AppStrings.EmailPlaceholderYear
            };

            // Each placeholder appears in square brackets, one per line, as the body of the alert
            // headed by the note.
            return AlertAsync(AppStrings.EmailTemplateVariablesNote, string.Join("\n", placeholders.Select(p => $"[{p}]")));
        }
    }
}
