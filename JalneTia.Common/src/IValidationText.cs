namespace JalneTia;

/// <summary>
/// A field that shows the validation message of the member it edits.
/// </summary>
public interface IValidationText
{
    string ValidationText { get; set; }
}
