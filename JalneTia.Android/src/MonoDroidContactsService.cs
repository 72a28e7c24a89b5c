using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Stand-in for the device's contact picker: the device has no address book, so picking ends
    /// with no contact chosen, as when the user backs out of the picker.
    /// </summary>
    public class MonoDroidContactsService : IContactsService
    {
        public Task<Contact> PickContactAsync()
        {
            return Task.FromResult<Contact>(null);
        }
    }
}
