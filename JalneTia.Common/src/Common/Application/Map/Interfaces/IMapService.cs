namespace JalneTia.Common.Application.Map.Interfaces;

using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Map.Models;

/// <summary>
/// With no argument, GetJobMapPinsAsync uses JobListFilter.Upcoming. GetJobMapPin returns null when
/// no job matches the id. The single pin lookup and both searches are synchronous, while the full
/// pin lists are asynchronous.
/// </summary>
public interface IMapService
{
	/// <summary>
	/// Gets all job map pins
	/// </summary>
	/// <returns>A collection of job map pins.</returns>
	Task<List<MapPinData>> GetJobMapPinsAsync(JobListFilter jobListFilter = JobListFilter.MyToday);

	/// <summary>
	/// Gets a single job's map pins.
	/// </summary>
	/// <param name="id">The id to search on.</param>
	/// <returns>The matching job map pin, otherwise <see langword="null"/>.</returns>
	MapPinData GetJobMapPin(Guid id);

	/// <summary>
	/// Gets all staff member map pins.
	/// </summary>
	/// <returns>A collection of staff member map pins.</returns>
	Task<List<MapPinData>> GetStaffMemberMapPinsAsync();

	/// <summary>
	/// Searches all StaffMembers based on the givenText.
	/// </summary>
	/// <returns>A collection of staff member based on search text.</returns>
	List<StaffMemberEntity> SearchStaffMembers(string searchText);

	/// <summary>
	/// Searches all Jobs based on the givenText.
	/// </summary>
	/// <returns>A collection of Jobs based on search text.</returns>
	List<JobEntity> SearchJobs(string searchText);

	/// <summary>
	/// Load Map Settings Data
	/// </summary>
	/// <returns>Return the MapSettingsData</returns>
	MapSettingsData LoadMapSettingsData();

	/// <summary>
	/// Save Map Settings Data.
	/// </summary>
	/// <param name="mapSettingsData">The map settings data.</param>
	void SaveMapSettingsData(MapSettingsData mapSettingsData);
}
