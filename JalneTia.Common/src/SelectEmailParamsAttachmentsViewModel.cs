/*
 * Lets the user tick email attachments across several sections, one for the email's own files and
 * one per linked file source, while keeping a running size total and the validation errors up to
 * date. SelectAttachments must be called first. It stores the EmailParams and the callback, builds
 * the sections, computes the size and its message, validates and pushes the view. Done passes the
 * ticked items to the EmailParams before the view is popped and the callback runs; Cancel only
 * pops the view and calls back with false.
 */
using System;
using System.Collections.Generic;
using Mellatra.Core.Infrastructure;
using System.Linq;

namespace JalneTia
{
    [CustomValidator(typeof(SelectEmailParamsAttachmentsValidator), nameof(SelectEmailParamsAttachmentsValidator.Validate))]
    public class SelectEmailParamsAttachmentsViewModel : ViewModel
    {
        EmailParams _emailParams;
        Action<bool> _callback;
        FastObservableCollection<AttachmentSelections> _attachmentSelections = new FastObservableCollection<AttachmentSelections>();
        string _infoText;

        public EventHandler<ICollection<ValidationResult>> OnValidationErrors;
        public EventHandler<string> OnAttachmentsSizeChanged;

        public double TotalAttachmentsSizeInMB { get; set; }
        public string ErrorMessage{ get; set; }
        public string TotalAttachmentsSizeMessage { get; set; }

        public bool HasInfo
        {
            get { return !string.IsNullOrEmpty(_infoText); }
        }

        public string InfoText
        {
            get { return _infoText; }
            // HasInfo is derived from InfoText, so its change is raised only when SetProperty
            // reports that the text actually changed.
            set { if (SetProperty(ref _infoText, value)) RaisePropertyChanged("HasInfo"); }
        }

        public FastObservableCollection<AttachmentSelections> AttachmentSelections
        {
            get { return _attachmentSelections; }
        }

        public SelectEmailParamsAttachmentsViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void SelectAttachments(EmailParams emailParams, Action<bool> callback)
        {
            _emailParams = emailParams;
            _callback = callback;

            var attachmentSections = new List<AttachmentSelections>();

            var jobFilesSelection = new AttachmentSelections(emailParams.Files, emailParams.Attachments);
            attachmentSections.Add(jobFilesSelection);

            foreach (var linkedFileSource in emailParams.LinkedFilesSources)
            {
                var selection = new AttachmentSelections(linkedFileSource, emailParams.Attachments);
                attachmentSections.Add(selection);
            }

            _attachmentSelections.Fill(attachmentSections);

            // The size has to be recalculated before the captions, because both the message and
            // the size validation read TotalAttachmentsSizeInMB.
            RefreshAttachmentsTotalSize();
            RefreshAttachmentSectionsCaptions();

            PushViewOnToWorkspace();
        }

        private List<AttachmentParams> GetSelectedAttachments()
        {
            return AttachmentSelections.SelectMany(e => e.ItemSelections).Where(e => e.IsSelected).Select(e => e.Item).ToList();
        }

        public void Done()
        {
            Close(true);
        }

        public void Cancel()
        {
            Close(false);
        }

        void Close(bool result)
        {
            if (result)
            {
                var selectedAttachments = GetSelectedAttachments();

                // The ticked items from all sections are passed to Attachments.Fill; a cancel
                // skips this, so the email keeps its earlier attachments.
                _emailParams.Attachments.Fill(selectedAttachments);
            }

            PopViewFromWorkspace();

            if (_callback != null)
                _callback(result);
        }

        public void RefreshAttachmentsTotalSize()
        {
            TotalAttachmentsSizeInMB = CalculateAttachmentsSize();
        }

        public void RefreshAttachmentSectionsCaptions()
        {
            TotalAttachmentsSizeMessage = string.Format(AppStrings.TotalMBUsedInAttachments, TotalAttachmentsSizeInMB, AppSettings.MaximumEmailAttachmentsTotalSizeInMegaBytes);

            OnAttachmentsSizeChanged?.Invoke(this, TotalAttachmentsSizeMessage);

            // Validation runs before the errors are handed on, so listeners see ValidationErrors
            // for the current total.
            Validator.Validate(this);

            OnValidationErrors?.Invoke(this, ValidationErrors);
        }

        double CalculateAttachmentsSize()
        {
            // Sums only ticked items; a file with no known size counts as zero megabytes.
            return AttachmentSelections.SelectMany(attachmentSelection => attachmentSelection.ItemSelections.Where(i => i.IsSelected)).Sum(si => ConvertBytesToMegabytes(si.Item.FileSize ?? 0));
        }

        private double ConvertBytesToMegabytes(long bytes)
        {
            if (bytes != 0)
            {
                // Divides by 1024 twice, so 5,242,880 bytes gives 5 MB and 1,572,864 bytes gives
                // 1.5 MB.
                float megabytes = bytes / 1024f / 1024f;
                return megabytes;
            }

            return 0;
        }
    }
}
