/*
 * Lets the user pick a contact, asynchronously, and returns it as a Contact.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    public interface IContactsService
    {
        Task<Contact> PickContactAsync();
    }
}
