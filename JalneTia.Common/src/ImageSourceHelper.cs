/*
 * Holds one shared ImageSource per bundled picture as a static field, all created through
 * GetImageSource when the class is first used. Views reuse these instances rather than loading the
 * file themselves. GetImageSourcePath reduces any given name to its bare file name before
 * ImageSource.FromFile loads it, so every field and every direct caller looks pictures up by file
 * name alone.
 */
namespace JalneTia;

/// <summary>
/// The app's bundled icons and pictures, each loaded by its file name (on Android the drawable of
/// that name).
/// </summary>
public static class ImageSourceHelper
{
    /// <summary>
    /// Static initialisers run in the order written, once per app run, and each field holds the
    /// same ImageSource instance from then on. This checkbox has an empty counterpart in
    /// EmptyCheckbox.
    /// </summary>
    public static readonly ImageSource ActiveCheckbox = GetImageSource("active_checkbox.png");
    /// <summary>
    /// The ActiveCircle icons (Add, Mail, Message, Navigate, Phone) each have a DisabledCircle icon
    /// with the same suffix further down.
    /// </summary>
    public static readonly ImageSource ActiveCircleAdd = GetImageSource("active_circle_add.png");
    public static readonly ImageSource ActiveCircleMail = GetImageSource("active_circle_mail.png");
    public static readonly ImageSource ActiveCircleMessage = GetImageSource("active_circle_message.png");
    public static readonly ImageSource ActiveCircleNavigate = GetImageSource("active_circle_navigate.png");
    public static readonly ImageSource ActiveCirclePhone = GetImageSource("active_circle_phone.png");
    public static readonly ImageSource AddressIcon = GetImageSource("address_icon.png");
    public static readonly ImageSource BlueprintEdit = GetImageSource("blueprint_edit.png");
    public static readonly ImageSource BlueprintExpand = GetImageSource("blueprint_expand.png");
    public static readonly ImageSource BoldIcon = GetImageSource("bold_icon.png");
    public static readonly ImageSource CircleQuestion = GetImageSource("circle_question.png");
    public static readonly ImageSource CircleSparkleIcon = GetImageSource("circle_sparkle_icon.png");
    public static readonly ImageSource Cross = GetImageSource("cross.png");
    /// <summary>
    /// The Dark, Blueprint and White variants each load a separate picture file; there is no
    /// tinting in code.
    /// </summary>
    public static readonly ImageSource DarkBackButton = GetImageSource("dark_back_button.png");
    public static readonly ImageSource DarkPlusIcon = GetImageSource("dark_plus_icon.png");
    public static readonly ImageSource DeclinedAppointmentIcon = GetImageSource("declined_appointment_icon.png");
    public static readonly ImageSource DetailOverviewBackground = GetImageSource("detail_overview_background.png");
    /// <summary>
    /// These are the DisabledCircle counterparts of the ActiveCircle icons, with matching suffixes.
    /// </summary>
    public static readonly ImageSource DisabledCircleAdd = GetImageSource("disabled_circle_add.png");
    public static readonly ImageSource DisabledCircleMail = GetImageSource("disabled_circle_mail.png");
    public static readonly ImageSource DisabledCircleMessage = GetImageSource("disabled_circle_message.png");
    public static readonly ImageSource DisabledCircleNavigate = GetImageSource("disabled_circle_navigate.png");
    public static readonly ImageSource DisabledCirclePhone = GetImageSource("disabled_circle_phone.png");
    public static readonly ImageSource EditIcon = GetImageSource("edit_icon.png");
    public static readonly ImageSource EmailFailedIcon = GetImageSource("email_failed_icon.png");
    public static readonly ImageSource EmailIcon = GetImageSource("email_icon.png");
    public static readonly ImageSource EmailSentIcon = GetImageSource("email_sent_icon.png");
    public static readonly ImageSource EmailViewedIcon = GetImageSource("email_viewed_icon.png");
    public static readonly ImageSource EmptyCheckbox = GetImageSource("empty_checkbox.png");
    /// <summary>
    /// The Empty…Image fields that follow are separate pictures for the empty state of each kind of
    /// list; any new list needs its own file and field.
    /// </summary>
    public static readonly ImageSource EmptyConnectionsImage = GetImageSource("empty_connections_image.png");
    public static readonly ImageSource EmptyCustomerListImage = GetImageSource("empty_customer_list_image.png");
    public static readonly ImageSource EmptyCustomerLocationsListImage = GetImageSource("empty_customer_locations_list_image.png");
    public static readonly ImageSource EmptyEnquiryDoneImage = GetImageSource("empty_enquiry_done_image.png");
    public static readonly ImageSource EmptyEnquiryToDoImage = GetImageSource("empty_enquiry_to_do_image.png");
    public static readonly ImageSource EmptyEstimateListImage = GetImageSource("empty_estimate_list_image.png");
    public static readonly ImageSource EmptyInvoiceListImage = GetImageSource("empty_invoice_list_image.png");
    public static readonly ImageSource EmptyJobListImage = GetImageSource("empty_job_list_image.png");
    public static readonly ImageSource EmptyPurchaseOrderListImage = GetImageSource("empty_purchase_order_list_image.png");
    public static readonly ImageSource EmptySupplierInvoiceListImage = GetImageSource("empty_supplier_invoice_list_image.png");
    public static readonly ImageSource EmptySupplierListImage = GetImageSource("empty_supplier_list_image.png");
    public static readonly ImageSource EmptyTaskListImage = GetImageSource("empty_task_list_image.png");
    public static readonly ImageSource ErrorIcon = GetImageSource("error_icon.png");
    public static readonly ImageSource Eye = GetImageSource("eye.png");
    public static readonly ImageSource FilterIcon = GetImageSource("filter_icon.png");
    public static readonly ImageSource FontColorIcon = GetImageSource("font_color_icon.png");
    public static readonly ImageSource FontSizeIcon = GetImageSource("font_size_icon.png");
    public static readonly ImageSource ForwardButton = GetImageSource("forward_button.png");
    public static readonly ImageSource InfoIcon = GetImageSource("info_icon.png");
    public static readonly ImageSource ItalicsIcon = GetImageSource("italics_icon.png");
    public static readonly ImageSource LargeFontSizeIcon = GetImageSource("large_font_size_icon.png");
    public static readonly ImageSource Menu = GetImageSource("menu.png");
    public static readonly ImageSource More = GetImageSource("more.png");
    public static readonly ImageSource PersonIcon = GetImageSource("person_icon.png");
    public static readonly ImageSource PhoneIcon = GetImageSource("phone_icon.png");
    public static readonly ImageSource ScheduleIcon = GetImageSource("schedule_icon.png");
    public static readonly ImageSource SearchIcon = GetImageSource("search_icon.png");
    /// <summary>
    /// The Settings fields form one family of pictures. Each name follows its file name in the same
    /// way as every other field.
    /// </summary>
    public static readonly ImageSource SettingsBills = GetImageSource("settings_bills.png");
    public static readonly ImageSource SettingsBillsPurchases = GetImageSource("settings_bills_purchases.png");
    public static readonly ImageSource SettingsCompanyInfo = GetImageSource("settings_company_info.png");
    public static readonly ImageSource SettingsDocument = GetImageSource("settings_document.png");
    public static readonly ImageSource SettingsEmail = GetImageSource("settings_email.png");
    public static readonly ImageSource SettingsEnhancedEmptyStateEye = GetImageSource("settings_enhanced_empty_state_eye.png");
    public static readonly ImageSource SettingsEnquiries = GetImageSource("settings_enquiries.png");
    public static readonly ImageSource SettingsExternalLinkIcon = GetImageSource("settings_external_link_icon.png");
    public static readonly ImageSource SettingsHeaderBackground = GetImageSource("settings_header_background.png");
    public static readonly ImageSource SettingsHelp = GetImageSource("settings_help.png");
    public static readonly ImageSource SettingsIntegrations = GetImageSource("settings_integrations.png");
    public static readonly ImageSource SettingsInvoices = GetImageSource("settings_invoices.png");
    public static readonly ImageSource SettingsJobs = GetImageSource("settings_jobs.png");
    public static readonly ImageSource SettingsKits = GetImageSource("settings_kits.png");
    public static readonly ImageSource SettingsLocation = GetImageSource("settings_location.png");
    public static readonly ImageSource SettingsMyInfo = GetImageSource("settings_my_info.png");
    public static readonly ImageSource SettingsNotifications = GetImageSource("settings_notifications.png");
    public static readonly ImageSource SettingsPaymentMethods = GetImageSource("settings_payment_methods.png");
    public static readonly ImageSource SettingsPriceList = GetImageSource("settings_price_list.png");
    public static readonly ImageSource SettingsPricingLevels = GetImageSource("settings_pricing_levels.png");
    public static readonly ImageSource SettingsQuotes = GetImageSource("settings_quotes.png");
    public static readonly ImageSource SettingsReferral = GetImageSource("settings_referral.png");
    public static readonly ImageSource SettingsScheduler = GetImageSource("settings_scheduler.png");
    public static readonly ImageSource SettingsSecurity = GetImageSource("settings_security.png");
    public static readonly ImageSource SettingsStaff = GetImageSource("settings_staff.png");
    public static readonly ImageSource SettingsSubscription = GetImageSource("settings_subscription.png");
    public static readonly ImageSource SettingsTax = GetImageSource("settings_tax.png");
    public static readonly ImageSource SettingsTextMessages = GetImageSource("settings_text_messages.png");
    public static readonly ImageSource SettingsTimesheets = GetImageSource("settings_timesheets.png");
    public static readonly ImageSource SettingsWebsite = GetImageSource("settings_website.png");
    /// <summary>
    /// SmallFontSizeIcon, FontSizeIcon and LargeFontSizeIcon are three separate files.
    /// </summary>
    public static readonly ImageSource SmallFontSizeIcon = GetImageSource("small_font_size_icon.png");
    public static readonly ImageSource SparkleDisabledIcon = GetImageSource("sparkle_disabled_icon.png");
    public static readonly ImageSource SparkleIcon = GetImageSource("sparkle_icon.png");
    public static readonly ImageSource TickInCircleIcon = GetImageSource("tick_in_circle_icon.png");
    /// <summary>
    /// UndoIcon and UndoWhiteIcon load two distinct files.
    /// </summary>
    public static readonly ImageSource UndoIcon = GetImageSource("undo_icon.png");
    public static readonly ImageSource UndoWhiteIcon = GetImageSource("undo_white_icon.png");
    public static readonly ImageSource Upload = GetImageSource("upload.png");
    public static readonly ImageSource VerificationPhoneShieldIcon = GetImageSource("verification_phone_shield_icon.png");
    public static readonly ImageSource VerificationSuccessIcon = GetImageSource("verification_success_icon.png");

    /// <summary>
    /// The path of a bundled image: images are looked up by file name alone.
    /// </summary>
    public static string GetImageSourcePath(string fileName)
    {
        // Path.GetFileName drops any directory part: "images/cross.png" becomes "cross.png", and a
        // bare name such as "cross.png" passes through unchanged. A null name returns null.
        return Path.GetFileName(fileName);
    }

    public static ImageSource GetImageSource(string fileName)
    {
        // Every static field is created through this method, so changing the lookup rule here
        // changes how all of the bundled pictures are found.
        return ImageSource.FromFile(GetImageSourcePath(fileName));
    }
}
