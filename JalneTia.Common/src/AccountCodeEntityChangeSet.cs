using System.Linq;

namespace JalneTia
{
	/// <summary>
	/// Represents an object that contains the entities and their original copies that have been
	/// added, removed or modified from the canvas.
	/// </summary>
	public class AccountCodeEntityChangeSet : IEntityChangeSet
	{
        #region IEntityChangeSet Members

        /// <summary>
        /// Gets or sets the AccountCodeEntity entity that resides in the current canvas.
        /// </summary>
        public AccountCodeEntity CurrentEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the AccountCodeEntity entity that was loaded from
        /// the server.
        /// </summary>
        public AccountCodeEntity OriginalEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit interface members cast to AccountCodeEntity; assigning any other entity type
        /// throws InvalidCastException.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (AccountCodeEntity)value;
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
                this.OriginalEntity = (AccountCodeEntity)value;
            }
        }

        #endregion IEntityChangeSet Members
    }
}
