
/*
 * Holds a to-do's editable fields as a bindable model built on ValidationObject. Every property
 * except Id keeps its value in a private backing field and writes it only through SetProperty, so
 * all changes go through the base class.
 */
namespace JalneTia.Common.Application.Tasks.Models;

/// <summary>
/// Bindable to-do fields; every setter goes through SetProperty so that changes notify and
/// validate.
/// </summary>
public class ToDoDetailViewData : ValidationObject
{
    private string _description;

    private DateTime? _dueDate;

    private DateTime? _createdOn;

    private string _enteredBy;

    private int? _tagColor;

    /// <summary>
    /// Nothing in this class keeps CompletedDate in step with IsDone; each is set on its own.
    /// </summary>
    private DateTime? _completedDate;

    private bool _isDone;

    /// <summary>
    /// Id is a plain auto-property, so assigning it skips SetProperty, unlike every other property
    /// here.
    /// </summary>
    public Guid? Id { get; set; }

    /// <summary>
    /// Validation caps the description at 1000 characters.
    /// </summary>
    [Length(1000)]
    [Description(typeof(AppStrings), nameof(AppStrings.Description))]
    public string Description
    {
        get => _description;
        // SetProperty receives the backing field by ref so it can assign the new value itself.
        set => SetProperty(ref _description, value);
    }

    public DateTime? DueDate
    {
        get => _dueDate;
        set => SetProperty(ref _dueDate, value);
    }

    public DateTime? CreatedOn
    {
        get => _createdOn;
        set => SetProperty(ref _createdOn, value);
    }

    public string EnteredBy
    {
        get => _enteredBy;
        set => SetProperty(ref _enteredBy, value);
    }

    public int? TagColor
    {
        get => _tagColor;
        set => SetProperty(ref _tagColor, value);
    }

    public DateTime? CompletedDate
    {
        get => _completedDate;
        set => SetProperty(ref _completedDate, value);
    }

    public bool IsDone
    {
        get => _isDone;
        set => SetProperty(ref _isDone, value);
    }
}
