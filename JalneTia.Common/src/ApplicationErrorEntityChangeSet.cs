using System.Linq;

namespace JalneTia
{
	/// <summary>
	/// Represents an object that contains the entities and their original copies that have been
	/// added, removed or modified from the canvas.
	/// </summary>
	public class ApplicationErrorEntityChangeSet : IEntityChangeSet
	{
        #region IEntityChangeSet Members

        /// <summary>
        /// Gets or sets the ApplicationErrorEntity entity that resides in the current canvas.
        /// </summary>
        public ApplicationErrorEntity CurrentEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ApplicationErrorEntity entity that was loaded from
        /// the server.
        /// </summary>
        public ApplicationErrorEntity OriginalEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit interface members cast to ApplicationErrorEntity; another entity type throws
        /// InvalidCastException.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (ApplicationErrorEntity)value;
            }
        }

        /// <summary>
        /// Same cast rule for the server copy.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (ApplicationErrorEntity)value;
            }
        }

        #endregion IEntityChangeSet Members
    }
}
