namespace JalneTia {
	/// <summary>
	/// Pairs the current and original copies of a line so that the edits between them can be sent
	/// to the server.
	/// </summary>
	public class RecurringInvoiceLineEntityChangeSet : IEntityChangeSet {

		/// <summary>
		/// The current state of the RecurringInvoiceLineEntity object.
		/// </summary>
		public RecurringInvoiceLineEntity CurrentEntity {
			get;
			set;
		}

		/// <summary>
		/// The original state of the RecurringInvoiceLineEntity object.
		/// </summary>
		public RecurringInvoiceLineEntity OriginalEntity {
			get;
			set;
		}

		/// <summary>
		/// The current state of the Entity object.
		/// </summary>
		Entity IEntityChangeSet.CurrentEntity {
			get {
				return this.CurrentEntity;
			}
			set {
				// The cast throws if an entity of another type is passed through the interface.
				this.CurrentEntity = ((RecurringInvoiceLineEntity)(value));
			}
		}

		/// <summary>
		/// The orifinal state of the Entity object.
		/// </summary>
		Entity IEntityChangeSet.OriginalEntity {
			get {
				return this.OriginalEntity;
			}
			set {
				// As with the current copy, only a RecurringInvoiceLineEntity is accepted here.
				this.OriginalEntity = ((RecurringInvoiceLineEntity)(value));
			}
		}
	}
}
