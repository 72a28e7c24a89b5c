using System.Linq;

namespace JalneTia
{
	/// <summary>
	/// Represents an object that contains the entities and their original copies that have been
	/// added, removed or modified from the canvas.
	/// </summary>
	public class FormEntityChangeSet : IEntityChangeSet
	{
        #region IEntityChangeSet Members

        /// <summary>
        /// Gets or sets the FormEntity entity that resides in the current canvas.
        /// </summary>
        public FormEntity CurrentEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the FormEntity entity that was loaded from
        /// the server.
        /// </summary>
        public FormEntity OriginalEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit interface members expose the typed entities as Entity; the setters cast, so a
        /// value of another entity type throws InvalidCastException.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (FormEntity)value;
            }
        }

        /// <summary>
        /// Same cast rule applies to the original copy.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (FormEntity)value;
            }
        }

        #endregion IEntityChangeSet Members
    }
}
