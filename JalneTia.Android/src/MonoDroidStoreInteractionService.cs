using Android.Content;

namespace JalneTia
{
    /// <summary>
    /// Stand-in for the Play Store's in-app review: the review prompt opens the app's store listing,
    /// where the user can rate it.
    /// </summary>
    public class MonoDroidStoreInteractionService : IStoreInteractionService
    {
        private readonly Context _context;

        public MonoDroidStoreInteractionService(Context context)
        {
            _context = context;
        }

        public void ShowReviewPrompt()
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + _context.PackageName));
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
