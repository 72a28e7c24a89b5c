/*
 * Opens an editor page for one line group of a quote template, either an existing group through
 * Edit or a new one that AddNew creates, tracks in the shared domain context and attaches to the
 * template. Edit stores the group and the callback, then slides the page onto the workspace. The
 * page then ends through Done, Cancel or CancelAdd, and each of them slides it off again. Done
 * leaves only once the Validator accepts the group, and it notifies the template's group list
 * before handing the group to the callback. Cancel reverts the group's unsaved changes, while
 * CancelAdd removes a newly added group from the context.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one group (section) of a quote template's lines; the group is saved with the
    /// template.
    /// </summary>
    public class EstimateTemplateLineGroupDetailViewModel : ViewModel
    {
        private EstimateTemplateLineGroupEntity _estimateTemplateLineGroup;
        public EstimateTemplateLineGroupEntity EstimateTemplateLineGroup
        {
            get => _estimateTemplateLineGroup;
            // The setter is private and goes through SetProperty, so bindings are notified when
            // Edit swaps in a different group.
            private set => SetProperty(ref _estimateTemplateLineGroup, value);
        }

        /// <summary>
        /// Replaced on every Edit call; a null value means nobody is told when the edit completes.
        /// </summary>
        private Action<EstimateTemplateLineGroupEntity> _callback;

        public EstimateTemplateLineGroupDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        /// <summary>
        /// The callback, when given, gets the group once it is done.
        /// </summary>
        public void Edit(EstimateTemplateLineGroupEntity estimateTemplateLineGroup, Action<EstimateTemplateLineGroupEntity> callback)
        {
            EstimateTemplateLineGroup = estimateTemplateLineGroup;
            _callback = callback;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void AddNew(EstimateTemplateEntity estimateTemplate, Action<EstimateTemplateLineGroupEntity> callback)
        {
            // The new group's Id is generated here, and the group is added to the shared context's
            // set before it is linked to the template.
            var group = new EstimateTemplateLineGroupEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.EstimateTemplateLineGroups.Add(group);
            group.EstimateTemplate = estimateTemplate;
            // The new group sorts after all existing groups: the highest SortOrder plus one.
            // DefaultIfEmpty yields 0 for a template with no groups, so the first group gets 1.
            // With existing orders 1, 2 and 5, the new group gets 6.
            group.SortOrder = estimateTemplate.EstimateTemplateLineGroups.Select(g => g.SortOrder).DefaultIfEmpty().Max() + 1;

            Edit(group, callback);
        }

        public void Done()
        {
            // An invalid group keeps the page open and the callback is not run.
            if (!Validator.Validate(EstimateTemplateLineGroup))
                return;

            // Tells anything bound to the template's group list to refresh; a group with no
            // template skips this.
            EstimateTemplateLineGroup.EstimateTemplate?.RaisePropertyChanged(nameof(EstimateTemplateEntity.EstimateTemplateLineGroups));
            PopViewFromWorkspace(TransitionAnimation.Slide);
            // The callback runs after the page has been popped.
            _callback?.Invoke(EstimateTemplateLineGroup);
        }

        public void Cancel()
        {
            // Reverting restores the group's state in the context instead of removing it, which
            // suits a group that already existed.
            MellatraDomainContext.Default.RevertEntity(EstimateTemplateLineGroup);
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void CancelAdd()
        {
            // The template is read before the group leaves the set, so it can still be notified
            // afterwards.
            var template = EstimateTemplateLineGroup.EstimateTemplate;
            MellatraDomainContext.Default.EstimateTemplateLineGroups.Remove(EstimateTemplateLineGroup);
            template?.RaisePropertyChanged(nameof(EstimateTemplateEntity.EstimateTemplateLineGroups));
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Dismissal is allowed straight away for an unchanged group. An added or modified
            // group may be dismissed only if it validates; otherwise false keeps the page open.
            return !EstimateTemplateLineGroup.IsAddedOrModified || Validator.Validate(EstimateTemplateLineGroup);
        }
    }
}
