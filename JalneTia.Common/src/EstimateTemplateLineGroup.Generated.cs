using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// ChangeSet Entity for EstimateTemplateLineGroupEntity - a business Entity with change tracking
    /// </summary>
    public class EstimateTemplateLineGroupEntityChangeSet : IEntityChangeSet
     {
        /// <summary>
        /// Current Entity with all properties
        /// </summary>
        public EstimateTemplateLineGroupEntity CurrentEntity { get; set; }
        /// <summary>
        /// Original Entity with all properties
        /// </summary>
        public EstimateTemplateLineGroupEntity OriginalEntity { get; set; }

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
                this.CurrentEntity = (EstimateTemplateLineGroupEntity)value;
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
                // Same rule as the current copy: only an EstimateTemplateLineGroupEntity is
                // accepted.
                this.OriginalEntity = (EstimateTemplateLineGroupEntity)value;
            }
        }
    }
}
