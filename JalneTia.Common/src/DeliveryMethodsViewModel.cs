/*
 * Edits the four customer email delivery modes (invoice, estimate, job service report and form) on
 * a page pushed onto the workspace. Edit pushes the view and loads the current modes. SaveCommand
 * pops the view and returns the four modes through the callback given to the constructor. Whether
 * the forms and job service report choices are available is read from IFeatureAccessService.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Mellatra.Core.Application.FeatureAccess.Interfaces;

using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class DeliveryMethodsViewModel : ViewModel
    {
        /// <summary>
        /// Resolved from AppContext in the constructor; both availability properties query it again
        /// on every read.
        /// </summary>
        private readonly IFeatureAccessService _featureAccessService;
        private bool _canUpdate;
        private CustomerEmailMode _invoiceEmailMode;
        private CustomerEmailMode _estimateEmailMode;
        private CustomerEmailMode _jobServiceReportEmailMode;
        private CustomerEmailMode _formEmailMode;

        public bool CanUpdate
        {
            get => _canUpdate;
            set => SetProperty(ref _canUpdate, value);
        }

        public CustomerEmailMode InvoiceEmailMode
        {
            get => _invoiceEmailMode;
            set
            {
                if (!Equals(_invoiceEmailMode, value))
                    SetProperty(ref _invoiceEmailMode, value);
            }
        }

        public CustomerEmailMode EstimateEmailMode
        {
            get => _estimateEmailMode;
            set
            {
                if (!Equals(_estimateEmailMode, value))
                    SetProperty(ref _estimateEmailMode, value);
            }
        }

        public CustomerEmailMode JobServiceReportEmailMode
        {
            get => _jobServiceReportEmailMode;
            set
            {
                if (!Equals(_jobServiceReportEmailMode, value))
                    SetProperty(ref _jobServiceReportEmailMode, value);
            }
        }

        public CustomerEmailMode FormEmailMode
        {
            get => _formEmailMode;
            set
            {
                if (!Equals(_formEmailMode, value))
                    SetProperty(ref _formEmailMode, value);
            }
        }

        public ICommand SaveCommand { get; }

        /// <summary>
        /// Fetched once per instance from GetAllEmailModes and offered as the options for all four
        /// mode pickers.
        /// </summary>
        public IList<CustomerEmailMode> CustomerEmailModes { get; } = CustomerEmailMode.GetAllEmailModes();

        /// <summary>
        /// Computed on every read and never raised as changed, so bindings see only the value at
        /// the time they read it.
        /// </summary>
        public bool CanAccessForms
        {
            get { return _featureAccessService.IsFormsAndCertificatesAvailable(); }
        }

        public bool IsJobServiceReportsAvailable
        {
            get { return _featureAccessService.IsJobServiceReportsAvailable(); }
        }

        public DeliveryMethodsViewModel(IWorkspace workspace, DeliveryMethodCallback saveCallback)
            : base(workspace)
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            // The view is popped before the callback runs. A null callback only closes the page.
            // Values go back in the order invoice, estimate, job service report, form.
            SaveCommand = new Command(() =>
            {
                PopViewFromWorkspace(TransitionAnimation.Slide);
                saveCallback?.Invoke(InvoiceEmailMode, EstimateEmailMode, JobServiceReportEmailMode, FormEmailMode);
            });
        }

        /// <summary>
        /// The view is pushed before the values are assigned, and each assignment raises its own
        /// change notification.
        /// </summary>
        public void Edit(bool canUpdate, CustomerEmailMode invoiceEmailMode, CustomerEmailMode estimateEmailMode, CustomerEmailMode jobServiceReportEmailMode, CustomerEmailMode formEmailMode)
        {
            PushViewOnToWorkspace(TransitionAnimation.Slide);

            CanUpdate = canUpdate;
            InvoiceEmailMode = invoiceEmailMode;
            EstimateEmailMode = estimateEmailMode;
            JobServiceReportEmailMode = jobServiceReportEmailMode;
            FormEmailMode = formEmailMode;
        }
    }
}
