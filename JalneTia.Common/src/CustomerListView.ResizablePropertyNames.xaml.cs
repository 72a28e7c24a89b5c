/*
 * Holds, on the customer list view, the names of four CustomerEntity properties whose list items
 * are treated as resizable.
 */
using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class CustomerListView
{
    #region Statics

    /// <summary>
    /// nameof keeps each entry tied to its property, so renaming one of these CustomerEntity
    /// properties changes the string here too.
    /// </summary>
    public static readonly string[] ResizableListItemPropertyNames =
    {
        nameof(CustomerEntity.CustomerName),
        nameof(CustomerEntity.Contact),
        nameof(CustomerEntity.FormattedPhysicalAddress),
        nameof(CustomerEntity.PhoneNumber)
    };
    #endregion Statics
}
