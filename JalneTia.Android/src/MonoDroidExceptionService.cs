/*
 * Connects the app to the Raygun crash reporter. The constructor hooks the client's sending event
 * and records the app version. Each outgoing report then gets tags, user custom data, any extra
 * data set through SetCustomDataForException and the user action log. The attach and detach
 * methods switch the reported identity between the logged-in user and an anonymous user.
 */
using System.Collections.Generic;
using Android.Content.PM;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;
using System.Linq;
using Exception = System.Exception;

namespace JalneTia
{
	public class MonoDroidExceptionService : IExceptionService
	{
		private MainActivity _mainActivity;
		private Dictionary<string, string> _extraCustomData = new Dictionary<string, string>();

		public MonoDroidExceptionService(MainActivity mainActivity)
		{
			_mainActivity = mainActivity;
			SetupRaygunClient();
			SetAppVersionNumber();
		}

		private void SetupRaygunClient()
		{
			RaygunClient.Current.SendingMessage += BeforeSendingExceptionMessage;
		}

		/// <summary>
		/// Runs for each report the shared client sends, after the exception is captured and before
		/// it goes out.
		/// </summary>
		private void BeforeSendingExceptionMessage( object sender, RaygunSendingMessageEventArgs e )
		{
			e.Message.Details.Tags = ExceptionHelper.AddCustomTags(e.Message?.Details?.Tags?.ToList());
			var customData = ExceptionHelper.GetUserCustomData();
			foreach ( var item in _extraCustomData )
			{
				// Dictionary.Add throws ArgumentException when an extra key already exists in the
				// user custom data.
				customData.Add( item.Key, item.Value );
			}
			var actionLog = UserActionLog.Instance.PrintLog();
			if ( !string.IsNullOrEmpty( actionLog ) )
			{
				// The action log is added only when it is not empty.
				customData.Add( $"{nameof( UserActionLog )}", actionLog );
			}

			e.Message.Details.UserCustomData = customData;
		}

		public void AttachUserInfoToException()
		{
			var sessionInfo = AppContext.Current.SessionInfo;
			// With no session, the report falls back to an anonymous identity.
			if ( sessionInfo == null )
			{
				DetachUserInfoFromException();
				return;
			}
			
			var message = new RaygunIdentifierMessage( sessionInfo.LoginId.ToString() )
			{
				Identifier = sessionInfo.LoginId.ToString(),
				IsAnonymous = false
			};
			RaygunClient.Current.UserInfo = message;
		}

		public void DetachUserInfoFromException()
		{
			var message = new RaygunIdentifierMessage( "Anonymous user" )
			{
				IsAnonymous = true
			};
			RaygunClient.Current.UserInfo = message;
		}

		public void SetCustomDataForException( Dictionary<string, string> customData )
		{
			// Replaces any earlier extra data. The dictionary is kept by reference, so later
			// changes to it show up in later reports.
			_extraCustomData = customData;
		}

		public void SendExceptionInBackground( Exception exception )
		{
			// Reports sent this way are tagged StaffBackground.
			var exceptionTags = new List<string>
			{
				ExceptionTags.StaffBackground.ToString()
			};
			RaygunClient.Current.SendInBackground( exception, exceptionTags );
		}

		public void SetAppVersionNumber()
		{
			// Uses the VersionName of the installed package.
			RaygunClient.Current.ApplicationVersion = _mainActivity.PackageManager.GetPackageInfo( _mainActivity.PackageName, 0 ).VersionName;
		}
	}
}
