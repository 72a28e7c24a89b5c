namespace JalneTia.Models.Forms;

using Enumeration;
using Interface;

/// <summary>
/// The form document as stored in a form's JSON body: sections of groups of entry elements.
/// A record-list group holds repeated records built from its template record.
/// </summary>
public class FormBody
{
	public int SchemaVersion { get; set; }

	public int FormTemplateVersion { get; set; }

	/// <summary>
	/// A help article on filling in this form, linked from the form's first section when set.
	/// </summary>
	public string KnowledgeBaseArticleUrl { get; set; }

	public List<FormSectionElement> Sections { get; set; } = new();
}

public class FormRecord : IFormRecord
{
	public string BindingKey { get; set; }

	public string FieldId { get; set; }

	public int SortOrder { get; set; }

	public List<FormSectionElement> Sections { get; set; } = new();
}

public class FormSectionElement : IFormSectionElement
{
	public string BindingKey { get; set; }

	public string FieldId { get; set; }

	public string Label { get; set; }

	public int SortOrder { get; set; }

	public List<FormGroupElement> Groups { get; set; } = new();
}

public class FormGroupElement : IFormElement
{
	public string BindingKey { get; set; }

	public string FieldId { get; set; }

	public string Label { get; set; }

	public int SortOrder { get; set; }

	public int FormGroupType { get; set; }

	/// <summary>
	/// Typed view of FormGroupType; it is not serialized.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public FormGroupType FormGroupTypeEnum
	{
		get => (FormGroupType)FormGroupType;
		set => FormGroupType = (int)value;
	}

	/// <summary>
	/// A record-list group shown inline in its section rather than as a separate list page.
	/// </summary>
	public bool IsInlineSectionRecordList { get; set; }

	public int FormLayoutMode { get; set; }

	/// <summary>
	/// Typed view of FormLayoutMode; it is not serialized.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public FormLayoutMode FormLayoutModeEnum
	{
		get => (FormLayoutMode)FormLayoutMode;
		set => FormLayoutMode = (int)value;
	}

	public List<FormEntryElement> Elements { get; set; } = new();

	public FormRecordListElement RecordList { get; set; }
}

public class FormRecordListElement
{
	public string Label { get; set; }

	public string AddButtonLabel { get; set; }

	/// <summary>
	/// A negative number means no limit.
	/// </summary>
	public int MaximumNumberOfRecords { get; set; }

	/// <summary>
	/// The elements whose values label each record in the list, in display order.
	/// </summary>
	public List<FormRecordLabel> Labels { get; set; } = new();

	/// <summary>
	/// The blank record every new record is cloned from.
	/// </summary>
	public FormRecord RecordTemplate { get; set; }

	public List<FormRecord> Records { get; set; } = new();
}

public class FormEntryElement : IFormEntryElement, IFormInfoElement
{
	public string BindingKey { get; set; }

	public string FieldId { get; set; }

	public string Label { get; set; }

	public int SortOrder { get; set; }

	public int FormEntryType { get; set; }

	[Newtonsoft.Json.JsonIgnore]
	public FormEntryType FormEntryTypeEnum
	{
		get => (FormEntryType)FormEntryType;
		set => FormEntryType = (int)value;
	}

	public bool Mandatory { get; set; }

	public bool CanUpdate { get; set; }

	public object Value { get; set; }

	public string InfoText { get; set; }

	public int FormInfoType { get; set; }

	[Newtonsoft.Json.JsonIgnore]
	public FormInfoType FormInfoTypeEnum
	{
		get => (FormInfoType)FormInfoType;
		set => FormInfoType = (int)value;
	}

	public string PrepopulationKey { get; set; }

	public string FallbackPrepopulationKey { get; set; }

	public List<FormOption> Options { get; set; } = new();
}

public class FormOption : IFormOption
{
	public string DisplayName { get; set; }

	public object Value { get; set; }

	public int SortOrder { get; set; }
}

public class FormRecordLabel
{
	public string BindingKey { get; set; }
}
