/*
 * Collects a template name on a pushed screen, then builds the template and its detail editor, and
 * hands over to that editor. TTemplateType picks a job, quote or invoice template, and any type
 * other than job or quote takes the invoice branch. AddNewTemplate must run first to show the
 * screen. CreateTemplate swaps the screen for the detail editor.
 */
using System;

namespace JalneTia
{
    /// <summary>
    /// Asks for the name of a new job, quote or invoice template, creates it (from the parent item
    /// when there is one) and opens it in its template detail.
    /// </summary>
    public class NewItemTemplateViewModel<TTemplateType, TEntity> : ViewModel
        where TTemplateType : Entity, IItemTemplate where TEntity : Entity
    {
        private readonly TEntity _parent;
        private readonly FastObservableCollection<TTemplateType> _templateList;
        private string _templateName;

        /// <summary>
        /// Public fields the caller sets before CreateTemplate; they are attached to the detail
        /// editor's TemplateAdded and Cancelled events, and the cancel one also fires when the name
        /// screen itself is cancelled.
        /// </summary>
        public EventHandler PassThroughCancelAction;
        public EventHandler PassThroughTemplateAddedAction;

        public NewItemTemplateViewModel(IWorkspace workspace) : this(workspace, null, null)
        {
        }

        public NewItemTemplateViewModel(IWorkspace workspace, TEntity parent, FastObservableCollection<TTemplateType> templateList) : base(workspace)
        {
            _parent = parent;
            _templateList = templateList;
        }

        public string TemplateType => TemplateHelpers.TemplateType(typeof(TTemplateType));

        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.TemplateName))]
        public string TemplateName
        {
            get => _templateName;
            set => SetProperty(ref _templateName, value);
        }

        public void AddNewTemplate()
        {
            // With an overdue subscription an alert is shown and the name screen never opens.
            if (AlertIfCurrentCompanySubscriptionOverdue())
            {
                return;
            }

            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void CancelCreateTemplate()
        {
            PopViewFromWorkspace(TransitionAnimation.Slide);
            PassThroughCancelAction?.Invoke(this, EventArgs.Empty);
        }

        public async void CreateTemplate()
        {
            // A failed validation returns early and leaves the name screen open for correction.
            if (!Validator.Validate(this))
            {
                return;
            }

            var (template, detail) = CreateTemplateAndDetail(TemplateName.Trim());
            if (PassThroughTemplateAddedAction != null)
                detail.TemplateAdded += PassThroughTemplateAddedAction;
            if (PassThroughCancelAction != null)
                detail.Cancelled += PassThroughCancelAction;

            // The name screen is popped without animation before the detail opens, so the detail
            // takes its place rather than stacking on top of it.
            PopViewFromWorkspace(TransitionAnimation.None);
            await detail.Edit(template, true);
        }

        private (TTemplateType, ItemTemplateDetailViewModel<TTemplateType, TEntity>) CreateTemplateAndDetail(string name)
        {
            // The branch is chosen by the run-time type, so the results are held as object and
            // cast to the generic types on return; the parent and list are cast with as, which
            // gives null when they don't match the chosen type.
            object template;
            object detail;
            if (typeof(TTemplateType) == typeof(JobTemplateEntity))
            {
                template = JobTemplateHelper.CreateNewJobTemplate(name, _parent as JobEntity);
                detail = new JobTemplateDetailViewModel(Workspace, _parent as JobEntity, _templateList as FastObservableCollection<JobTemplateEntity>);
            }
            else if (typeof(TTemplateType) == typeof(EstimateTemplateEntity))
            {
                template = EstimateTemplateHelper.CreateNewEstimateTemplate(name, _parent as EstimateEntity);
                detail = new EstimateTemplateDetailViewModel(Workspace, _parent as EstimateEntity, _templateList as FastObservableCollection<EstimateTemplateEntity>);
            }
            else
            {
                template = InvoiceTemplateHelper.CreateNewInvoiceTemplate(name, _parent as InvoiceEntity);
                detail = new InvoiceTemplateDetailViewModel(Workspace, _parent as InvoiceEntity, _templateList as FastObservableCollection<InvoiceTemplateEntity>);
            }

            return ((TTemplateType)template, (ItemTemplateDetailViewModel<TTemplateType, TEntity>)detail);
        }
    }
}
