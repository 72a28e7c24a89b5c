/*
 * Builds the row template for the job list: each row is a JobListItemView wrapped in a ViewCell.
 * Most of its properties bind to fields of the row's JobEntity, while its selected key binds to
 * the enclosing JobListView's view model. Converters are looked up by key, first in this view's
 * resources and then in the application's.
 */
using Microsoft.Maui.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Jobs;

namespace JalneTia
{
    public partial class JobListView : MauiView<JobListViewModel>
    {
        private DataTemplate CreateJobItemTemplate()
        {
            // The factory runs for every cell the list creates, so each row gets its own view,
            // bindings and behavior instance.
            return new DataTemplate(() =>
            {
                var itemView = new JobListItemView();

                itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Microsoft.Maui.Controls.Binding(nameof(JobEntity.Id)));
                // This binding finds the nearest JobListView ancestor instead of using the row's
                // data context, so every row reads the same SelectedJobId.
                itemView.SetBinding(BaseListItemEntityView.SelectedKeyProperty, new Microsoft.Maui.Controls.Binding(
                    $"{nameof(ViewModel)}.{nameof(JobListViewModel.SelectedJobId)}",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(JobListView))));
                itemView.SetBinding(JobListItemView.JobNumberProperty, new Microsoft.Maui.Controls.Binding(nameof(JobEntity.IsNewCaption)));
                itemView.SetBinding(JobListItemView.CustomerInfoProperty, new Microsoft.Maui.Controls.Binding(nameof(JobEntity.CustomerAndCustomerLocationCaption)));
                itemView.SetBinding(JobListItemView.DetailProperty, new Microsoft.Maui.Controls.Binding(nameof(JobEntity.DetailCaption)));
                itemView.SetBinding(JobListItemView.QuickAppointmentDetailProperty, new Microsoft.Maui.Controls.Binding(nameof(JobEntity.AppointmentCaption)));
                // A missing key, or a resource that is not an IValueConverter, gives a null
                // converter, and the raw value is then bound unconverted.
                itemView.SetBinding(JobListItemView.IsJobTimerRunningProperty, new Microsoft.Maui.Controls.Binding(
                    nameof(JobEntity.JobTimersRunningForCurrentStaffMember),
                    converter: FindStaticResource("HasRunningJobTimers") as IValueConverter));
                itemView.SetBinding(JobListItemView.StatusBadgePropertiesProperty, new Microsoft.Maui.Controls.Binding(
                    nameof(JobEntity.JobStatus),
                    converter: FindStaticResource("JobStatusConverter") as IValueConverter));

                itemView.Behaviors.Add(new ResizeListItemBehavior()
                {
                    ResizablePropertyNames = ResizableListItemPropertyNames
                });

                return new ViewCell()
                {
                    View = itemView
                };
            });
        }

        /// <summary>
        /// Local resources win over application resources; null is returned when neither holds the
        /// key or no current application exists.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
