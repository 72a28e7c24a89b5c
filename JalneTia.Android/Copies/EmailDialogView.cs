/*
 * Builds the email-compose dialog: a toolbar with cancel, send and, when the email has
 * attachments, an attachment-editing button, over a single table section of rows. The section
 * holds an error banner, an info line, a template picker, the From, To, Cc, Bcc, Subject and
 * Message fields, and option checkboxes. Each row is bound to a property of the view model or its
 * EmailParams, so the view keeps no email data of its own. Validation failures arrive through the
 * view model's OnValidationErrors event, which rewrites the banner text and outlines the fields
 * each result names. The banner and field controls are created inside CreateEmailSection, so the
 * validation handler depends on the table having been built first.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class EmailDialogView : ToolBarTableView<EmailDialogViewModel>
	{
        /// <summary>
        /// These text fields are kept as fields so the validation handler can switch their error
        /// borders on and off; CreateEmailFields assigns them all.
        /// </summary>
        private ListLabelledEditText _sender;
        private ListLabelledEditTextWithOption _to;
        private ListLabelledEditText _cc;
        private ListLabelledEditText _bcc;
        private ListLabelledEditText _subject;
        /// <summary>
        /// The message editor comes from a factory behind an interface and is added to the section
        /// through GetView; it is not among the fields that get error borders.
        /// </summary>
        private IMultilineTextEditor _message;
        /// <summary>
        /// A shared banner at the top of the section; it starts Gone and is shown by
        /// ToggleErrorViewVisibility once results arrive.
        /// </summary>
        private ErrorView _errorView;

        public EmailDialogView(MainActivity mainActivity, EmailDialogViewModel viewModel) : base(mainActivity, viewModel)  
        {
			// The handler writes to _errorView and the field controls, which exist only after
			// InitializeTableView has run CreateEmailSection.
			ViewModel.OnValidationErrors += HandleOnValidationErrors;
        }

        protected override void InitializeToolBar (ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Email;

            ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, delegate
                {
                    ViewModel.Cancel();
                });
            toolBar.LeftView = cancelButton;

            // Send always comes first in the right-hand buttons, and the attachment button, if
            // any, follows it.
            var rightViews = new List<ToolBarButton>();

            ToolBarButton sendButton = new ToolBarButton(Context, SystemButtonType.Primary, AppStrings.Send, delegate
                {
                    ViewModel.Done();
                });

            rightViews.Add(sendButton);
            // The attachment button is added only when the email has linked file sources or files;
            // with neither, send is the only right-hand button.
            if (ViewModel.EmailParams.LinkedFilesSources.Any() || ViewModel.EmailParams.Files.Any())
            {
                ToolBarButton editAttachmentsButton = new ToolBarButton(Context, SystemButtonType.Attachment, delegate
                {
                    ViewModel.EditAttachments();
                });

                rightViews.Add(editAttachmentsButton);
            }

            toolBar.RightViews = rightViews.ToArray();
        }

        protected override void InitializeTableView(Android.Views.TableView tableView)
        {
            tableView.Sections.Add(CreateEmailSection());
        }

        private TableViewSection CreateEmailSection()
        {
            TableViewSection emailSection = new TableViewSection(this.Context);

            // CreateErrorView must run before the Add, since _errorView is null until then; in the
            // same way, CreateEmailFields must run before the field controls are added below.
            CreateErrorView();
            emailSection.Add(_errorView);
            emailSection.Add(CreateInfoView());

            // Rows appear in the order they are added: banner, info, template, From, To, Cc, Bcc,
            // Subject, Message, mark as sent, payment button, then send a copy.
            var emailTemplate = CreateEmailTemplateControl();
            emailSection.Add(emailTemplate);

            CreateEmailFields();
            emailSection.Add(_sender);
            emailSection.Add(_to);
            emailSection.Add(_cc);
            emailSection.Add(_bcc);
            emailSection.Add(_subject);
            emailSection.Add(_message.GetView());

            var markAsSent = CreateMarkAsSentControl();
            emailSection.Add(markAsSent);

            emailSection.Add(CreateShowPaymentButtonOnEmail());
            
            var sendCopy = CreateSendCopyControl();
            emailSection.Add(sendCopy);

            return emailSection;
        }

        private InfoView CreateInfoView()
        {
            InfoView infoView = new InfoView(Context);

            infoView.Bindings.Add("InfoText", ViewModel, "InfoText");
            // Visibility follows the view model's HasInfo flag through a converter that turns the
            // boolean into a ViewStates value.
            infoView.Bindings.Add("Visibility", ViewModel, "HasInfo", default(Android.Databinding.BindingMode), new ViewStatesFromBooleanConverter());

            return infoView;
        }

        void CreateEmailFields()
        {
            CreateSenderControl();
            CreateToControl();
            CreateCcControl();
            CreateBccControl();
            CreateSubjectControl();
            CreateMessageControl();
        }

        private ListPickList CreateEmailTemplateControl()
        {
            var emailTemplate = new ListPickList(Context, AppStrings.EmailTemplate);
            // The source is a function rather than a fixed list, so Refresh reads the active
            // templates again and picks up one that was just added.
            emailTemplate.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveEmailTemplates;
            emailTemplate.DisplayPath = "Description";
            // This binding targets the EmailParams instance read at this moment, whereas the
            // path-based bindings elsewhere reach EmailParams through the view model.
            emailTemplate.Bindings.Add("SelectedItem", ViewModel.EmailParams, "EmailTemplate");
            emailTemplate.Bindings.Add("IsVisible", ViewModel, "AllowSelectEmailTemplate");

            // The add button appears only for staff whose role can access settings, and the picker
            // refreshes only when AddNewEmailTemplate returns true.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                emailTemplate.IsAddButtonVisible = true;
                emailTemplate.AddButtonClick = async (sender, args) =>
                {
                    if (await ViewModel.AddNewEmailTemplate())
                    {
                        emailTemplate.Refresh();
                    }
                };
            }

            return emailTemplate;
        }

        private ListLabelledCheckBox CreateShowPaymentButtonOnEmail()
        {
            var showPaymentCCButtonOnEmail = new ListLabelledCheckBox(Context, AppStrings.ShowStripeCCPaymentButtonOnEmail);
            showPaymentCCButtonOnEmail.IsLabelTextMultiline = true;
            showPaymentCCButtonOnEmail.Bindings.Add("IsChecked", ViewModel.EmailParams, "ShowPaymentCCButtonOnEmail");
            // Visibility is derived one way from EmailType by EmailPaymentButtonConverter, so the
            // checkbox appears only for email types that the converter maps to visible.
            showPaymentCCButtonOnEmail.Bindings.Add("IsVisible", ViewModel.EmailParams, "EmailType", Android.Databinding.BindingMode.OneWay,
                new EmailPaymentButtonConverter());
            return showPaymentCCButtonOnEmail;
        }

        private ListLabelledCheckBox CreateSendCopyControl()
        {
            var senderACopy = new ListLabelledCheckBox(Context, AppStrings.EmailSenderACopy);
            senderACopy.Bindings.Add("IsChecked", ViewModel, "EmailParams.EmailSenderACopy");
            return senderACopy;
        }

        private ListLabelledCheckBox CreateMarkAsSentControl()
        {
            var markAsSentControl = new ListLabelledCheckBox(Context, AppStrings.MarkAsSent);
            markAsSentControl.Bindings.Add("IsChecked", ViewModel, "EmailParams.MarkAsSent");
            markAsSentControl.Bindings.Add("IsVisible", ViewModel, "EmailParams.IsMarkAsSentVisible");
            return markAsSentControl;
        }

        void CreateMessageControl()
        {
            _message = JalneTia.Framework.Controls.MultilineTextEditControlFactory.GetControl(this.Context, AppStrings.Message);
            // Each field turns off its own error view, because errors are collected in the shared
            // banner at the top of the section.
            _message.UseErrorView = false;
            _message.Orientation = Orientation.Vertical;
            _message.Bindings.Add("Text", ViewModel, "EmailParams.Message");
        }

        void CreateSubjectControl()
        {
            _subject = new ListLabelledEditText(this.Context, AppStrings.Subject);
            _subject.UseErrorView = false;
            _subject.Hint = AppStrings.Required;
            _subject.Orientation = Orientation.Vertical;
            _subject.Bindings.Add("Text", ViewModel, "EmailParams.Subject");
        }

        void CreateBccControl()
        {
            _bcc = new ListLabelledEditText(this.Context, AppStrings.Bcc);
            _bcc.UseErrorView = false;
            _bcc.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            _bcc.Bindings.Add("Text", ViewModel, "EmailParams.BCC");
        }

        void CreateCcControl()
        {
            _cc = new ListLabelledEditText(this.Context, AppStrings.Cc);
            _cc.UseErrorView = false;
            _cc.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            _cc.Bindings.Add("Text", ViewModel, "EmailParams.CC");
        }

        void CreateToControl()
        {
            _to = new ListLabelledEditTextWithOption(this.Context, AppStrings.To);
            _to.UseErrorView = false;
            _to.Hint = AppStrings.Required;
            _to.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            _to.Bindings.Add("Text", ViewModel, "EmailParams.To");
            // Besides the address text, the To field binds its Options to EmailParams.ToOptions.
            _to.Bindings.Add("Options", ViewModel, "EmailParams.ToOptions");
        }

        void CreateSenderControl()
        {
            _sender = new ListLabelledEditText(this.Context, AppStrings.From);
            _sender.UseErrorView = false;
            // From is display-only: it is bound to EmailParams.From but disabled for editing.
            _sender.IsEnabled = false;
            _sender.Bindings.Add("Text", ViewModel, "EmailParams.From");
        }

        void CreateErrorView()
        {
            _errorView = new ErrorView(this.MainActivity, true);
            _errorView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The steps run in order: show or hide the banner, clear every border, set the heading,
        /// then append each message and outline each field it names. Clearing first means only
        /// fields named in this batch stay outlined. For example, results "A" naming To and "B"
        /// naming Subject leave the banner showing the multiple-error heading followed by "A\nB",
        /// with To and Subject outlined.
        /// </summary>
        private void HandleOnValidationErrors(object sender, ICollection<ValidationResult> validationResults)
        {
            ToggleErrorViewVisibility(validationResults);
            ClearHighlightedFields();
            SetErrorViewHeader(validationResults);

            validationResults.ForEach(vr =>
                {
                    _errorView.Errors += vr.ErrorMessage + "\n";
                    ValidationErrorHandler(vr);
                });

            // Removes the newline left after the last message.
            _errorView.Errors = _errorView.Errors.TrimEnd('\n');
        }

        private void SetErrorViewHeader(ICollection<ValidationResult> validationResults)
        {
            // Clearing the banner and then setting the heading drops the previous batch's
            // messages; a count above one picks the multiple-error heading, while one or zero
            // picks the single heading.
            _errorView.Errors = string.Empty;
            _errorView.Errors = validationResults.Count > 1 ? AppStrings.EmailMultipleErrorHeading : AppStrings.EmailSingleErrorHeading;
        }

        private void ToggleErrorViewVisibility(ICollection<ValidationResult> validationResults)
        {
            _errorView.Visibility = validationResults.Any() ? ViewStates.Visible : ViewStates.Gone;
        }

        private void ValidationErrorHandler(ValidationResult result)
        {
            // Every member name in a result is outlined, and each name must match an
            // EmailValidationFields name exactly, or Enum.Parse throws an ArgumentException.
            result.MemberNames.ForEach(x => HighlightField(StringToValidationFields(x)));
        }

        private void HighlightField(EmailValidationFields field)
        {
            ToggleErrorBorder(GetHighlightField(field), true);
        }

        /// <summary>
        /// _to can be returned here, so ListLabelledEditTextWithOption derives from
        /// ListLabelledEditText. For an enum value with no case, a new control that is not in the
        /// section is returned, so the border change shows nowhere.
        /// </summary>
        private ListLabelledEditText GetHighlightField(EmailValidationFields field)
        {
            switch (field)
            {
                case EmailValidationFields.From:
                    return _sender;
                case EmailValidationFields.To:
                    return _to;
                case EmailValidationFields.CC:
                    return _cc;
                case EmailValidationFields.BCC:
                    return _bcc;
                case EmailValidationFields.Subject:
                    return _subject;
                default:
                    return new ListLabelledEditText(this.Context);
            }
        }

        /// <summary>
        /// Only these five text fields get borders; the message editor is left out.
        /// </summary>
        private void ClearHighlightedFields()
        { 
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

        protected override void OnShow()
        {
            // Screen data is sent before the base class shows the view.
            ViewModel.SendScreenData();
            base.OnShow();
        }

        private EmailValidationFields StringToValidationFields(string memberName)
        {
            return (EmailValidationFields)Enum.Parse(typeof(EmailValidationFields), memberName);
        }

        /// <summary>
        /// Pressing back cancels through the view model, just as the toolbar's cancel button does.
        /// </summary>
        protected override void OnDialogBackPressed()
        {
            ViewModel.Cancel();
        }

        protected override void OnAttachedToWindow()
        {
            // Attachment info is requested from the view model before the base attach handling
            // runs.
            ViewModel.LoadAttachmentsInfo();
            base.OnAttachedToWindow();
        }
    }
}
