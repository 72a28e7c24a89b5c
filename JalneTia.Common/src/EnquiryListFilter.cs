namespace JalneTia;

/// <summary>
/// The two tabs of the enquiries list
/// </summary>
public enum EnquiryListFilter
{
    ToDo = 0,
    Done = 1,
}
