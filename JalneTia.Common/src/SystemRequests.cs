/*
 * Builds and sends the client's system, signup, dashboard, staff-member and event-log calls. Each
 * static method fills a NetworkRequest with a controller name, an operation name from
 * OperationNames and, where needed, parameters. It then hands the request to
 * JalneTiaServiceClient.InvokeRequest and returns the result, either a bool from the untyped
 * overload or a typed payload. Several methods read signed-in state from AppContext.Current (login
 * id, company id, staff member) and the device client type from ServiceManager, so they only work
 * once that state has been filled in. The class keeps no state of its own.
 */
#pragma warning disable 1591

using Mellatra;
using Mellatra.Core.Infrastructure.Network.Request;

using JalneTia.Common.Application.Company.Models;

namespace JalneTia
{
    public class SystemRequests
    {
        /// <summary>
        /// Holds the operation-name strings sent with each request. The string value, not the
        /// constant's name, goes into OperationName, so renaming a constant changes nothing on the
        /// wire but changing its value sends a different operation.
        /// </summary>
        public struct OperationNames
        {
            public const string EndSession = "EndSession";
            public const string GetStartupData = "GetStartupData";
            public const string UserAuthenticated = "UserAuthenticated";
            public const string SetPinForLogin = "SetPinForLogin";            
            public const string GetCompanyStaffLocationInfo = "GetCompanyStaffLocationInfo";
            /// <summary>
            /// The value differs from the constant's name: ChangePassword below sends
            /// "ChangePassword" through this constant, while ChangeCurrentPassword uses its own
            /// string.
            /// </summary>
            public const string ChangeTemporaryPassword = "ChangePassword";
            public const string ChangeSessionCompany = "ChangeSessionCompany";
            public const string SetAdditionalData = "SetAdditionalData";
            public const string CreateTrial = "CreateTrial";
            public const string GetDashboardData = "GetDashboardData";
            public const string UpdateStaffMemberDeviceTypeAndToken = "UpdateStaffMemberDeviceTypeAndToken";
            public const string GetEntityEventLogList = "GetEntityEventLogList";
            public const string RemoveOtherTrustedDevices = "RemoveOtherTrustedDevices";
            public const string ResetDeviceAuthentication = "ResetDeviceAuthentication";
            public const string ChangeCurrentPassword = "ChangeCurrentPassword";
            /// <summary>
            /// The value spells Signup with a lower-case u, unlike the constant's name; the string
            /// is what is sent, so keep it as it is when editing.
            /// </summary>
            public const string GetSignUpData = "GetSignupData";
            public const string GetGDPRConsentInfo = "GetGDPRConsentInfo";
            public const string UpdateGDPRConsentInfo = "UpdateGDPRConsentInfo";
            public const string Currencies = "Currencies";
            public const string TimeZones = "TimeZones";
            public const string DeleteAccount = "DeleteAccount";
        }

