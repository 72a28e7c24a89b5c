using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// ChangeSet Entity for CustomerNoteEntity - a business Entity with change tracking
    /// </summary>
    public class CustomerNoteEntityChangeSet : BaseNoteEntityChangeSet<CustomerNoteEntity>
     {
    }
}
