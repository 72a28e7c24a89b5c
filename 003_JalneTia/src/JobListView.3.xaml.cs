using Microsoft.Maui.Controls.Xaml;
using JalneTia.Resources.Localization;
using Mellatra.Common.Extensions;
using Mellatra.Core.App;
using Mellatra.Core.Application;
using Mellatra.Core.Application.Common;
using Mellatra.Core.Application.Common.Extensions;
using Mellatra.Core.Application.Common.Services.PlatformIntegration;
using Mellatra.Core.Application.Common.Services.PlatformIntegration.Calls;
using Mellatra.Core.Application.Common.Services.Synchronization;
using Mellatra.Core.Application.Common.Services.Synchronization.BackgroundTask.WorkerRequest;
using Mellatra.Core.Application.Common.Services.Synchronization.BackgroundTask.WorkerRequest.RequestConstraint.DataConstraints;
using Mellatra.Core.Application.Common.Services.Synchronization.BackgroundTask.WorkerRequest.RequestConstraint.TimeConstraints;
using Mellatra.Core.Application.Common.Services.UserFeedback;
using Mellatra.Core.Application.Common.Services.UserFeedback.Analytics;
using Mellatra.Core.Application.Jobs;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Domain.Documents;
using Mellatra.Core.Domain.Documents.Enumerations;
using Mellatra.Core.Domain.Documents.Invoices;
using Mellatra.Core.Domain.Documents.Invoices.Enumerations;
using Mellatra.Core.Domain.Documents.Quotes;
using Mellatra.Core.Domain.Documents.Quotes.Enumerations;
using Mellatra.Core.Domain.Jobs;
using Mellatra.Core.Domain.Staff;
namespace JalneTia;

public partial class JobListView : MauiView<JobListViewModel>
{
	/// <summary>
	/// Names of list-item properties whose change can alter an item's height. They are plain
	/// strings the compiler never checks, so each must match its property name exactly; renaming a
	/// property without updating its entry here means a change to it is no longer counted among
	/// those that can resize an item.
	/// </summary>
	public static readonly string[] ResizableListItemPropertyNames = new string[5]
	{
		"IsNewCaption",
		"CustomerAndCustomerLocationCaption",
		"DetailCaption",
		"AppointmentCaption",
		"JobTimersRunningForCurrentStaffMember"
	};
}
