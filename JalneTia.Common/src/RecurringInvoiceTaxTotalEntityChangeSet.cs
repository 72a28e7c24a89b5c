namespace JalneTia {
	/// <summary>
	/// Pairs the current and original copies of a tax total so that the edits between them can be
	/// sent to the server.
	/// </summary>
	public class RecurringInvoiceTaxTotalEntityChangeSet : IEntityChangeSet {

		/// <summary>
		/// The current state of the RecurringInvoiceTaxTotalEntity object.
		/// </summary>
		public RecurringInvoiceTaxTotalEntity CurrentEntity {
			get;
			set;
		}

		/// <summary>
		/// The original state of the RecurringInvoiceTaxTotalEntity object.
		/// </summary>
		public RecurringInvoiceTaxTotalEntity OriginalEntity {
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
				// The cast throws if an entity of another type comes in through the interface.
				this.CurrentEntity = ((RecurringInvoiceTaxTotalEntity)(value));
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
				// Only a RecurringInvoiceTaxTotalEntity is accepted as the original copy; any
				// other entity fails the cast.
				this.OriginalEntity = ((RecurringInvoiceTaxTotalEntity)(value));
			}
		}
	}
}
