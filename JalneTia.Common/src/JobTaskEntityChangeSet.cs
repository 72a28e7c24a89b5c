/*
 * Holds the current and original state of one JobTaskEntity; the explicit IEntityChangeSet members
 * expose them as Entity and cast assigned values back, so assigning another entity type throws.
 */
namespace JalneTia
{
   public class JobTaskEntityChangeSet : IEntityChangeSet
   {
      public JobTaskEntity CurrentEntity { get; set; }
      public JobTaskEntity OriginalEntity { get; set; }

      Entity IEntityChangeSet.CurrentEntity
      {
         get { return this.CurrentEntity; }
         set { this.CurrentEntity = (JobTaskEntity)value; }
      }

      Entity IEntityChangeSet.OriginalEntity
      {
         get { return this.OriginalEntity; }
         set { this.OriginalEntity = (JobTaskEntity)value; }
      }
   }

}
