/*
 * Sends invoice, estimate, purchase-order, form, job service report and job-related emails by
 * building a NetworkRequest, invoking it through INetworkService and turning the response into an
 * EmailResult. Most senders build an anonymous parameter object that adds the current staff
 * member's user name and email and passes the message through EmailHelper.SanitizeAndEmbedInBody.
 * The form and service-report senders send the caller's params object as the whole payload. On
 * success, invoice and estimate responses carry detail data that is attached to
 * MellatraDomainContext.Default. The company's custom-email permission is checked with the server
 * and, once true, kept on the shared CompanyInfo.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.Email.Models;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace JalneTia.Common.Application.Email
{
    public class EmailService : IEmailService
    {
        /// <summary>
        /// Set once in the constructor; staff member and company data are read through these
        /// providers at each call, not stored here.
        /// </summary>
        INetworkService networkService;
        ICompanyInfoProvider companyInfoProvider;
        ICurrentStaffMemberProvider currentStaffMemberProvider;

        public EmailService(INetworkService networkService, ICompanyInfoProvider companyInfoProvider, ICurrentStaffMemberProvider currentStaffMemberProvider)
        {
            this.networkService = networkService;
            this.companyInfoProvider = companyInfoProvider;
            this.currentStaffMemberProvider = currentStaffMemberProvider;
        }

        /// <summary>
        /// Reads the flag held on the provider's current CompanyInfo, without any network call.
        /// </summary>
        public bool CanSendCustomEmail => this.companyInfoProvider.CompanyInfo.CanSendCustomEmail;

        /// <summary>
        /// Both properties dereference StaffMember, so building any request that uses them requires
        /// a current staff member.
        /// </summary>
        private string CurrentStaffMemberUserName => this.currentStaffMemberProvider.StaffMember.UserName;

        private string CurrentStaffMemberEmail => this.currentStaffMemberProvider.StaffMember.Email;

        /// <summary>
        /// Returns at once when the cached flag is already true; otherwise it asks the server and,
        /// only on a true answer, writes true back into the shared CompanyInfo. A false or failed
        /// answer is not cached, so the next call asks again.
        /// </summary>
        public async Task<bool> GetCanSendCustomEmailAsync()
        {
            if (this.CanSendCustomEmail) return true;

            var canSendCustomEmail = await GetCanSendCustomEmail();

            if (!canSendCustomEmail) return false;

            this.companyInfoProvider.CompanyInfo.CanSendCustomEmail = true;
            return true;
        }

        public async Task<EmailResult> SendInvoiceAsync(Guid invoiceId, IEmailParams emailParams)
        {
            // Attachments is turned into an array with ToArray, so emailParams.Attachments must
            // not be null.
            var request = new NetworkRequest
            {
                ControllerName = "Invoice",
                OperationName = "EmailInvoice",
                Parameters = new
                {
                    invoiceId = invoiceId,
                    staffMemberName = CurrentStaffMemberUserName,
                    staffMemberEmail = CurrentStaffMemberEmail,
                    to = emailParams.To,
                    toOptions = emailParams.ToOptions,
                    cc = emailParams.CC,
                    bcc = emailParams.BCC,
                    subject = emailParams.Subject,
                    message = EmailHelper.SanitizeAndEmbedInBody(emailParams.Message),
                    attachments = emailParams.Attachments.ToArray(),
                    emailSenderAcopy = emailParams.EmailSenderACopy,
                    showPaymentCCButtonOnEmail = emailParams.ShowPaymentCCButtonOnEmail,
                    markAsSent = emailParams.MarkAsSent
                }
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<InvoiceDetailData, dynamic>(request);

            // The detail data is attached only when the call succeeded and a body came back; a
            // failed call returns its error without touching the domain context.
            if (networkResponse.IsSuccessStatusCode && networkResponse.ResponseBody is not null)
            {
                networkResponse.ResponseBody.AttachToDomainContext(MellatraDomainContext.Default);
            }

            // Success mirrors the response's success status, and ErrorMessage is passed through
            // from the response unchanged.
            return new EmailResult
            {
                Success = networkResponse.IsSuccessStatusCode,
                ErrorMessage = networkResponse.ErrorMessage
            };
        }

        /// <summary>
        /// Same flow as SendInvoiceAsync against Estimate/EmailEstimate, with EstimateDetailData as
        /// the body and no payment-button option.
        /// </summary>
        public async Task<EmailResult> SendEstimateAsync(Guid estimateId, IEmailParams emailParams)
        {
            var request = new NetworkRequest
            {
                ControllerName = "Estimate",
                OperationName = "EmailEstimate",
                Parameters = new
                {
                    estimateId = estimateId,
                    staffMemberName = CurrentStaffMemberUserName,
                    staffMemberEmail = CurrentStaffMemberEmail,
                    to = emailParams.To,
                    toOptions = emailParams.ToOptions,
                    cc = emailParams.CC,
                    bcc = emailParams.BCC,
                    subject = emailParams.Subject,
                    message = EmailHelper.SanitizeAndEmbedInBody(emailParams.Message),
                    attachments = emailParams.Attachments.ToArray(),
                    emailSenderAcopy = emailParams.EmailSenderACopy,
                    markAsSent = emailParams.MarkAsSent
                }
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<EstimateDetailData, dynamic>(request);

            if (networkResponse.IsSuccessStatusCode && networkResponse.ResponseBody is not null)
            {
                networkResponse.ResponseBody.AttachToDomainContext(MellatraDomainContext.Default);
            }

            return new EmailResult
            {
                Success = networkResponse.IsSuccessStatusCode,
                ErrorMessage = networkResponse.ErrorMessage
            };
        }

        /// <summary>
        /// The params object is sent whole, with no staff fields added and no sanitising done here;
        /// the response body is not used.
        /// </summary>
        public async Task<EmailResult> SendFormAsync(IFormEmailParams emailParams)
        {
            var request = new NetworkRequest
            {
                ControllerName = "Form",
                OperationName = "SendFormEmail",
                Parameters = emailParams
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<dynamic, dynamic>(request);

            return new EmailResult
            {
                Success = networkResponse.IsSuccessStatusCode,
                ErrorMessage = networkResponse.ErrorMessage
            };
        }

        /// <summary>
        /// Unlike the invoice and estimate senders, no toOptions or markAsSent is sent, and the
        /// response body is not attached anywhere.
        /// </summary>
        public async Task<EmailResult> SendPurchaseOrderAsync(Guid purchaseOrderId, IEmailParams emailParams)
        {
            var request = new NetworkRequest
            {
                ControllerName = "PurchaseOrder",
                OperationName = "EmailPurchaseOrder",
                Parameters = new
                {
                    purchaseOrderId = purchaseOrderId,
                    staffMemberName = CurrentStaffMemberUserName,
                    staffMemberEmail = CurrentStaffMemberEmail,
                    to = emailParams.To,
                    cc = emailParams.CC,
                    bcc = emailParams.BCC,
                    subject = emailParams.Subject,
                    message = EmailHelper.SanitizeAndEmbedInBody(emailParams.Message),
                    attachments = emailParams.Attachments.ToArray(),
                    emailSenderAcopy = emailParams.EmailSenderACopy
                }
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<dynamic, dynamic>(request);

            return new EmailResult
            {
                Success = networkResponse.IsSuccessStatusCode,
                ErrorMessage = networkResponse.ErrorMessage
            };
        }

        /// <summary>
        /// As with SendFormAsync, the caller's params object is the entire payload and only the
        /// status and error message are returned.
        /// </summary>
        public async Task<EmailResult> SendJobServiceReportAsync(IJobServiceReportEmailParams emailParams)
        {
            var request = new NetworkRequest
            {
                ControllerName = "JobServiceReport",
                OperationName = "SendJobServiceReportEmail",
                Parameters = emailParams
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<dynamic, dynamic>(request);

            return new EmailResult
            {
                Success = networkResponse.IsSuccessStatusCode,
                ErrorMessage = networkResponse.ErrorMessage
            };
        }

        /// <summary>
        /// Calls SendEmail with a null jobId and the SendEmail operation.
        /// </summary>
        public async Task<EmailResult> SendEmailAsync(IEmailParams emailParams)
        {
            return await SendEmail(null, emailParams, "SendEmail");
        }

        public async Task<EmailResult> SendJobEmailAsync(Guid jobId, IEmailParams emailParams)
        {
            return await SendEmail(jobId, emailParams, "SendJobEmail");
        }

        public async Task<EmailResult> SendJobFinancialReportAsync(Guid jobId, IEmailParams emailParams)
        {
            return await SendEmail(jobId, emailParams, "EmailJobFinancialReport");
        }

        public async Task<EmailResult> SendJobsheetReportAsync(Guid jobId, IEmailParams emailParams)
        {
            return await SendEmail(jobId, emailParams, "EmailJobsheetReport");
        }

        /// <summary>
        /// Shared body for the four Job-controller senders; only the operation name and the
        /// optional jobId differ, and jobId is sent as null when absent.
        /// </summary>
        private async Task<EmailResult> SendEmail(
            Guid? jobId,
            IEmailParams emailParams,
            string emailOperationName)
        {
            var request = new NetworkRequest
            {
                ControllerName = "Job",
                OperationName = emailOperationName,
                Parameters = new
                {
                    jobId = jobId,
                    staffMemberName = CurrentStaffMemberUserName,
                    staffMemberEmail = CurrentStaffMemberEmail,
                    to = emailParams.To,
                    cc = emailParams.CC,
                    bcc = emailParams.BCC,
                    subject = emailParams.Subject,
                    message = EmailHelper.SanitizeAndEmbedInBody(emailParams.Message),
                    attachments = emailParams.Attachments.ToArray(),
                    emailSenderAcopy = emailParams.EmailSenderACopy
                }
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<dynamic, dynamic>(request);

            return new EmailResult
            {
                Success = networkResponse.IsSuccessStatusCode,
                ErrorMessage = networkResponse.ErrorMessage
            };
        }

        /// <summary>
        /// Asks System/GetCanSendCustomEmail with a GET request and no parameters.
        /// </summary>
        private async Task<bool> GetCanSendCustomEmail()
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "System",
                OperationName = "GetCanSendCustomEmail",
                RequestMethod = HttpMethod.Get
            };

            var networkResponse = await networkService.InvokeNetworkRequestAsync<dynamic, dynamic>(networkRequest);

            // A non-success status reads as false; on success the dynamic body is converted
            // straight to bool, so the endpoint must return a boolean.
            if (!networkResponse.IsSuccessStatusCode) return false;

            return (bool)networkResponse.ResponseBody;
        }
    }
}
