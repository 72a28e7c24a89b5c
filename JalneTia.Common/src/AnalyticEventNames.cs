/*
 * Holds string constants for analytics: event names, categories, actions, labels and trace names,
 * grouped by feature. Within a group, a category constant goes with action and label constants, so
 * one event is described by several of these values together. Several values repeat across groups,
 * such as "Yes", "Escape" and "OpenHelp", so a label or action alone does not identify its
 * feature; the category tells them apart. Constant names do not always match their values, so
 * values must be matched as written rather than inferred from the names.
 */
namespace JalneTia;

public static class AnalyticEventNames
{
    /// <summary>
    /// Top-level event names; SignUp sends "trial_start", not a value matching its constant name.
    /// </summary>
    public const string Login = "login";
    public const string SignUp = "trial_start";
    public const string OnboardingComplete = "onboarding_complete";

    /// <summary>
    /// Confirmation-modal events share this category; each action names which document's prompt was
    /// shown.
    /// </summary>
    public const string BetterModalsEventCategory = "Better_Modals";
    public const string ApproveModalInvoiceAction = "Show approval confirm for invoice"; 
    public const string ApproveModalEstimateAction = "Show approval confirm for quote";
    public const string ApproveModalPurchaseOrderAction = "Show approval confirm for P/O";
    public const string ApproveModalSupplierInvoiceAction = "Show approval confirm for bill";
    public const string ApproveModalSupplierInvoiceCopyToJobCostsAction = "Show copy to job costs confirm for bill";
    public const string EmailModalInvoiceAction = "Show email prompt for invoice";

    /// <summary>
    /// Labels recording whether the user chose to hide a modal or keep showing it, or could not
    /// choose.
    /// </summary>
    public const string SuppressionResultHideLabel = "Hide Modal";
    public const string SuppressionResultKeepShowingLabel = "Keep Showing";
    public const string SuppressionNotAvailableLabel = "Suppression not available";

    public const string NoNavigationAction = "DidNotNavigateToSetting";
    public const string DidNavigateAction =  "NavigatedToSetting";
    public const string HelpAndSupportAction = "HelpAndSupport";
    
    public const string UserOpenNotification = "OpenNotification";

    /// <summary>
    /// App review prompt: one category, two actions, and three labels each for yes, no or an
    /// escape.
    /// </summary>
    public const string MobileAppReviewGACategory = "MobileAppReview";

    public const string MobileAppReviewGAActionEnjoyingMellatra = "EnjoyingMellatra";
    public const string MobileAppReviewGALabelEnjoyingMellatraYes = "Yes";
    public const string MobileAppReviewGALabelEnjoyingMellatraNotReally = "NotReally";
    public const string MobileAppReviewGALabelEnjoyingMellatraEscape = "Escape";

    public const string MobileAppReviewGAActionProvideFeedback = "ProvideFeedback";
    public const string MobileAppReviewGALabelProvideFeedbackYes = "Yes";
    public const string MobileAppReviewGALabelProvideFeedbackNo = "No";
    public const string MobileAppReviewGALabelProvideFeedbackEscape = "Escape";

    /// <summary>
    /// Trial conversion prompt; its two labels keep spaces and punctuation, unlike most values
    /// here.
    /// </summary>
    public const string ConvertToTrialCategory = "ConvertToTrial";
    public const string ConvertToTrialAction = "YouAreAboutToStartATrial";
    public const string ConvertToTrialYes = "Let's Go!";
    public const string ConvertToTrialNotNow = "Not Now";

    /// <summary>
    /// The empty-state category and the settings category below both use "OpenHelp" as an action
    /// value.
    /// </summary>
    public const string EmptyStateCategory = "EmptyState";
    public const string EmptyStateViewedAction = "Viewed";
    public const string EmptyStateOpenHelpAction = "OpenHelp";
    
    public const string EmptyStateSettingsCategory = "EmptyStateSettings";
    public const string EmptyStateSettingsOpenHelpAction = "OpenHelp";
    public const string EmptyStateSettingsViewSettingPageAction = "ViewSettingPage";
    public const string EmptyStateSettingsGoToWebSettingAction = "GoToWebSetting";

    /// <summary>
    /// These four are trace names rather than events: app start, app resume, one upload and a total
    /// across uploads.
    /// </summary>
    public const string AppStartTraceName = "JalneTiaStart";
    public const string AppResumeTraceName = "JalneTiaResume";
    public const string UploadAttachmentTraceName = "UploadAttachment";
    public const string TotalUploadAttachmentTraceName = "TotalUploadAttachments";

    public const string ClickAction = "Click";

    /// <summary>
    /// Quick notes labels record where a new note began and which note type was chosen.
    /// </summary>
    public const string QuickNotesCategory = "QuickNotes";
    public const string QuickNotesAppointmentNewNoteLabel = "AppointmentNewNote";
    public const string QuickNotesJobDetailsNewNoteLabel = "JobDetailsNewNote";
    public const string QuickNotesNewTextNoteLabel = "NoteTypeText";
    public const string QuickNotesNewPickPhotosNoteLabel = "NoteTypeImageGallery";
    public const string QuickNotesNewPhotoCameraNoteLabel = "NoteTypeImageCamera";
    public const string QuickNotesNewFileNoteLabel = "NoteTypeFile";

    public const string TaskListCategory = "TaskList";
    public const string TaskListCompleteLabel = "CompleteTask";
    public const string TaskListUnCompleteLabel = "UnCompleteTask";

    /// <summary>
    /// Text assistant events are logged under the category value "SmartTools", which differs from
    /// the constant's name.
    /// </summary>
    public const string TextAssistantCategory = "SmartTools";
    public const string TextAssistantImproveWritingEvent = "ImproveWriting";
    public const string TextAssistantSpellingGrammarEvent = "FixSpellingGrammar";
    public const string TextAssistantImproveFormatEvent = "ImproveFormat";
    public const string TextAssistantSummariseEvent = "Summarise";
    public const string TextAssistantElaborateEvent = "Elaborate";
    public const string TextAssistantChangeToneToProfessionalEvent = "ChangeToneToProfessional";
    public const string TextAssistantGenerateDescriptionEvent = "GenerateDescription";
    
    public const string ReferralCategory = "Referral";
    public const string ReferralLinkCopiedEvent = "LinkCopied";
}
