using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// ChangeSet Entity for EstimateTaxTotalEntity - a business Entity with change tracking
    /// </summary>
    public class EstimateTaxTotalEntityChangeSet : IEntityChangeSet
     {
        /// <summary>
        /// Current Entity with all properties
        /// </summary>
        public EstimateTaxTotalEntity CurrentEntity { get; set; }
        /// <summary>
        /// Original Entity with all properties
        /// </summary>
        public EstimateTaxTotalEntity OriginalEntity { get; set; }

        /// <summary>
        /// Current Entity with all properties
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity 
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                // The cast throws if a record of any other entity type is passed through the
                // interface.
                this.CurrentEntity = (EstimateTaxTotalEntity)value;
            }
        }

        /// <summary>
        /// Original Entity with all properties
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity 
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                // Same rule as the current copy: only an EstimateTaxTotalEntity is accepted.
                this.OriginalEntity = (EstimateTaxTotalEntity)value;
            }
        }
    }
}
