namespace JalneTia
{
    /// <summary>
    /// Contains the logic for the EstimateLineDetail that will be used to add/edit miscellaneous estimate lines.
    /// </summary>
    public class MiscEstimateLineDetailViewModel : EstimateLineDetailBaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Uses the base view model behaviour as it is, with no extra logic for miscellaneous
        /// lines.
        /// </summary>
        public MiscEstimateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        #endregion

        /// <summary>
        /// Tip for the first quote's line; the view sets which field it points at.
        /// </summary>
        public UserCoachMark CreateHighLightCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.Hightlight,
            ScreenName = ScreenName,
            SurpressionKey = UserCoachmarkKeys.FirstNewQuote
        };
    }
}
