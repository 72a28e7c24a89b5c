/*
 * Android application entry point. On creation it publishes itself as a static singleton, runs
 * service setup through the shared AppContext with an empty registration callback, and attaches
 * Raygun crash reporting. It also stores a staff member's login id as plain text in a file under
 * the personal folder and reads it back. It hands out the shared main view model, or a fresh one
 * when none is set, and asks the location service to refresh its authorization and tracking mode.
 */
using System;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Java.Security;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;
using DrasaTix.CommandWorkflow;
using DrasaTix.JobSafety;
using ModernHttpClient;
using Android.Widget;
using Android.Content;
using Android.OS;
using Xamarin.Essentials;
using Android.Content.PM;
using AndroidX.Core.Content;
using static Android.Manifest;
using Microsoft.Extensions.DependencyInjection;

namespace JalneTia
{
	[Application(Debuggable = false)]
	public class App : Application
	{
		public static App Current { get; private set; }

		private readonly string _logTag = "Application";

		protected App(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();

			// Current is assigned before service setup, so code reached during setup or later can
			// find this instance through it.
			Current = this;

			AppContext.Current.SetupServices(AddServices);

			SetupRaygun();
		}

		private void SetupRaygun()
		{
			RaygunClient.Attach("YOUR_RAYGUN_API_KEY");
		}

		private static void AddServices(IServiceCollection services)
		{
		}

		/// <summary>
		/// FileMode.Create creates or truncates the file, so each call replaces the previous id,
		/// written as the Guid's default hyphenated string.
		/// </summary>
		public void SaveStaffMemberLoginIdToConf(Guid staffMemberId)
		{
			string confFilePath = GetConfFilePath();

			using (FileStream filestream = File.Open(confFilePath, FileMode.Create, FileAccess.Write))
			using (StreamWriter streamWriter = new StreamWriter(filestream))
			{
				streamWriter.Write(staffMemberId);
			}
		}

		/// <summary>
		/// Throws if the file does not exist (File.OpenText) or its text does not parse as a Guid,
		/// an empty file included, so an id must have been saved first.
		/// </summary>
		public Guid GetStaffMemberLoginIdFromConf()
		{
			string confFilePath = GetConfFilePath();

			string staffMemberId = string.Empty;

			using (StreamReader r = File.OpenText(confFilePath))
			{
				staffMemberId = r.ReadToEnd();
			}

			return Guid.Parse(staffMemberId);
		}

		public MainViewModel RetrieveMainViewModel()
		{
			// When the context or its view model is not set, a new MainViewModel is returned that
			// is not stored in AppContext, so changes to it are not shared.
			if (AppContext.Current == null || AppContext.Current.MainViewModel == null) return new MainViewModel();

			return AppContext.Current.MainViewModel;
		}

		private static string GetConfFilePath()
		{
			var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

			var confFilePath = System.IO.Path.Combine(path, "mellatraStaffMember.conf");
			return confFilePath;
		}

		public void UpdateLocationServiceTrackingMethod()
		{
			// The cast gives null when the location service is not a MonoDroidLocationService, and
			// then both calls are skipped; authorization is refreshed first, then the mode.
			var service = ServiceManager.Current.LocationService as MonoDroidLocationService;
			service?.RefreshLocationAuthorization();

			service?.UpdateLocationServiceMode();
		}
	}
}
