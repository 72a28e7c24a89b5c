using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalneTia.Models.Forms;

namespace JalneTia;

public static class FormHelper
{
    /// <summary>
    /// Deep copy via a JSON round trip, so the result shares no objects with the source. Only
    /// members that Newtonsoft serializes are carried over; ignored or non-public state is lost.
    /// </summary>
    public static FormRecord CloneRecord(FormRecord source)
        => JsonConvert.DeserializeObject<FormRecord>(JsonConvert.SerializeObject(source))!;

    /// <summary>
    /// Returns true only when the form's schema is not newer than the app supports. Otherwise it
    /// offers the store link and always returns false, whichever button is pressed.
    /// </summary>
    public static async Task<bool> CanEditForm(int schemaVersion)
    {
        if (schemaVersion <= AppSettings.SupportedFormSchemaVersion)
        {
            return true;
        }

        if (await ServiceManager.Current.UserInterfaceService.ConfirmAsync(AppStrings.UpgradeAppToUseFormTitle, AppStrings.UpgradeAppToUseFormMessage, AppStrings.Close, AppStrings.UpgradeAppToUseFormAction))
        {
            // Navigate to the Google Play Store or Apple App Store
            await Launcher.Default.OpenAsync(new Uri(AppContext.Current.StartUpDataHelper.StartupData.AppVersionData.AppStoreUrl, UriKind.Absolute));
        }

        return false;
    }

    /// <summary>
    /// Side effect: every matching signature element whose Value is a JObject gets that Value
    /// replaced with the typed FormSignatureValue. Because this is lazy, the replacement happens
    /// only as the result is enumerated.
    /// </summary>
    public static IEnumerable<FormEntryElement> GetSignatureElementsWithValue(FormBody formBody)
    => GetFormEntryElements(formBody)
        .Where(e =>
        {
            if (e.FormEntryTypeEnum != JalneTia.Models.Forms.Enumeration.FormEntryType.Signature)
            {
                return false;
            }

            FormSignatureValue? value = null;
            if (e.Value is JObject jObject)
            {
                value = jObject.ToObject<FormSignatureValue>();
                e.Value = value;
            }
            else if (e.Value is FormSignatureValue formSignatureValue)
            {
                value = formSignatureValue;
                e.Value = value;
            }

            // Counts as signed only when both signer and date are present. Any other Value type
            // yields null and is excluded.
            return value?.SignedBy != null && value?.SignedDate != null;
        });

    public static IEnumerable<FormEntryElement> GetFormEntryElements(FormBody? formBody)
    {
        return formBody is not null ? GetFormEntryElements(formBody.Sections) : new List<FormEntryElement>();
    }

    /// <summary>
    /// Flattens top-level group elements and the elements of every record in record-list groups.
    /// Only one level of records is expanded; record lists nested inside a record contribute no
    /// elements.
    /// </summary>
    public static IEnumerable<FormEntryElement> GetFormEntryElements(List<FormSectionElement> formSections)
    {
        return formSections is null 
            ? (new List<FormEntryElement>()) 
            : formSections.SelectMany(s => s.Groups.SelectMany(g =>
                   {
                       if (g.FormGroupTypeEnum == JalneTia.Models.Forms.Enumeration.FormGroupType.RecordList)
                       {
                           return g.RecordList.Records.SelectMany(r =>
                               r.Sections.SelectMany(rs =>
                                  rs.Groups.SelectMany(rg =>
                                      rg.Elements
                                  )
                               )
                           );
                       }
                       else
                       {
                           return g.Elements;
                       }
                   }
            ));
    }

    /// <summary>
    /// Inline sections are one of the group layout modes, enable user to have repeating inline form sections.
    /// In this method, this will setup form entity for editing inline section by adding an empty record in the first level of group records.
    /// 
    /// Note: Only inline sections have a record list in the first level of group records, therefore this method will filter out groups that are not inline sections.
    /// </summary>
    public static void CreateNewInlineSectionRecords(FormBody formBody)
    {
        // Adds exactly one record per inline group on each call, so calling it twice adds two
        // blank records.
        foreach (FormGroupElement inlineSectionGroup in formBody.Sections.SelectMany(s => s.Groups.Where(g => g.IsInlineSectionRecordList)))
        {
            // The newly added record must be a clone of the global template record
            inlineSectionGroup.RecordList.Records.Add(CloneRecord(inlineSectionGroup.RecordList.RecordTemplate));
        }
    }

