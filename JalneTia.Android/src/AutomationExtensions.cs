using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Automation ids for UI tests: on Android a test finds a view by its content description.
    /// </summary>
    public static class AutomationExtensions
    {
        public static void SetAutomationId(this View view, string automationId)
        {
            view.ContentDescription = automationId;
        }

        /// <summary>
        /// Returns the view itself, so it can be set inside a constructor or initializer chain.
        /// </summary>
        public static T SetAutomationIdForView<T>(this T view, string automationId) where T : View
        {
            view.SetAutomationId(automationId);
            return view;
        }

        /// <summary>
        /// A view that is not made yet, such as a section's hidden secondary button, is passed over.
        /// </summary>
        public static void SetAutomationReference(this View view, string automationReference)
        {
            view?.SetAutomationId(automationReference);
        }

        public static TableViewListSection SetAutomationIdForAddButton(this TableViewListSection section, string automationId)
        {
            section.AddButtonAutomationId = automationId;
            return section;
        }
    }
}
