/*
 * Drives the detail screen for an estimate template: loading its data, starting a new one,
 * cancelling, deleting, and opening child editors for lines, line groups and notes.
 * GetTemplateDetail fetches the template's data and attaches it to MellatraDomainContext.Default.
 * The other methods edit, revert or delete the template through that same shared context. Cancel
 * reverts the set returned by GetEntitiesToSave, while DoDelete walks the template's child
 * collections before saving. Line editors report back through AfterCloseEstimateTemplateLineView
 * so that a parent view can refresh.
 */
using System;
using System.Threading.Tasks;

using Mellatra.Core;
using AppStringsLoc.Locales;
using System.Linq;
using System.Collections.Generic;
using Mellatra.Core.Domain;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class EstimateTemplateDetailViewModel : ItemTemplateDetailViewModel <EstimateTemplateEntity, EstimateEntity> 
    {
        #region Events
        /// <summary>
        /// Raised after Closing the EstimateLineTemplateView, hooked up to parent TemplateView for refresh.
        /// </summary>
        public event EventHandler AfterCloseEstimateTemplateLineView;
        public event EventHandler EstimateTemplateReloaded;
        #endregion

        #region Construction
        /// <summary>
        /// The optional list is passed to the base class; Cancel and DoDelete remove the template
        /// from it through TemplateList when one was given, and skip that step when it is null.
        /// </summary>
        public EstimateTemplateDetailViewModel(IWorkspace workspace, EstimateEntity parent, FastObservableCollection<EstimateTemplateEntity> _list = null)
            : base(workspace, parent, _list)
        {
        }
        #endregion
        #region Overrides
        /// <summary>
        /// The default navigation key for the template.
        /// </summary>
        public override PageNavigationKey? NavigationKey
        {
            get { return PageNavigationKey.Estimates;}
        }
        /// <summary>
        /// Gets a value indicating whether this instance should pop view to workspace (the invoices screen) when a save OR delete OR cancel successfully completes.
        /// </summary>
        public virtual bool PopViewFromWorkspaceWhenDone { get { return true; } }

        public TaxCalculationMethod[] TaxCalculationMethods
        {
            get { return TaxCalculationMethod.All; }
        }

        /// <summary>
        /// Returns false in two cases: a login-type view model reached the top of the stack while
        /// the request was awaited, or the request yielded null, which is reported as a deleted
        /// object. The data has been attached to the domain context only when this returns true.
        /// </summary>
        protected override async Task<bool> GetTemplateDetail(EstimateTemplateEntity estimateTemplate)
        {
            ShowBusyIndicator();

            var estimateTemplateData = await TemplatesRequests.GetEstimateTemplateDetailData(estimateTemplate);
            // This check comes after the await so it sees any login-type view model pushed while
            // the request ran; this path hides the busy indicator but does not call
            // EndLoadingAnalytics.
            if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
            {
                HideBusyIndicator();
                return false;
            }
            
            if (estimateTemplateData == null)
            {
                // Two formats are nested: the template type name fills ItemTemplate, and that text
                // in turn fills ObjectDeletedError.
                var message = String.Format(AppStrings.ObjectDeletedError,
                                String.Format(AppStrings.ItemTemplate, TemplateHelpers.TemplateType(typeof(EstimateTemplateEntity))));
                await AlertAsync(message);
                HideBusyIndicator();
                EndLoadingAnalytics();
                return false;
            }

            // Attaching to MellatraDomainContext.Default puts the loaded entities in the same
            // context that Cancel reverts and GetEntitiesToSave searches.
            estimateTemplateData.AttachToDomainContext(MellatraDomainContext.Default);

            HideBusyIndicator();
            EndLoadingAnalytics();
            return true;
        }
           

        /// <summary>
        /// The helper builds the template, adds it to the domain context, and copies details from
        /// BaseEntity when that is set; Edit is awaited with isNewTemplate before the template is
        /// returned to the caller.
        /// </summary>
        public async Task<EstimateTemplateEntity> AddNew(string templateName)
        {
            var template = EstimateTemplateHelper.CreateNewEstimateTemplate(templateName, BaseEntity);
            await Edit(template, isNewTemplate: true);
            return template;
        }

        public void Cancel()
        {
            // The state is read before anything is reverted, so a template that was never saved is
            // still recognised as added; it is then taken out of the list and its view is closed.
            var isAdd = Template.EntityState == EntityState.Added;

            if (isAdd)
            {
                TemplateList?.Remove(Template);
            }

            ShowBusyIndicator(AppStrings.Cancelling);

            // The revert runs on the main thread after a 100 ms sleep on a new thread, so the busy
            // indicator set just above is shown before that work starts.
            InvokeOnNewThread(() =>
            {
                ServiceManager.ThreadingService.Sleep(100);
                InvokeOnMainThread(() => {
                    MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
                    // A template that was being added closes its view even when
                    // PopViewFromWorkspaceWhenDone is overridden to return false.
                    if (PopViewFromWorkspaceWhenDone|| isAdd)
                    {
                        CloseView(TransitionAnimation.Slide);
                    }
                    HideBusyIndicator();
                    RaiseCancelled();
                });
            });
        }
        public void AddNewEstimateTemplateLine()
        {
            var estimateLineTemplateVM = new EstimateTemplateLineDetailViewModel(Workspace);
            // The subscription is removed again in HandleAfterCloseView, so each line editor
            // opened here forwards its close once.
            estimateLineTemplateVM.AfterCloseView += HandleAfterCloseView;
            estimateLineTemplateVM.AddNew(Template);
        }
        public void EditEstimateTemplateLine(EstimateTemplateLineEntity estimateTemplateLine)
        {    
            var estimateLineTemplateVM = new EstimateTemplateLineDetailViewModel(CurrentWorkspace);
            estimateLineTemplateVM.AfterCloseView += HandleAfterCloseView;
            estimateLineTemplateVM.Edit(estimateTemplateLine);
        }
        public void EditEstimateTemplateLineGroup(EstimateTemplateLineGroupEntity estimateTemplateLineGroup)
        {
            var estimateTemplateLineGroupVM = new EstimateTemplateLineGroupDetailViewModel(CurrentWorkspace);
            estimateTemplateLineGroupVM.Edit(estimateTemplateLineGroup, null);
        }
        public void AddNewEstimateTemplateNote()
        {
            var estimateNoteDetailViewModel = new EstimateTemplateNoteDetailViewModel(CurrentWorkspace);
            estimateNoteDetailViewModel.AddNew(Template);
        }
        public void EditEstimateTemplateNote(EstimateTemplateNoteEntity estimateTemplateNote)
        {
            var estimateTemplateNoteVM = new EstimateTemplateNoteDetailViewModel(CurrentWorkspace);
            estimateTemplateNoteVM.Edit(estimateTemplateNote); ;
        }

        /// <summary>
        /// Unsubscribes from the closing editor before forwarding, so each open-and-close of a line
        /// editor produces exactly one AfterCloseEstimateTemplateLineView.
        /// </summary>
        private void HandleAfterCloseView(object sender, EventArgs e)
        {
            (sender as EstimateTemplateLineDetailViewModel).AfterCloseView -= HandleAfterCloseView;
            RaiseAfterCloseEstimateLineView();
        }

        private void RaiseAfterCloseEstimateLineView()
        {
            AfterCloseEstimateTemplateLineView?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Children are removed from their context sets before the template itself, and everything
        /// is then saved with a single DoSave call. Deleted is raised only when that save reports
        /// success; the template stays out of TemplateList either way.
        /// </summary>
        protected override async Task DoDelete()
        {
            //Get relationships deleted
            RemoveEstimateTemplateLines();
            RemoveEstimateTemplateLineGroups();
            RemoveEstimateTemplateBOMLines();
            RemoveEstimateTemplateTaxTotals();
            RemoveEstimateTemplateNotes();

            MellatraDomainContext.Default.EstimateTemplates.Remove(Template);
            TemplateList?.Remove(Template);

            var result = await DoSave(true);
            if(result)
            {
                RaiseDeleted();
            }
        }

        /// <summary>
        /// Removes the notes first, then the note attachments held on the template itself, each
        /// from its own context set.
        /// </summary>
        private void RemoveEstimateTemplateNotes()
        {
            // ToList takes a copy, so the loop does not enumerate a collection that the removals
            // may change; the other Remove methods below use the same pattern.
            var templateNotes = Template.EstimateTemplateNotes.ToList();
            foreach (var templateNote in templateNotes)
            {
                MellatraDomainContext.Default.EstimateTemplateNotes.Remove(templateNote);
            }

            var templateAttachments = Template.EstimateTemplateNoteAttachments.ToList();
            foreach (var templateAttachment in templateAttachments)
            {
                MellatraDomainContext.Default.EstimateTemplateNoteAttachments.Remove(templateAttachment);
            }
        }

        private void RemoveEstimateTemplateTaxTotals()
        {
            var templateTaxTotals = Template.EstimateTemplateTaxTotals.ToList();
            foreach (var templateTaxTotal in templateTaxTotals)
            {
                MellatraDomainContext.Default.EstimateTemplateTaxTotals.Remove(templateTaxTotal);
            }
        }

        private void RemoveEstimateTemplateBOMLines()
        {
            var templateBOMLines = Template.EstimateTemplateBOMLines.ToList();
            foreach (var templateBOMLine in templateBOMLines)
            {
                MellatraDomainContext.Default.EstimateTemplateBOMLines.Remove(templateBOMLine);
            }
        }

        private void RemoveEstimateTemplateLineGroups()
        {
            var templateLineGroups = Template.EstimateTemplateLineGroups.ToList();
            foreach (var templateLineGroup in templateLineGroups)
            {
                MellatraDomainContext.Default.EstimateTemplateLineGroups.Remove(templateLineGroup);
            }
        }

        private void RemoveEstimateTemplateLines()
        {
            var templateLines = Template.EstimateTemplateLines.ToList();
            foreach (var templateLine in templateLines)
            {
                MellatraDomainContext.Default.EstimateTemplateLines.Remove(templateLine);
            }
        }

        /// <summary>
        /// Collects the dirty entities related to Template through the EstimateTemplateId key;
        /// Cancel reverts exactly this set.
        /// </summary>
        protected override IEnumerable<Entity> GetEntitiesToSave()
        {
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(Template, "EstimateTemplateId");
        }
        #endregion
    }
}
