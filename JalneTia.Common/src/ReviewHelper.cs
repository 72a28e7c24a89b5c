namespace JalneTia
{
	public class ReviewHelper
	{
		/// <summary>
		/// Number of sesssions before we prompt the user for a review at the end of the session.
		/// </summary>
		static int NumberOfSessionsBeforePromptingForReview
		{
			get { return 50; }
		}

		/// <summary>
		/// Setups the flags for prompting to leave a review.
		/// </summary>
		public static void SetupCheckForReview()
		{
			// Update number of sessions and check for review.
			AppContext.Current.UserSettings.NumberOfSessions += 1;
			var numberOfSessions = AppContext.Current.UserSettings.NumberOfSessions;
			AppContext.Current.UserSettings.ShouldPromptForReview = AppContext.Current.UserSettings.ShouldPromptForReview || (numberOfSessions % NumberOfSessionsBeforePromptingForReview == 0);
		}

		/// <summary>
		/// Prompts the user to leave a app review.
		/// </summary>
		public static void PromptForReview()
		{
			// Clears the flag only after showing the prompt. The disable setting blocks the prompt
			// but leaves the flag set.
			if (AppContext.Current.UserSettings.ShouldPromptForReview && !AppContext.Current.UserSettings.DisablePromptForReview)
			{
				var service = ServiceManager.Current.StoreInteractionService;
				service.ShowReviewPrompt();
				AppContext.Current.UserSettings.ShouldPromptForReview = false;
			}
		}
	}
}
