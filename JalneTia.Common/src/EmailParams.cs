/*
 * Holds the editable fields of an outgoing email and checks its recipient lists. The constructor
 * fetches a default template for the given key. Assigning a template fills Subject and Message by
 * translating placeholders against the item given to the constructor, copies any non-empty CC and
 * BCC, and passes the template back to the helper under the same key. EmailParamsValidator,
 * attached through CustomValidator, checks To, CC and BCC as comma-separated address lists.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia;

[CustomValidator(typeof(EmailParamsValidator), "Validate")]
public class EmailParams : ValidationObject, IEmailParams
{
    /// <summary>
    /// Both fields must be stored before EmailTemplate is set, because that setter runs
    /// OnEmailTemplateChanged, which reads them. With a null key no template is loaded, and Subject
    /// and Message stay unset.
    /// </summary>
    public EmailParams(string emailTemplateKey, object emailTemplateItem)
    {
        _emailTemplateKey = emailTemplateKey;
        _emailTemplateItem = emailTemplateItem;

        if (emailTemplateKey != null)
            EmailTemplate = EmailTemplateHelper.GetDefaultEmailTemplate(emailTemplateKey);
    }

    #region Loaded From Constructor

    private string _emailTemplateKey;
    private object _emailTemplateItem;

    #endregion

    #region Domain Properties

    private EmailTemplateEntity _emailTemplate;

    public EmailTemplateEntity EmailTemplate
    {
        get { return _emailTemplate; }
        // OnEmailTemplateChanged runs only when SetProperty reports a change, so assigning the
        // same template again does not overwrite edits to Subject or Message.
        set
        {
            if (SetProperty(ref _emailTemplate, value))
                OnEmailTemplateChanged();
        }
    }

    /// <summary>
    /// Read from the current staff member on every access; nothing is stored here.
    /// </summary>
    public string From
    {
        get { return AppContext.Current.StaffMember.Email; }
    }

    [Description(typeof(AppStrings), "To")]
    [ValueRequired]
    public string To
    {
        get { return _to; }
        set { SetProperty(ref _to, value); }
    }
    string _to;

    public Dictionary<string, string> ToOptions
    {
        get
        {
            return _toOptions;
        }
        set
        {
            SetProperty(ref _toOptions, value);
        }
    }
    private Dictionary<string, string> _toOptions;

    public string CC
    {
        get { return _CC; }
        set { SetProperty(ref _CC , value); }
    }
    string _CC;

    public string BCC
    {
        get { return _BCC; }
        set { SetProperty(ref _BCC, value); }
    }
    string _BCC;

    [ValueRequired]
    [Length(100)]
    [Description(typeof(AppStrings), "Subject")]
    public string Subject
    {
        get { return _subject; }
        set { SetProperty(ref _subject, value); }
    }
    string _subject;

    public string Message
    {
        get { return _message; }
        set { SetProperty(ref _message, value); }
    }
    string _message;

    /// <summary>
    /// These collections are created once per instance and have no setter, so callers add and
    /// remove items but never replace the collection.
    /// </summary>
    private FastObservableCollection<AttachmentParams> _attachments = new FastObservableCollection<AttachmentParams>();
    public FastObservableCollection<AttachmentParams> Attachments
    {
        get { return _attachments; }
    }

    private FastObservableCollection<AttachmentParams> _files = new FastObservableCollection<AttachmentParams>();
    public FastObservableCollection<AttachmentParams> Files
    {
        get { return _files; }
    }

    private FastObservableCollection<LinkedFileSource> _linkedFilesSources = new FastObservableCollection<LinkedFileSource>();
    public FastObservableCollection<LinkedFileSource> LinkedFilesSources
    {
        get { return _linkedFilesSources; }
    }

    public bool MarkAsSent
    {
        get { return _markAsSent; }
        set { SetProperty(ref _markAsSent, value); }
    }
    bool _markAsSent;

    public bool IsMarkAsSentVisible
    {
        get { return _isMarkAsSentVisible; }
        set { SetProperty(ref _isMarkAsSentVisible, value); }
    }
    bool _isMarkAsSentVisible;

    public bool EmailSenderACopy
    {
        get { return _emailSenderACopy; }
        set { SetProperty(ref _emailSenderACopy, value); }
    }
    bool _emailSenderACopy;

    public bool ShowPaymentCCButtonOnEmail
    {
        get { return _showPaymentCcButtonOnEmail; }
        set { SetProperty(ref _showPaymentCcButtonOnEmail, value); }
    }
    private bool _showPaymentCcButtonOnEmail;

    public EmailType EmailType
    {
        get { return _emailType; }
        set { SetProperty(ref _emailType, value); }
    }
    EmailType _emailType;

    #endregion

    #region Logic

    /// <summary>
    /// It is public, so it can be called again to reapply the current template. A null template
    /// leaves everything unchanged. Message comes from FormattedBody, not Body. CC and BCC are
    /// replaced only when the template has a non-empty value, so addresses typed earlier survive a
    /// template without them. The final call hands the template to SetDefaultTemplate under the key
    /// the constructor used for GetDefaultEmailTemplate.
    /// </summary>
    public void OnEmailTemplateChanged()
    {
        if (EmailTemplate == null)
            return;

        var systemOptions = AppContext.Current.SystemOptions;
        var currentEmployee = AppContext.Current.StaffMember;

        Subject = PlaceHolderHelper.TranslatePlaceHolders(systemOptions, currentEmployee, _emailTemplateItem, EmailTemplate.Subject);
        Message = PlaceHolderHelper.TranslatePlaceHolders(systemOptions, currentEmployee, _emailTemplateItem, EmailTemplate.FormattedBody);

        if (!string.IsNullOrEmpty(EmailTemplate.CC))
            CC = EmailTemplate.CC;

        if (!string.IsNullOrEmpty(EmailTemplate.BCC))
            BCC = EmailTemplate.BCC;

        if (_emailTemplateKey != null)
            EmailTemplateHelper.SetDefaultTemplate(_emailTemplateKey, EmailTemplate);
    }

    public bool AllowSelectEmailTemplate
    {
        get
        {
            return _allowSelectEmailTemplate;
        }

        set
        {
            SetProperty(ref _allowSelectEmailTemplate, value);
        }
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    private bool _allowSelectEmailTemplate = true;

    #endregion
}

public class EmailParamsValidator
{
    private const int MaxEmailAddressCount = 10;

    /// <summary>
    /// Each of the three lists is checked on its own, so the result holds zero to three entries,
    /// each naming one property: "To", "Cc" or "Bcc".
    /// </summary>
    public static IEnumerable<ValidationResult> Validate(EmailParams emailParams, ValidationContext validationContext)
    {
        List<ValidationResult> results = new List<ValidationResult>();

        var result = ValidateEmailAddresses(emailParams.To, nameof(emailParams.To));
        if (result != ValidationResult.Success)
            results.Add(result);

        result = ValidateEmailAddresses(emailParams.CC, "Cc");
        if (result != ValidationResult.Success)
            results.Add(result);

        result = ValidateEmailAddresses(emailParams.BCC, "Bcc");
        if (result != ValidationResult.Success)
            results.Add(result);

        return results;
    }

    /// <summary>
    /// A null list passes. The count limit is checked before any address, so eleven parsed entries
    /// fail at once. Otherwise each address is trimmed and checked in order, and the first invalid
    /// one ends the check with a message such as "Cc - " plus InvalidEmailAddressMessage. Comparing
    /// against ValidationResult.Success works because Success is null.
    /// </summary>
    private static ValidationResult ValidateEmailAddresses(string addresses, string propertyName)
    {
        if (addresses == null)
            return ValidationResult.Success;

        string[] emails = StringHelper.ParseCommaSeparatedString(addresses);

        if (emails.Length > MaxEmailAddressCount)
            return new ValidationResult(string.Format(AppStrings.InvalidEmailAddressCount, propertyName), new[] { propertyName });

        foreach (var address in emails)
        {
            bool valid = EmailAddressValidator.Validate(address.Trim());

            if (!valid)
                return new ValidationResult($"{propertyName} - {AppStrings.InvalidEmailAddressMessage}", new[] { propertyName });
        }
        return ValidationResult.Success;
    }
}
