/*
 * Event codes for an entity's activity, numbered in blocks of a hundred: 1xx lifecycle actions,
 * 2xx email delivery, 3xx online viewing, 4xx customer responses, 5xx payments and PayPal
 * webhooks, 6xx accounting sync. Every member has an explicit value, so adding a member never
 * changes the value of another.
 */
namespace JalneTia
{
	public enum EntityEventType
	{
		#region System/Internal

		Created = 101,
		Deleted = 102,
		Approved = 103,
		ResetToDraft = 104,
		Accepted = 105,
		Cancelled = 106,
		CreatedFromRecurring = 107,
		Printed = 108,
		Modified = 109,
		Declined = 110,

		#endregion System/Internal
		#region Notification Events

		EmailSent = 201,
		EmailDelivered = 202,
		EmailOpened = 203,
		EmailFailed = 204,
		EmailMarkedAsSpam = 205,

		ViewedOnlineByUser = 301,
		CommentedOnlineByUser = 302,

		AcceptedByCustomer = 401,
		DeclinedByCustomer = 402,
		RemindersTurnedOffByCustomer = 403,

		#endregion Notification Events
		#region Payment Events

		Paid = 501,
		SentToAccounting = 502,
		CustomerClaimAsPaid = 503,

		/// <summary>
		/// Payment record events use their own tens: 51x for payments, 52x for credit notes,
		/// prepayments and overpayments, and 53x for PayPal webhooks.
		/// </summary>
		PaymentCreated = 510,
		PaymentEdited = 511,
		PaymentDeleted = 512,
		CreditNoteCreated = 520,
		CreditNoteDeleted = 521,
		PrepaymentCreated = 522,
		PrepaymentDeleted = 523,
		OverpaymentCreated = 524,
		OverpaymentDeleted = 525,
		PaypalWebhookReceived = 530,
		PaypalWebhookAction = 531,
		PaypalWebhookError = 532,

		#endregion Payment Events
		#region Accounting Events

		AccountingSentSuccessful = 600,
		AccountingSyncSuccessful = 601,
		AccountingSyncAuthenticationFailure = 602,
		AccountingSyncKnownFailure = 603,
		AccountingSyncUnknownFailure = 604,

		#endregion Accounting Events
	}
}
