/*
 * Callback receiving the email modes for invoices, estimates, job service reports and forms.
 */
namespace JalneTia;

public delegate void DeliveryMethodCallback(CustomerEmailMode invoiceEmailMode, CustomerEmailMode estimateEmailMode, CustomerEmailMode jobServiceReportEmailMode, CustomerEmailMode formEmailMode);
