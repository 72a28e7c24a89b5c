/*
 * Sends each sign-in and device-verification step to the "Login" controller and returns the
 * server's typed result. Most requests carry the device description from
 * ServiceManager.DeviceService and the current UTC time. Some also read the login or session id
 * and the company from AppContext.Current, so those values must be in place before calling.
 * LoginWithSessionId works differently: it first stores the session id in a cookie and reports
 * through ExceptionHelper if the cookie cannot be read back. It then uses a call that returns the
 * failure reason beside the data.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;
using JalneTia.Common.Infrastructure.Network.Exceptions;
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia
{
    public class LoginRequests
    {
        public struct OperationNames
        {
            public const string LoginToCompanyWithStartupData = "LoginToCompanyWithStartupData";
            public const string ExtendSessionWithStartupData = "ExtendSessionWithStartupData";
            public const string LoginWithPinStartupData = "LoginWithPinStartupData";
            public const string SendPasswordResetEmail = "SendPasswordResetEmail";
            public const string SendDeviceAuthenticationCode = "SendDeviceAuthenticationCode";
            public const string VerifyDeviceAuthenticationCode = "VerifyDeviceAuthenticationCode";
            public const string TrustDevice = "TrustDevice";
            public const string RegisterDevice = "RegisterDevice";
            public const string ConvertToTrialAndExtendSessionWithStartupData = "ConvertToTrialAndExtendSessionWithStartupData";
        }

        /// <summary>
        /// The caller-built parameters object is sent as is, so its member names are the keys the
        /// server sees.
        /// </summary>
        public static async Task<LoginWithStartupData> Login(LoginRequestParams loginParams)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.LoginToCompanyWithStartupData,
                Parameters = loginParams,
            };

            return await JalneTiaServiceClient.InvokeRequest<LoginWithStartupData>(networkRequest);
        }

        public static async Task<(LoginWithStartupData, WebExceptionWithReasonText?)> LoginWithSessionId(string sessionId, string loginId)
        {
            ICookieService cookieService = AppContext.GetService<ICookieService>();
            // Save the SessionId in the cookie
            cookieService.SetSessionIdCookie(sessionId);

            // ShouldHandleException is false here, and the call below returns a tuple whose second
            // item is a WebExceptionWithReasonText, so the caller receives the failure reason
            // alongside the data.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.ExtendSessionWithStartupData,
                Parameters = new
                {
                    SessionID = sessionId,
                    LoginID = loginId,
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    RequestTime = DateTime.UtcNow
                },
                ShouldHandleException = false
            };

            // Resolve the cookie not set issue (e.g. Session has not expired but cookie has expired)
            if (string.IsNullOrEmpty(cookieService.GetSessionIdCookie()))
            {
                // Reading the cookie straight after setting it catches the case where the set did
                // not stick; for example, an empty sessionId reads back empty. The problem is only
                // reported: the method does not return, and the request below is still sent.
                ExceptionHelper.HandleException(new SessionIdentifierException("Cookie SessionId not set", sessionId, loginId));
            }

            return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<LoginWithStartupData>(networkRequest);
        }

        public static async Task<LoginWithStartupData> LoginWithPin(string userName, string pin)
        {
            // LoginID comes from the stored user settings rather than a parameter. CompanyId is
            // sent as null when no session is loaded, as after a logout, so building the request
            // does not throw in that state.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.LoginWithPinStartupData,
                Parameters = new
                {
                    UserName = userName,
                    LoginID = AppContext.Current.UserSettings.LoginID,
                    Pin = pin,
                    CompanyId = AppContext.Current.SessionInfo?.CompanyId, // When user logout user, sessioninfo is null
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    RequestTime = DateTime.UtcNow
                },
            };

            return await JalneTiaServiceClient.InvokeRequest<LoginWithStartupData>(networkRequest);
        }

        /// <summary>
        /// The declared result is bool?, so callers must allow for null as well as true and false.
        /// </summary>
        public static async Task<bool?> SendPasswordResetEmail(string emailAddress)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.SendPasswordResetEmail,
                Parameters = new { emailAddress },
            };

            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        public static async Task<DeviceVerificationCodeResult> SendVerificationCodeToPhone(string phoneNumberToVerify = null)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.SendDeviceAuthenticationCode,
            };

            // A null or empty number both select device authentication and send no PhoneNumber
            // member. Any other string asks for mobile number verification and sends that number.
            if (string.IsNullOrEmpty(phoneNumberToVerify))
            {
                networkRequest.Parameters = new
                {
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    VerificationType = VerificationType.DeviceAuthentication
                };
            }
            else
            {
                networkRequest.Parameters = new
                {
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    PhoneNumber = phoneNumberToVerify,
                    VerificationType = VerificationType.MobileNumberVerification
                };
            }

            return await JalneTiaServiceClient.InvokeRequest<DeviceVerificationCodeResult>(networkRequest);
        }

        /// <summary>
        /// With only a code given, this checks a device authentication code and leaves the company
        /// setting off. Pass MobileNumberVerification to confirm a code that
        /// SendVerificationCodeToPhone sent to a phone number.
        /// </summary>
        public static async Task<DeviceVerificationResult> VerifyDeviceAuthenticationCode(string code, VerificationType verificationType = VerificationType.DeviceAuthentication, bool turnOnDeviceAuthenticationForCompany = false)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.VerifyDeviceAuthenticationCode,
                Parameters = new
                {
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    VerificationType = verificationType,
                    Code = code,
                    RequestTime = DateTime.UtcNow,
                    TurnOnDeviceAuthenticationForCompany = turnOnDeviceAuthenticationForCompany
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<DeviceVerificationResult>(networkRequest);
        }

        public static async Task<TrustedDeviceResult> TrustDevice()
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.TrustDevice,
                Parameters = new
                {
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    RequestTime = DateTime.UtcNow
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<TrustedDeviceResult>(networkRequest);
        }

        public static async Task<LoginWithStartupData> ConvertToTrialAndExtendSessionWithStartupData(string loginId)
        {
            // Unlike LoginWithSessionId, the session id is taken from the stored user settings, so
            // it must already be saved there; only loginId comes from the caller.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Login",
                OperationName = OperationNames.ConvertToTrialAndExtendSessionWithStartupData,
                Parameters = new
                {
                    SessionID = AppContext.Current.UserSettings.SessionID,
                    LoginID = loginId,
                    DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
                    RequestTime = DateTime.UtcNow
                },
            };

            return await JalneTiaServiceClient.InvokeRequest<LoginWithStartupData>(networkRequest);
        }
    }
}