    /// <summary>
    /// Each form field in the form entity must have a unique field ID, which is used to store form field values.
    /// This method is used to dynamically set field IDs for form fields that are repeating inside form client groups
    /// </summary>
    public static void SetFieldIds(FormBody formBody)
    {
        var recordListGroups = formBody.Sections.SelectMany(s => s.Groups.Where(g => g.FormGroupTypeEnum == JalneTia.Models.Forms.Enumeration.FormGroupType.RecordList));
        foreach (FormGroupElement recordListGroup in recordListGroups)
        {
            foreach (FormRecord formRecord in recordListGroup.RecordList.Records)
            {
                // IndexOf uses the list's equality check and scans the list on every pass.
                // Numbering starts at 1, so the first record is 1.
                int recordNumber = recordListGroup.RecordList.Records.IndexOf(formRecord) + 1;

                SetFieldIdsForFormRecord(formRecord, recordListGroup.BindingKey, recordNumber);
            }
        }
    }

    /// <summary>
    /// Process sets unique field ID for form record's default elements
    /// </summary>
    private static void SetFieldIdsForFormRecord(FormRecord formRecord, string groupBindingKey, int recordNumber)
    {
        var formElements = formRecord.Sections.SelectMany(s =>
            s.Groups
            .Where(g => g.FormGroupTypeEnum == JalneTia.Models.Forms.Enumeration.FormGroupType.Default)
            .SelectMany(e => e.Elements)
        );
        foreach (FormEntryElement formElement in formElements)
        {
            if (!string.IsNullOrEmpty(formElement.BindingKey))
            {
                // newFieldId will be something like form_{groupKey}#{recordNumber}_
                string keyPattern = $"form_{groupBindingKey}_";
                string recordPattern = $"form_{groupBindingKey}#{recordNumber}_";

                formElement.FieldId = formElement.BindingKey.Replace(keyPattern, recordPattern);
            }
        }

        // Nested record lists are handled here only one level down. Deeper lists get no FieldId
        // from this pass.
        SetNestedFieldIds(formRecord, groupBindingKey, recordNumber);
    }

    private static void SetNestedFieldIds(FormRecord formRecord, string ancestorGroupBindingKey, int ancestorGroupRecordNumber)
    {
        var recordListGroups = formRecord.Sections.SelectMany(s => s.Groups.Where(g => g.FormGroupTypeEnum == JalneTia.Models.Forms.Enumeration.FormGroupType.RecordList));
        foreach (FormGroupElement recordListGroup in recordListGroups)
        {
            foreach (FormRecord formRecordItem in recordListGroup.RecordList.Records)
            {
                int recordNumber = recordListGroup.RecordList.Records.IndexOf(formRecordItem) + 1;

                SetNestedFieldIdsForFormRecord(formRecordItem, ancestorGroupBindingKey, ancestorGroupRecordNumber, recordListGroup.BindingKey, recordNumber);
            }
        }
    }

    private static void SetNestedFieldIdsForFormRecord(FormRecord formRecord, string ancestorGroupBindingKey, int ancestorGroupRecordNumber, string groupBindingKey, int recordNumber)
    {
        var formElements = formRecord.Sections.SelectMany(s => 
            s.Groups
            .Where(gItem => gItem.FormGroupTypeEnum == JalneTia.Models.Forms.Enumeration.FormGroupType.Default)
            .SelectMany(e => e.Elements));

        foreach (FormEntryElement formElement in formElements)
        {
            if (!string.IsNullOrEmpty(formElement.BindingKey))
            {
                // oldKeyPattern will be something like form_{groupKey}_{subGroupKey}_
                string oldKeyPattern = $"form_{ancestorGroupBindingKey}_{groupBindingKey}_";

                // newFieldId will be something like form_{groupKey}#{recordNumber}_{subGroupKey}#{subGroupRecordNumber}_
                string recordPattern = $"form_{ancestorGroupBindingKey}#{ancestorGroupRecordNumber}_{groupBindingKey}#{recordNumber}_";

                formElement.FieldId = formElement.BindingKey.Replace(oldKeyPattern, recordPattern);
            }
        }
    }
}
