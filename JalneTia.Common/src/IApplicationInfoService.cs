namespace JalneTia
{
	public interface IApplicationInfoService
	{
		string AppVersion { get; }

		string BuildNumber { get; }

		bool IsApplicationActive { get; }

		/// <summary>
		/// Takes the required version as a string and reports whether the running app counts as
		/// current.
		/// </summary>
		bool IsVersionCurrent(string requiredVersion);

		/// <summary>
		/// The keys held in the app's own shared preference file.
		/// </summary>
		List<string> GetAllKeys();
	}
}
