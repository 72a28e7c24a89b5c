namespace JalneTia
{
	/// <summary>
	/// Members are implicitly numbered in alphabetical order, so a new one inserted mid-list shifts
	/// the values of all that follow.
	/// </summary>
	public enum Feature
	{
		AccountingTwoWaySyncUI,
		BetterModals,
		BillsOcr,
		EnhancedQuotesInvoices,
		ExtendedTemplates,
		LinkToWebSettings,
		MobileQuickNote,
		PayNowEmail,
		ReferralOffersWeb,
		RichTextAssistant,
		SMSAddOn,
		TaskList,
		CaldeTra,
		Website,
		XeroTwoWaySync,
		ZendeskEnabledMobile,
		ZendeskMessagingMobile,
		BetterMobile,
		CoachMarks,
		// toggles the Android head's screens check; like every toggle, off unless both the local and the API list enable them
		DescriptionMaxCharCount,
		EMT_131,
		EstimateFormattedDescription,
		IfsRebrand,
		InvoiceFormattedText,
		Materials,
		MigrationJobTemplates,
		MultilineRichTextEditor,
		SmsManagement,
		ZenithTableListView,
		ImprovedMobileNavigation,
	}
}
