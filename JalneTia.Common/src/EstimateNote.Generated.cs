using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// ChangeSet Entity for EstimateNoteEntity - a business Entity with change tracking
    /// </summary>
    public class EstimateNoteEntityChangeSet : BaseNoteEntityChangeSet<EstimateNoteEntity>
     {
    }
}
