/*
 * Edits a group of a quote's lines on a pushed screen; Edit shows an existing group, while AddNew
 * first creates one in the shared domain context and attaches it to the quote. Done validates the
 * group, tells the quote its group list changed, pops the screen and hands the group to the
 * callback. CancelAdd instead removes the group, notifies the quote and pops the screen without
 * calling back.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one group (section) of a quote's lines; the group is saved with the quote.
    /// </summary>
    public class EstimateLineGroupDetailViewModel : ViewModel
    {
        private EstimateLineGroupEntity _estimateLineGroup;
        public EstimateLineGroupEntity EstimateLineGroup
        {
            get => _estimateLineGroup;
            private set => SetProperty(ref _estimateLineGroup, value);
        }

        public bool IsNew { get; private set; }

        private Action<EstimateLineGroupEntity> _callback;

        public EstimateLineGroupDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        /// <summary>
        /// The callback gets the group once it is done.
        /// </summary>
        public void Edit(EstimateLineGroupEntity estimateLineGroup, Action<EstimateLineGroupEntity> callback)
        {
            EstimateLineGroup = estimateLineGroup;
            _callback = callback;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Adds a group after the quote's last one.
        /// </summary>
        public void AddNew(EstimateEntity estimate, Action<EstimateLineGroupEntity> callback)
        {
            IsNew = true;

            var group = new EstimateLineGroupEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.EstimateLineGroups.Add(group);
            group.Estimate = estimate;
            // DefaultIfEmpty yields 0 for a quote with no groups, so its first group gets sort
            // order 1, and existing sort orders 1 and 3 give 4.
            group.SortOrder = estimate.EstimateLineGroups.Select(g => g.SortOrder).DefaultIfEmpty().Max() + 1;

            Edit(group, callback);
        }

        public void Done()
        {
            if (!Validator.Validate(EstimateLineGroup))
                return;

            // Raised so views bound to the quote's group list pick up the new or edited group.
            EstimateLineGroup.Estimate?.RaisePropertyChanged(nameof(EstimateEntity.EstimateLineGroups));
            PopViewFromWorkspace(TransitionAnimation.Slide);
            _callback?.Invoke(EstimateLineGroup);
        }

        public void CancelAdd()
        {
            // The quote is read before the group is removed so it can still be notified
            // afterwards.
            var estimate = EstimateLineGroup.Estimate;
            MellatraDomainContext.Default.EstimateLineGroups.Remove(EstimateLineGroup);
            estimate?.RaisePropertyChanged(nameof(EstimateEntity.EstimateLineGroups));
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            return !EstimateLineGroup.IsAddedOrModified || Validator.Validate(EstimateLineGroup);
        }
    }
}
