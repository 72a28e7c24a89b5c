/*
 * Adds to the partial job list view a shared, fixed list of five item property names that the name
 * marks as resizable.
 */
using Microsoft.Maui.Controls.Xaml;
using JalneTia.Resources.Localization;
using Mellatra.Core.Application;
using Mellatra.Core.Application.Common;
using Mellatra.Core.Application.Jobs;
using Mellatra.Core.Application.Jobs.Enumerations;
namespace JalneTia;

public partial class JobListView : MauiView<JobListViewModel>
{
	/// <summary>
	/// The declared size of five must equal the number of listed names, or the code does not
	/// compile.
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
