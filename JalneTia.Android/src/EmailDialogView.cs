/*
 * Builds an email compose dialog as one table section whose controls bind to the view model and
 * its EmailParams through legacy bindings, so edits reach the view model while some values, such
 * as the sender, the Send button's enabled state and the info link, come only from it. The toolbar
 * cancels, sends through DoneAsync, and can open attachment editing. The field controls are kept
 * in fields when the section is built, so that later validation events can find them. When the
 * view model reports validation results, the handler rebuilds the shared error panel and puts red
 * borders on the text fields whose member names match EmailValidationFields. The template picker
 * reads active templates from the domain context and is refreshed whenever the view model reports
 * that templates changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using JalneTia.Common;
using JalneTia;

namespace JalneTia
{
    /// <summary>
    /// Email compose dialog with a template picker, address fields, message body, flags, and an
    /// error panel driven by view-model validation.
    /// </summary>
    public class EmailDialogView : ToolBarTableView<EmailDialogViewModel>
    {
        /// <summary>
        /// One panel is reused across validation passes. Its Errors text is rebuilt from scratch on
        /// each pass, not added to.
        /// </summary>
        private ErrorView _errorView;
        private ListLabelledEditText _sender;
        private ListLabelledEditTextWithOption _to;
        private ListLabelledEditText _cc;
        private ListLabelledEditText _bcc;
        private ListLabelledEditText _subject;
        /// <summary>
        /// Held as an interface rather than a ListLabelledEditText, so it is added through
        /// GetView() and is not one of the fields that GetHighlightField can return or
        /// ClearHighlightedFields resets.
        /// </summary>
        private IMultilineTextEditor _message;
        private ListPickList _emailTemplate;
        
        public EmailDialogView(MainActivity mainActivity, EmailDialogViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // Subscribed in the constructor, before the table is built, so validation events can
            // arrive at any time after this.
            ViewModel.OnValidationErrors += HandleOnValidationErrors;
            ViewModel.EmailTemplatesChanged += OnEmailTemplatesChanged;
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Email;

            // Cancel goes through the view model, the same path as a hardware back press in
            // OnDialogBackPressed.
            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = cancelButton;

            var buttonList = new List<ToolBarButton>();
            // The handler awaits DoneAsync, so the send and its validation run in the view model,
            // which may then raise OnValidationErrors.
            var doneButton = new ToolBarButton(Context, SystemButtonType.ModernPrimary, AppStrings.Send, async () =>
            {
                await ViewModel.DoneAsync();
            });
            // Send is enabled only while CanSendCustomEmail is true.
            doneButton.LegacyBindings.Add("Enabled", this.ViewModel, "CanSendCustomEmail", mode: LegacyBindingMode.FromSource);
            buttonList.Add(doneButton);
            
            // The attachment button only appears when linked file sources or files exist.
            if (ViewModel.EmailParams.LinkedFilesSources.Any() || ViewModel.EmailParams.Files.Any())
            {
                var fileAttachmentButton = new ToolBarButton(Context, SystemButtonType.Attachment, () => ViewModel.EditAttachments());
                buttonList.Add(fileAttachmentButton);
            }
           
            // Send is always first in RightViews, and the attachment button follows it only when
            // one was added.
            toolBar.RightViews = buttonList.ToArray();
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // The whole dialog is one section. Its row order comes from the order of the Add calls
            // in CreateEmailSection.
            tableView.Sections.Add(CreateEmailSection());
        }

        /// <summary>
        /// CreateErrorView and CreateEmailFields assign fields instead of returning controls, so
        /// each must run before its fields are passed to section.Add. Otherwise a null would be
        /// added.
        /// </summary>
        private TableViewSection CreateEmailSection()
        {
            var section = new TableViewSection(Context);

            // error view
            CreateErrorView();
            section.Add(_errorView);
            
            //Information view
            section.Add(CreateInfoView());

            // email template
            _emailTemplate = CreateEmailTemplateControl();
            section.Add(_emailTemplate);

            // email fields
            CreateEmailFields();
            section.Add(_sender);
            section.Add(_to);
            section.Add(_cc);
            section.Add(_bcc);
            section.Add(_subject);
            section.Add(_message.GetView());

            ListLabelledCheckBox markAsSent = CreateMarkAsSentControl();
            section.Add(markAsSent);

            section.Add(CreateShowPaymentButtonOnEmail());

            ListLabelledCheckBox sendCopy = CreateSendCopyControl();
            section.Add(sendCopy);

            return section;
        }

        private InfoView CreateInfoView()
        {
            // Visibility follows HasInfo through the boolean-to-view-state converter, and the link
            // text is only read from the view model.
            var infoView = new InfoView(Context)
            {
                LegacyBindings =
                {
                    {"InfoText", ViewModel, "InfoText"},
                    {"InfoLinkText", ViewModel, "InfoLinkText", LegacyBindingMode.FromSource},
                    { "Visibility", ViewModel, "HasInfo", default, new ViewStatesFromBooleanConverter() }
                },
                Clickable = true
            };
            // Tapping the info panel starts device authentication enrollment in the view model.
            infoView.Click += (s, e) => ViewModel.EnrolDeviceAuthenticationAsync();
            return infoView;
        }
        
        private void CreateEmailFields()
        {
            // NOTE: do not change the order of the items below
            CreateSenderControl();
            CreateToControl();
            CreateCcControl();
            CreateBccControl();
            CreateSubjectControl();
            CreateMessageControl();
        }

        private ListPickList CreateEmailTemplateControl()
        {
            // ItemsSourceFunc is a function rather than a fixed list, so each refresh reads
            // ActiveEmailTemplates again, and each item shows its Description.
            var emailTemplate = new ListPickList(Context, AppStrings.EmailTemplate)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveEmailTemplates,
                
                DisplayPath = nameof(EmailTemplateEntity.Description),
            };
            // The selection binds to the EmailParams object read at this moment, not to a path
            // through ViewModel as most of the other fields do.
            emailTemplate.LegacyBindings.Add("SelectedItem", ViewModel.EmailParams, nameof(EmailDialogViewModel.EmailParams.EmailTemplate));
            emailTemplate.LegacyBindings.Add("IsVisible", ViewModel, nameof(ViewModel.AllowSelectEmailTemplate));

            // add new template
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                // The add button and the automation reference are set only for staff whose role
                // can access settings. Other users see a plain picker.
                emailTemplate.IsAddButtonVisible = true;
                emailTemplate.AddButtonClick = async (s, e) => { await ViewModel.AddNewEmailTemplate(); };
                emailTemplate.SetAutomationReference("EmailTemplate");
            }
            
            return emailTemplate;
        }

        private ListLabelledCheckBox CreateShowPaymentButtonOnEmail()
        {
            // Display StripeCC checkbox
            var checkbox = new ListLabelledCheckBox(Context, AppStrings.ShowStripeCCPaymentButtonOnEmail)
            {
                IsLabelTextMultiline = true,
                LegacyBindings =
                {
                    { "IsChecked", this.ViewModel.EmailParams, nameof(this.ViewModel.EmailParams.ShowPaymentCCButtonOnEmail) },
                    { "IsVisible", this.ViewModel.EmailParams, nameof(this.ViewModel.EmailParams.EmailType), LegacyBindingMode.FromSource, new EmailPaymentButtonConverter() }
                }
            };
            // Visibility depends on EmailParams.EmailType through EmailPaymentButtonConverter, so
            // the checkbox appears only for the email types that converter accepts.
            checkbox.SetAutomationReference("ShowPaymentButtonOnInvoice");
            return checkbox;
        }
        
        private ListLabelledCheckBox CreateSendCopyControl()
        {
            var sendMeACopy = new ListLabelledCheckBox(Context, AppStrings.EmailSenderACopy);
            sendMeACopy.SetAutomationReference("SendMeACopy");
            // The path string runs through ViewModel to EmailParams.EmailSenderACopy, rather than
            // binding to the EmailParams object directly.
            sendMeACopy.LegacyBindings.Add("IsChecked", ViewModel, "EmailParams.EmailSenderACopy");
            return sendMeACopy;
        }
        
        private ListLabelledCheckBox CreateMarkAsSentControl()
        {
            var markAsSent = new ListLabelledCheckBox(Context, AppStrings.MarkAsSent);
            markAsSent.SetAutomationReference("MarkAsSent");
            markAsSent.LegacyBindings.Add("IsChecked", ViewModel, "EmailParams.MarkAsSent");
            // Hidden unless EmailParams.IsMarkAsSentVisible is true, so the row can drop out of
            // the section without being removed.
            markAsSent.LegacyBindings.Add("IsVisible", ViewModel, "EmailParams.IsMarkAsSentVisible");
            return markAsSent;
        }

        private void CreateMessageControl()
        {
            // A large, vertical rich text editor with the text assistant set to the email task
            // context. UseErrorView is off here and on every other field, so feedback comes from
            // the top panel and the field borders.
            _message = new ListLabelledRichTextEditor(Context, AppStrings.Message)
            {
                TextAssistantEntityType  = ViewModel.TextAssistantEntityType,
                TextAssistantTaskContext = Common.Application.TextAssistant.Enums.TaskContext.Email,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                IsEmail = true,
                UseErrorView = false,
                Orientation = Orientation.Vertical
            };
            _message.LegacyBindings.Add(nameof(_message.Text), ViewModel, "EmailParams.Message");
        }

        private void CreateSubjectControl()
        {
            // The Required hint only marks the field for the user. Whether it is really required
            // is decided by the view model's validation.
            _subject = new ListLabelledEditText(Context, AppStrings.Subject)
            {
                UseErrorView = false,
                Hint = AppStrings.Required,
                Orientation = Orientation.Vertical
            };
            _subject.LegacyBindings.Add(nameof(_subject.Text), ViewModel, "EmailParams.Subject");
            _subject.SetAutomationReference("Subject");
        }

        private void CreateBccControl()
        {
            // The email address input type asks for an email-style keyboard, but it does not check
            // the text that is entered.
            _bcc = new ListLabelledEditText(Context, AppStrings.Bcc)
            {
                UseErrorView = false,
                InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress
            };
            _bcc.LegacyBindings.Add(nameof(_bcc.Text), ViewModel, "EmailParams.BCC");
            _bcc.SetAutomationReference("BCC");
        }

        private void CreateCcControl()
        {
            _cc = new ListLabelledEditText(Context, AppStrings.Cc)
            {
                UseErrorView = false,
                InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress
            };
            _cc.LegacyBindings.Add(nameof(_cc.Text), ViewModel, "EmailParams.CC");
            _cc.SetAutomationReference("CC");
        }

        private void CreateToControl()
        {
            // This control has an Options list bound from EmailParams.ToOptions, in addition to
            // the free text bound to EmailParams.To.
            _to = new ListLabelledEditTextWithOption(Context, AppStrings.To)
            {
                UseErrorView = false,
                Hint = AppStrings.Required,
                InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress
            };
            _to.LegacyBindings.Add(nameof(_to.Text), ViewModel, "EmailParams.To");
            _to.LegacyBindings.Add(nameof(_to.Options), ViewModel, "EmailParams.ToOptions");
            _to.SetAutomationReference("To");
        }

        private void CreateSenderControl()
        {
            _sender = new ListLabelledEditText(Context, AppStrings.From)
            {
                UseErrorView = false,
                IsEnabled = false
            };
            // Read-only: the sender comes from EmailParams.From and cannot be edited.
            _sender.LegacyBindings.Add(nameof(_sender.Text), ViewModel.EmailParams, nameof(ViewModel.EmailParams.From), mode: LegacyBindingMode.FromSource);
            _sender.SetAutomationReference("Sender");
        }

        private void CreateErrorView()
        {
            // Hidden until a validation pass reports at least one error.
            _errorView = new ErrorView(MainActivity, true) { Visibility = ViewStates.Gone };
        }

        /// <summary>
        /// Order matters here. The panel is shown or hidden, old highlights are cleared, and the
        /// header resets the text before each message is appended on its own line. The final
        /// trailing newline is then trimmed.
        /// </summary>
        private void HandleOnValidationErrors(object sender, ICollection<ValidationResult> validationResults)
        {
            ToggleErrorViewVisibility(validationResults);
            ClearHighlightedFields();
            SetErrorViewHeader(validationResults);

            validationResults.ForEach(vr =>
            {
                 // Each message is added with its own newline, and its member names are
                 // highlighted in the same pass. For two results "A" and "B", Errors becomes the
                 // multiple-error heading, then "A\n", then "B\n".
                 _errorView.Errors += vr.ErrorMessage + "\n";
                 ValidationErrorHandler(vr);
            });
            // TrimEnd removes every trailing newline, so the example ends as the heading followed
            // by "A\nB". With an empty collection the panel is hidden and only the single-error
            // heading is left in Errors.
            _errorView.Errors = _errorView.Errors.TrimEnd('\n');
        }

        private void SetErrorViewHeader(ICollection<ValidationResult> validationResults)
        {
            _errorView.Errors = string.Empty;
            // With 1 result the single-error heading is used. With 2 or more, the multiple-error
            // heading is used.
            _errorView.Errors = validationResults.Count > 1 ? AppStrings.EmailMultipleErrorHeading : AppStrings.EmailSingleErrorHeading;
        }

        private void ToggleErrorViewVisibility(ICollection<ValidationResult> validationResults)
        {
            // Visible for one or more results and Gone for none. This runs before the text is
            // rebuilt.
            _errorView.Visibility = validationResults.Any() ? ViewStates.Visible : ViewStates.Gone;
        }

        private void ValidationErrorHandler(ValidationResult result)
        {
            // A result that names several members highlights each of them. A result with no member
            // names adds its message but highlights nothing.
            result.MemberNames.ForEach(x =>
            {
                HighlightField(StringToValidationFields(x));
            });
        }

        private void HighlightField(EmailValidationFields field)
        {
            // Borders are only switched on here. They are switched off again in bulk by
            // ClearHighlightedFields at the start of the next pass.
            ToggleErrorBorder(GetHighlightField(field), true);
        }

        private ListLabelledEditText GetHighlightField(EmailValidationFields field)
        {
            switch (field)
            {
                case EmailValidationFields.Sender:
                    return _sender;
                case EmailValidationFields.To:
                    return _to;
                case EmailValidationFields.Cc:
                    return _cc;
                case EmailValidationFields.Bcc:
                    return _bcc;
                case EmailValidationFields.Subject:
                    return _subject;
                // Unknown fields get a throwaway control, so the highlight affects nothing on
                // screen.
                default:
                    return new ListLabelledEditText(Context);
            }
        }

        private void ClearHighlightedFields()
        {
            // These are the same five controls that GetHighlightField can return, so every border
            // set in one pass is cleared at the start of the next pass.
            ToggleErrorBorder(_sender, false);
            ToggleErrorBorder(_to, false);
            ToggleErrorBorder(_cc, false);
            ToggleErrorBorder(_bcc, false);
            ToggleErrorBorder(_subject, false);
        }

        private void ToggleErrorBorder(ListLabelledEditText fieldView, bool showErrorBorder)
        {
            fieldView.ShowErrorBorder = showErrorBorder;
        }

        private EmailValidationFields StringToValidationFields(string memberName)
        {
            // Member names must match EmailValidationFields names exactly. Enum.Parse throws on
            // any other name.
            return (EmailValidationFields) Enum.Parse(typeof(EmailValidationFields), memberName);
        }

        protected override void OnDialogBackPressed()
        {
            ViewModel.Cancel();
        }

        protected override void OnAttachedToWindow()
        {
            // Attachment info is loaded each time the dialog is attached to a window.
            ViewModel.LoadEmailParamFilesAttachmentsInfo();
            // The view model loads attachment info before base attachment runs, so it is ready
            // when the window attach finishes.
            base.OnAttachedToWindow();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the template subscription is removed here.
            ViewModel.EmailTemplatesChanged -= OnEmailTemplatesChanged;
            base.Dispose(disposing);
        }

        private void OnEmailTemplatesChanged()
        {
            // Reloads the picker items from ItemsSourceFunc.
            _emailTemplate.Refresh();
        }
    }
}