        /// <summary>
        /// Sends EndSession with no parameters and passes on the bool from the untyped
        /// InvokeRequest overload.
        /// </summary>
        public static async Task<bool> Logout()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.EndSession                
            };

            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }        

        /// <summary>
        /// Sends the session's login id, this device's client type and the UTC time taken when the
        /// request is built, and reads the response as StartupData. SessionInfo must already hold a
        /// login id.
        /// </summary>
        public static async Task<StartupData> GetStartupData()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.GetStartupData,
                Parameters = new { loginId = AppContext.Current.SessionInfo.LoginId, deviceType = ServiceManager.DeviceService.DeviceInfo.ClientType, utcTime = DateTime.UtcNow }
            };
            return await JalneTiaServiceClient.InvokeRequest<StartupData>(networkRequest);
        }

        /// <summary>
        /// Sends UserAuthenticated with no parameters, so nothing from AppContext is read here, and
        /// returns the bool from InvokeRequest as is.
        /// </summary>
        public static async Task<bool> CheckIfAuthenticated()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.UserAuthenticated
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// Only the company's Id is sent, under companyId; a null company throws
        /// NullReferenceException before any request is made.
        /// </summary>
        public static async Task<bool> ChangeSessionCompany(CompanyInfo company)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.ChangeSessionCompany,
                Parameters = new { companyId = company.Id }
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// The caller's object is sent whole as the parameters instead of being wrapped, so its own
        /// members make up the payload.
        /// </summary>
        public static async Task<AdditionalSignupInfoResult> SetAdditionalData(SignUpAdditionalData signUpAdditionalData)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.SetAdditionalData,
                Parameters = signUpAdditionalData
            };
            
            return await JalneTiaServiceClient.InvokeRequest<AdditionalSignupInfoResult>(networkRequest);
        }

        /// <summary>
        /// Goes to the Signup controller, passes the caller's parameters straight through and sets
        /// NumberOfAttempts to one, limiting the call to a single attempt, where the other requests
        /// here leave it at its default.
        /// </summary>
        public static async Task<CompanyCreationResult> CreateTrial(object parameters)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "Signup",
                OperationName = OperationNames.CreateTrial,
                Parameters = parameters,
                NumberOfAttempts = 1
            };
            return await JalneTiaServiceClient.InvokeRequest<CompanyCreationResult>(networkRequest);
        }

        /// <summary>
        /// One of four requests in this class that set RequestMethod to Get explicitly; the rest
        /// leave NetworkRequest's default method.
        /// </summary>
        public static async Task<SignUpData> GetSignUpData(string languageCode)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "Signup",
                OperationName = OperationNames.GetSignUpData,
                RequestMethod = HttpMethod.Get,
                Parameters = new { languageCode = languageCode }
            };

            return await JalneTiaServiceClient.InvokeRequest<SignUpData>(networkRequest);
        }

        /// <summary>
        /// Reads CompanyId.Value, so it throws InvalidOperationException when the session has no
        /// company id; a session company must be set first.
        /// </summary>
        public static async Task<GDPRConsentInfo> GetGDPRConsentInfo()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "Signup",
                OperationName = OperationNames.GetGDPRConsentInfo,
                RequestMethod = HttpMethod.Get,
                Parameters = new { companyId = AppContext.Current.SessionInfo.CompanyId.Value }
            };

            return await JalneTiaServiceClient.InvokeRequest<GDPRConsentInfo>(networkRequest);
        }

        /// <summary>
        /// Sends the consent object itself as the parameters with the default method, unlike the
        /// Get request above that reads the same type.
        /// </summary>
        public static async Task<bool> UpdateGDPRConsentInfo(GDPRConsentInfo gDPRConsentInfo)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "Signup",
                OperationName = OperationNames.UpdateGDPRConsentInfo,
                Parameters = gDPRConsentInfo
            };
            
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// Pairs the session's login id with the pin; pin is typed object and goes into the payload
        /// unchanged.
        /// </summary>
        public static async Task<bool> SetPinForLogin(object pin)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.SetPinForLogin,
                Parameters = new { loginId = AppContext.Current.SessionInfo.LoginId, pin = pin }
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// Parameters is the bare staff member id rather than an anonymous object, so the id is the
        /// whole payload; AppContext.Current.StaffMember must be set.
        /// </summary>
        public static async Task<DashboardData> GetDashboardData()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "Dashboard",
                OperationName = OperationNames.GetDashboardData,
                Parameters = AppContext.Current.StaffMember.Id
            };

            return await JalneTiaServiceClient.InvokeRequest<DashboardData>(networkRequest);
        }
        
        /// <summary>
        /// Has the same CompanyId.Value precondition as GetGDPRConsentInfo; the response is read as
        /// a list of LoginLocationInfo.
        /// </summary>
        public static async Task<List<LoginLocationInfo>> GetCompanyStaffLocationInfo()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.GetCompanyStaffLocationInfo,
                Parameters = new { companyId = AppContext.Current.SessionInfo.CompanyId.Value }
            };
            
            return await JalneTiaServiceClient.InvokeRequest<List<LoginLocationInfo>>(networkRequest);
        }

        /// <summary>
        /// Sends the current staff member id, this device's client type and the new token in one
        /// request, so type and token are updated together.
        /// </summary>
        public static async Task<bool> UpdateStaffMemberDeviceAndToken(string newDeviceToken)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "StaffMember",
                OperationName = OperationNames.UpdateStaffMemberDeviceTypeAndToken,
                Parameters = new { staffMemberId = AppContext.Current.StaffMember.Id, deviceType = ServiceManager.DeviceService.DeviceInfo.ClientType, deviceToken = newDeviceToken }
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// Uses the ChangeTemporaryPassword operation, whose value is "ChangePassword". Only the
        /// login id and new password go out, with no current password, unlike
        /// ChangeCurrentPassword.
        /// </summary>
        public static async Task<bool> ChangePassword(string newPassword)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.ChangeTemporaryPassword,
                Parameters = new { loginId = AppContext.Current.SessionInfo.LoginId, newPassword = newPassword }
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// The enum is cast to int, so its numeric value, not its name, is sent as eventEntityType.
        /// </summary>
        public static async Task<EntityEventLogListData> GetEntityListLogData(Guid entityId, EntityType eventEntityType)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "EntityEventLog",
                OperationName = OperationNames.GetEntityEventLogList,
                Parameters = new { entityId = entityId, eventEntityType = (int)eventEntityType }
            };
            return await JalneTiaServiceClient.InvokeRequest<EntityEventLogListData>(networkRequest);
        }

        /// <summary>
        /// Sends no parameters; nothing identifying this device is added here.
        /// </summary>
        public static async Task<bool> RemoveOtherTrustedDevices()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.RemoveOtherTrustedDevices
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// The Guid itself is the payload, as with GetDashboardData, and it comes from the caller
        /// rather than the session's staff member.
        /// </summary>
        public static async Task<bool> ResetDeviceAuthentication(Guid staffMemberId)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.ResetDeviceAuthentication,
                Parameters = staffMemberId
            };
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }     

        /// <summary>
        /// Both passwords go out with no login id, and the result is read as a ResultWithError
        /// instead of a bool.
        /// </summary>
        public static async Task<ResultWithError> ChangeCurrentPassword(string currentPassword, string newPassword)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "System",
                OperationName = OperationNames.ChangeCurrentPassword,
                Parameters = new { currentPassword = currentPassword, newPassword = newPassword }
            };
            return await JalneTiaServiceClient.InvokeRequest<ResultWithError>(networkRequest);
        }

        /// <summary>
        /// Returns the client's task directly without async/await, so no extra state machine is
        /// built; callers await the same task InvokeRequest produced.
        /// </summary>
        public static Task<List<SystemCurrencyEntity>> GetSystemCurrencies()
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "System",
                OperationName = OperationNames.Currencies,
                RequestMethod = HttpMethod.Get,
            };

            return JalneTiaServiceClient.InvokeRequest<List<SystemCurrencyEntity>>(networkRequest);
        }

        /// <summary>
        /// Built the same way as GetSystemCurrencies: a parameterless Get whose task is returned
        /// without awaiting.
        /// </summary>
        public static Task<List<SystemTimeZoneEntity>> GetSystemTimeZones()
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "System",
                OperationName = OperationNames.TimeZones,
                RequestMethod = HttpMethod.Get,
            };

            return JalneTiaServiceClient.InvokeRequest<List<SystemTimeZoneEntity>>(networkRequest);
        }

        /// <summary>
        /// Like Logout, carries no parameters and returns the untyped bool result.
        /// </summary>
        public static async Task<bool> DeleteAccount()
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "System",
                OperationName = OperationNames.DeleteAccount,
            };

            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }
    }
}
