/*
 * Builds the activity history for one entity. LoadData fills ActivityItems either from a server
 * request or, for jobs, from a single local "job created" entry read from the domain context. Both
 * paths go through the ActivityItems setter, which drops PayPal webhook events when payments are
 * unavailable and orders the rest newest first. IsRefreshing is set for the length of a load so a
 * refresh control bound to RefreshCommand can show progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia {
    public class ActivityLogViewModel : ViewModel {
        readonly IFeatureAccessService _featureAccessService;
        Guid _entityId;
        EntityType _entityType;
        ICommand? _refreshCommand;
        bool _isRefreshing;

        /// <summary>
        /// Created on first access and then reused; each run performs a full LoadData.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ??= new Command(async () => await LoadData());

        public bool IsRefreshing {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        List<EntityEventLogData> _activityItems = new();

        public List<EntityEventLogData> ActivityItems {
            get => _activityItems;
            set {
                // Incoming lists are filtered and re-sorted on every assignment, so callers may
                // pass unsorted server data; ToList means the stored list is a new list, not the
                // caller's instance.
                var payments = AppContext.Current.SystemOptions.ArePaymentsAvailable();

                var modifiedActivityItems = payments ? value : value
                    .Where(eeld => eeld.EventTypeEnum != EntityEventType.PaypalWebhookReceived)
                    .Where(eeld => eeld.EventTypeEnum != EntityEventType.PaypalWebhookAction)
                    .Where(eeld => eeld.EventTypeEnum != EntityEventType.PaypalWebhookError);

                var events = modifiedActivityItems
                    .OrderByDescending(e => e.CreatedOnUTC)
                    .ToList();

                SetProperty(ref _activityItems, events);
            }
        }

        public bool CanShowUserInfo => _featureAccessService.IsStaffActivityHistoryAvailable();

        public ActivityLogViewModel(IWorkspace workspace, Guid entityId, EntityType entityType) : base(workspace) {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _entityId = entityId;
            _entityType = entityType;
        }

        public async Task LoadData() {
            IsRefreshing = true;

            // Jobs skip the server request; LoadJobData is synchronous, so the flag can be cleared
            // straight after it.
            if (_entityType == EntityType.Job) {
                LoadJobData();
                IsRefreshing = false;
                return;
            }

            var entityListData = await SystemRequests.GetEntityListLogData(_entityId, _entityType);

            // A null response leaves the previous items in place.
            if (entityListData != null) {
                ActivityItems = entityListData.EntityEventLogs;
            }

            IsRefreshing = false;
        }

        void LoadJobData() {
            var job = MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.Id == _entityId);
            // An unknown job id leaves ActivityItems unchanged.
            if (job == null) {
                return;
            }

            // The creator is found by comparing staff full names with the job's CreatedBy text;
            // with no match the entry carries Guid.Empty.
            var createdBy = (MellatraDomainContext.Default.StaffMembers.FirstOrDefault(s => s.FullName.Equals(job.CreatedBy)))?.Id ?? Guid.Empty;

            ActivityItems = new()
            {
                new EntityEventLogData
                {
                    IsSuccess = true,
                    EntityEventTypeDescription = AppStrings.JobCreated,
                    CreatedOn = job.CreatedOn,
                    CreatedBy = createdBy
                }
            };
        }
    }
}
