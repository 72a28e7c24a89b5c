using Microsoft.Maui.Controls;
using JalneTia.Resources.Styles;

namespace JalneTia;

public partial class CustomerListView
{
    #region Statics

    /// <summary>
    /// Holds property names via nameof, so renaming a CustomerInfo property updates this list at
    /// compile time.
    /// </summary>
    public static readonly string[] ResizableListItemPropertyNames =
    {
        nameof(CustomerInfo.CustomerName),
        nameof(CustomerInfo.Contact),
        nameof(CustomerInfo.FormattedPhysicalAddress),
        nameof(CustomerInfo.PhoneNumber)
    };
    #endregion Statics
}
