/*
 * Pairs a current and an original BOMEntity behind the untyped IEntityChangeSet interface, casting
 * on assignment.
 */
using Newtonsoft.Json;
using JalneTia;

namespace JalneTia
{
    /// <summary>Defines the BOMEntityChangeSet entity.</summary>
    public class BOMEntityChangeSet : IEntityChangeSet
    {
        #region Public Properties
        public BOMEntity CurrentEntity { get; set; }
        public BOMEntity OriginalEntity { get; set; }
        Entity IEntityChangeSet.CurrentEntity 
        { 
            get
            {
               return this.CurrentEntity;
            }
            set
            {
               // A non-BOMEntity value makes this cast throw InvalidCastException; null is stored
               // as null.
               this.CurrentEntity = (BOMEntity)value;
            } 
        }
        Entity IEntityChangeSet.OriginalEntity 
        { 
            get
            {
               return this.OriginalEntity;
            }
            set
            {
               this.OriginalEntity = (BOMEntity)value;
            } 
        }
        #endregion

    }
}
