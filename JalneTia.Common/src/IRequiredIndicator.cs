namespace JalneTia;

/// <summary>
/// A field that marks the member it edits as required.
/// </summary>
public interface IRequiredIndicator
{
    bool IsRequired { get; set; }
}
