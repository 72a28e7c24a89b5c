// Stands in for the API server's controllers: sign-in and sessions, start-up data, the generic
// submit-changes store, and the list, search, detail, numbering, recent-notes, delete and file
// operations of the app's *Requests classes, all answered from the company's stored entities.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        private readonly Store _store;
        private readonly Dictionary<string, Func<Call, object>> _handlers;

        /// <summary>Operations answered before a session exists.</summary>
        private static readonly HashSet<string> Public = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Login/LoginToCompanyWithStartupData", "Login/LoginWithPinStartupData", "Login/ExtendSessionWithStartupData",
            "Login/SendPasswordResetEmail", "Signup/GetSignupData", "Signup/CreateTrial"
        };

        /// <summary>
        /// Detail answers whose list of these documents is a nested list object ({"Jobs": [...], "TotalJobs": n}).
        /// </summary>
        private static readonly Dictionary<string, string[]> NestedLists = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["Customer"] = new[] { "Jobs", "Invoices", "Estimates" },
            ["Job"] = new[] { "Invoices", "Estimates", "PurchaseOrders", "SupplierInvoices" },
            ["Supplier"] = new[] { "PurchaseOrders", "SupplierInvoices" },
        };

        public Operations(Store store)
        {
            _store = store;
            _handlers = new Dictionary<string, Func<Call, object>>(StringComparer.OrdinalIgnoreCase)
            {
                ["Login/LoginToCompanyWithStartupData"] = Login,
                ["Login/LoginWithPinStartupData"] = LoginWithPin,
                ["Login/ExtendSessionWithStartupData"] = ExtendSession,
                ["Login/ConvertToTrialAndExtendSessionWithStartupData"] = ConvertToTrial,
                ["Login/RegisterDevice"] = RegisterDevice,
                ["Login/TrustDevice"] = TrustDevice,
                ["Login/SendPasswordResetEmail"] = SendPasswordResetEmail,
                ["Login/SendDeviceAuthenticationCode"] = SendDeviceCode,
                ["Login/VerifyDeviceAuthenticationCode"] = VerifyDeviceCode,
                ["System/ResetDeviceAuthentication"] = ResetDeviceAuthentication,
                ["System/RemoveOtherTrustedDevices"] = RemoveOtherTrustedDevices,
                ["System/GetStartupData"] = c => StartupData(c.Company, c.Session.LoginId),
                ["System/UserAuthenticated"] = c => true,
                ["System/EndSession"] = EndSession,
                ["System/ChangeSessionCompany"] = ChangeSessionCompany,
                ["System/SetPinForLogin"] = SetPin,
                ["System/ChangePassword"] = ChangePassword,
                ["System/ChangeCurrentPassword"] = ChangeCurrentPassword,
                ["System/GetCompanyStaffLocationInfo"] = c => c.Company.Locations.Values.ToList(),
                ["Mapping/UpdateStaffMemberLocation"] = UpdateLocation,
                ["System/Currencies"] = c => c.Company.All("SystemCurrencyEntity").ToList(),
                ["System/TimeZones"] = c => c.Company.All("SystemTimeZoneEntity").ToList(),
                ["System/GetCanSendCustomEmail"] = c => !IsTrialOver(c.Company),
                ["Dashboard/GetDashboardData"] = Dashboard,
                ["Invoice/ApproveInvoice"] = c => Approve(c, "InvoiceEntity", ApprovedInvoiceStatus),
                ["JobServiceReport/ApproveJobServiceReport"] = c => Approve(c, "JobServiceReportEntity", ApprovedJobServiceReportStatus),
                ["Form/ApproveForm"] = c => Approve(c, "FormEntity", ApprovedFormStatus),
                ["Form/MarkAsSent"] = MarkFormAsSent,
                ["JobServiceReport/CopyAttachments"] = CopyAttachments,
                ["SubmitChanges/SubmitChanges"] = SubmitChanges,
                ["Supplier/SearchSuppliers"] = c => ((JArray)List(c, "SupplierEntity", 50)["Suppliers"]),
                ["Task/GetTaskList"] = TaskList,
                ["Task/GetTaskDetail"] = c => TaskItem(c.Company, c.Company.Find("TaskItemEntity", c.Id("task"))),
                ["Task/CompleteTask"] = c => SetTaskCompleted(c, DateTime.UtcNow.ToString("s")),
                ["Task/UnCompleteTask"] = c => SetTaskCompleted(c, null),
                ["Attachment/UploadTemporaryFile"] = UploadTemporaryFile,
                ["Attachment/DownloadAttachment"] = DownloadAttachment,
                ["Estimate/GetNextEstimateNumberVersion"] = NextEstimateVersion,
                ["Schedule/GetScheduleItems"] = ScheduleItems,
                ["Schedule/GetUnconfirmedScheduleItems"] = UnconfirmedScheduleItems,
                ["Job/GetRecurringJobsForScheduler"] = RecurringJobsForScheduler,
                ["Timesheets/GetTimesheetDataForStaffMemberAndDateRange"] = TimesheetEntries,
                ["Invoice/GetPaymentLinks"] = PaymentLinks,
                ["Invoice/EmailInvoice"] = c => EmailDocument(c, "InvoiceEntity", "IsSentToCustomer"),
                ["Estimate/EmailEstimate"] = c => EmailDocument(c, "EstimateEntity", "IsSentToCustomer"),
                ["PurchaseOrder/EmailPurchaseOrder"] = c => EmailDocument(c, "PurchaseOrderEntity", "IsSentToSupplier"),
                ["Form/SendFormEmail"] = c => EmailDocument(c, "FormEntity", "IsSentToCustomer"),
                ["JobServiceReport/SendJobServiceReportEmail"] = c => EmailDocument(c, "JobServiceReportEntity", "IsSentToCustomer"),
                ["Signup/GetSignupData"] = SignupData,
                ["Signup/CreateTrial"] = CreateTrial,
                ["Signup/GetGDPRConsentInfo"] = GdprConsentInfo,
                ["Signup/UpdateGDPRConsentInfo"] = UpdateGdprConsentInfo,
                ["System/SetAdditionalData"] = SetAdditionalData,
                ["Enquiry/GetNewEnquiryNumber"] = NewEnquiry,
                ["Connection/GetConnections"] = Connections,
                ["Product/GetDefaultSupplierProductLists"] = DefaultSupplierProductLists,
                ["Form/GenerateNewFormTemplate"] = GenerateNewFormTemplate,
                ["Enquiry/GetEnquiryList"] = EnquiryList,
                ["Enquiry/MatchCustomer"] = MatchCustomer,
                ["Mapping/SearchForAddress"] = SearchForAddress,
                ["SupplierInvoice/GetDuplicateSupplierInvoice"] = DuplicateSupplierInvoice,
                ["Product/GetProductGroups"] = c => List(c, "ProductGroupEntity", 20),
                ["Product/GetProductsForGroup"] = c => List(c, "ProductEntity", 20, p => p.Value<string>("ProductGroupId") == c.Text("Id")),
                ["BOM/GetBOMGroups"] = c => List(c, "BOMGroupEntity", 20),
                ["BOM/GetKitsForGroup"] = c => List(c, "BOMEntity", 20, b => b.Value<string>("BOMGroupId") == c.Text("Id")),
                ["DocumentPreview/OnboardingInvoice"] = c => OnboardingDocument(c, "Invoice"),
                ["DocumentPreview/OnboardingEstimate"] = c => OnboardingDocument(c, "Estimate"),
                ["DocumentPreview/PreviewInvoice"] = ThemePreview,
                ["DocumentPreview/PreviewEstimate"] = ThemePreview,
                ["DocumentPreview/PreviewJobServiceReport"] = ThemePreview,
                ["Schedule/GetScheduleItemById"] = ScheduleItemById,
                ["Schedule/AcceptScheduleItem"] = c => AnswerScheduleItem(c, AcceptedScheduleItemStatus),
                ["Schedule/DeclineScheduleItem"] = c => AnswerScheduleItem(c, DeclinedScheduleItemStatus),
                ["Schedule/CustomerAppointmentNotification"] = CustomerAppointmentNotification,
                ["Connection/RemoveConnection"] = RemoveConnection,
                ["Connection/AcceptInvite"] = AcceptInvite,
                ["Job/ShareJobDetails"] = ShareJobDetails,
                ["Job/SendEmail"] = JobEmail,
                ["Job/SendJobEmail"] = JobEmail,
                ["Job/EmailJobFinancialReport"] = JobEmail,
                ["Job/EmailJobsheetReport"] = JobEmail,
                ["Mapping/GetAddressLocation"] = GetAddressLocation,
                ["Attachment/GetAttachmentInfo"] = AttachmentInfo,
                ["Form/UploadFormAttachment"] = UploadFormAttachment,
                ["Form/DownloadFormAttachment"] = DownloadFormAttachment,
                ["StaffMember/GetStaffMembersList"] = StaffMembersList,
                ["System/DeleteAccount"] = DeleteAccount,
            };
        }

        public async Task Handle(HttpContext http)
        {
            var call = await Call.Read(http);
            var name = call.Controller + "/" + call.Operation;
            object result;
            lock (_store.Sync)
            {
                if (!Public.Contains(name) && !Authenticate(call))
                {
                    result = Reply.Error(401);
                }
                else
                {
                    var handler = _handlers.GetValueOrDefault(name) ?? Generic(call);
                    if (handler == null)
                    {
                        Console.WriteLine($"ApiServer: no handler for {http.Request.Method} {name}");
                        result = Reply.Error(404, new { ErrorMessage = $"{name} is not served by this stand-in." });
                    }
                    else
                    {
                        result = handler(call);
                        if (call.Changed)
                        {
                            _store.Save();
                        }
                    }
                }
            }

            var reply = result as Reply ?? new Reply { Body = result };
            http.Response.StatusCode = reply.Status;
            if (call.Session != null && call.SessionId != Guid.Empty)
            {
                http.Response.Cookies.Append("SessionId", call.SessionId.ToString(), new CookieOptions { Path = "/", HttpOnly = true });
            }
            if (reply.File != null)
            {
                http.Response.ContentType = reply.ContentType ?? "application/octet-stream";
                http.Response.Headers.ContentDisposition = $"attachment; filename=\"{reply.FileName}\"";
                await http.Response.Body.WriteAsync(reply.File);
            }
            else if (reply.Body != null)
            {
                http.Response.ContentType = "application/json";
                await http.Response.WriteAsync(JsonConvert.SerializeObject(reply.Body));
            }
        }

        /// <summary>
        /// The session named by the SessionId cookie, when it has not expired.
        /// </summary>
        private bool Authenticate(Call call)
        {
            if (!Guid.TryParse(call.Http.Request.Cookies["SessionId"], out var sessionId)
                || !_store.Data.Sessions.TryGetValue(sessionId, out var session) || session.ExpiresOn < DateTime.UtcNow
                || !_store.Data.Companies.TryGetValue(session.CompanyId, out var company))
            {
                return false;
            }
            call.Session = session;
            call.SessionId = sessionId;
            call.Company = company;
            return true;
        }

        /// <summary>
        /// Operations named after the entity they serve: Get{X}List, Search{X}s, Get{X}Detail,
        /// GetNew{X}Number, Return{X}Number, GetRecent{X}Notes, Delete{X}, Print{X}, Preview{X}, MarkAsPrinted.
        /// </summary>
        private Func<Call, object> Generic(Call call)
        {
            var op = call.Operation;
            string Between(string prefix, string suffix) =>
                op.StartsWith(prefix) && op.EndsWith(suffix) && op.Length > prefix.Length + suffix.Length ? op[prefix.Length..^suffix.Length] : null;
            string Type(string name) => name == null ? null : name == "Kit" ? "BOMEntity" : name + "Entity";

            if (Type(Between("Get", "List")) is string listType)
            {
                return c => List(c, listType, 20);
            }
            if (Type(Between("Search", "s")) is string searchType)
            {
                return c => List(c, searchType, 50);
            }
            if (Type(Between("Get", "Detail") ?? Between("Get", "DetailData")) is string detailType)
            {
                return c => Detail(c, detailType, c.Id(detailType[..^6]));
            }
            if (op == "MarkAsPrinted")
            {
                return c => Detail(c, call.Controller + "Entity", c.Id());
            }
            if ((Between("GetNew", "Number") ?? (op == "GetReportNumber" ? "JobServiceReport" : null)) is string numbered)
            {
                return c => NextNumber(c, numbered);
            }
            if ((Between("Return", "Number") ?? (op == "RevertReportNumber" ? "JobServiceReport" : null)) is string returned)
            {
                return c => ReturnNumber(c, returned);
            }
            if (Between("GetRecent", "Notes") is string noted)
            {
                return c => RecentNotes(c, (noted.EndsWith("Note") ? noted : noted + "Note") + "Entity");
            }
            if (Type(Between("Delete", "")) is string deleteType)
            {
                return c => Delete(c, deleteType);
            }
            if (Between("Print", "") != null || Between("Preview", "") != null)
            {
                return c => Document(c, call.Controller + "Entity", op.StartsWith("Preview"));
            }
            return null;
        }

        // Sign-in and sessions

        private object Login(Call call)
        {
            var login = _store.FindLogin(call.Text("Username"));
            if (login == null || !login.CompanyIds.Any(IsLive))
            {
                return new { SessionInfo = new { IsAuthenticated = false } };
            }
            if (login.LockedUntil > DateTime.UtcNow)
            {
                return Locked(login);
            }
            if (!_store.CheckPassword(login, call.Text("Password")))
            {
                call.Changed = true;
                if (++login.FailedAttempts >= 5)
                {
                    login.FailedAttempts = 0;
                    login.LockedUntil = DateTime.UtcNow.AddMinutes(5);
                    return Locked(login);
                }
                return new { SessionInfo = new { IsAuthenticated = false } };
            }
            login.FailedAttempts = 0;
            login.LockedUntil = null;
            return StartSession(call, login, CompanyOf(call, login));
        }

        private static object Locked(LoginRecord login)
        {
            return new { SessionInfo = new { IsAuthenticated = false, IsLockedOut = true, LockoutTime = LockoutMinutes(login) } };
        }

        private static int LockoutMinutes(LoginRecord login) => (int)Math.Ceiling((login.LockedUntil.Value - DateTime.UtcNow).TotalMinutes);

        private object LoginWithPin(Call call)
        {
            var login = Guid.TryParse(call.Text("LoginID"), out var loginId) ? _store.Data.Logins.GetValueOrDefault(loginId) : _store.FindLogin(call.Text("UserName"));
            if (login?.LockedUntil > DateTime.UtcNow)
            {
                return Locked(login);
            }
            if (login?.PinHash == null || login.PinHash != Store.HashSecret(login.Salt, call.Text("Pin")) || !login.CompanyIds.Any(IsLive))
            {
                return new { SessionInfo = new { IsAuthenticated = false } };
            }
            return StartSession(call, login, CompanyOf(call, login));
        }

        private object ExtendSession(Call call)
        {
            var sessionText = call.Text("SessionID") ?? call.Http.Request.Cookies["SessionId"];
            if (!Guid.TryParse(sessionText, out var sessionId) || !_store.Data.Sessions.TryGetValue(sessionId, out var session)
                || session.ExpiresOn < DateTime.UtcNow || session.LoginId.ToString() != call.Text("LoginID"))
            {
                return Reply.Error(401);
            }
            session.ExpiresOn = DateTime.UtcNow.AddDays(30);
            call.Changed = true;
            call.Session = session;
            call.SessionId = sessionId;
            return LoginResult(_store.Data.Logins[session.LoginId], _store.Data.Companies[session.CompanyId], sessionId, session);
        }

        /// <summary>
        /// A freemium company (SubscriptionType 4) starts the trial a sign-up gets, as long, unpaid; any other
        /// company is refused.
        /// </summary>
        private object ConvertToTrial(Call call)
        {
            var company = Guid.TryParse(call.Text("SessionID"), out var sessionId) ? _store.Data.Companies.GetValueOrDefault(_store.Data.Sessions.GetValueOrDefault(sessionId)?.CompanyId ?? Guid.Empty) : null;
            if (company?.Info.Value<int>("SubscriptionType") != 4)
            {
                return Reply.Error(400, new { ErrorMessage = "Only a free plan can start a trial." });
            }
            var result = ExtendSession(call);
            if (result is not Reply)
            {
                company.Info["SubscriptionType"] = 1;
                company.Info["TrialExpires"] = DateTime.UtcNow.AddDays(Seed.TrialDays).ToString("s");
                result = LoginResult(_store.Data.Logins[call.Session.LoginId], company, call.SessionId, call.Session);
            }
            return result;
        }

        /// <summary>
        /// The company the sign-in names when the login belongs to it, else the login's first.
        /// </summary>
        private Guid CompanyOf(Call call, LoginRecord login) =>
            Guid.TryParse(call.Text("CompanyId"), out var wanted) && login.CompanyIds.Contains(wanted) && IsLive(wanted) ? wanted : login.CompanyIds.First(IsLive);

        /// <summary>
        /// Every staff member of the company with their preferences and the company's roles (a role is named by a number,
        /// which the relations don't follow).
        /// </summary>
        private object StaffMembersList(Call call)
        {
            var json = List(call, "StaffMemberEntity", 0);
            json["Roles"] = new JArray(call.Company.All("RoleEntity"));
            return json;
        }

        /// <summary>A company whose account has not been deleted.</summary>
        private bool IsLive(Guid companyId) => _store.Data.Companies[companyId].Info.Value<bool?>("IsDeleted") != true;

        /// <summary>
        /// The session's company account is marked deleted and its sessions end: its logins can no longer sign in to it.
        /// </summary>
        private object DeleteAccount(Call call)
        {
            call.Company.Info["IsDeleted"] = true;
            call.Company.Info["DeletedOn"] = DateTime.UtcNow.ToString("s");
            foreach (var id in _store.Data.Sessions.Where(s => s.Value.CompanyId == call.Company.Id).Select(s => s.Key).ToList())
            {
                _store.Data.Sessions.Remove(id);
            }
            call.Session = null;
            call.Changed = true;
            return true;
        }

        private object StartSession(Call call, LoginRecord login, Guid companyId)
        {
            var sessionId = Guid.NewGuid();
            var session = new SessionRecord { LoginId = login.Id, CompanyId = companyId, ExpiresOn = DateTime.UtcNow.AddDays(30) };
            if (Guid.TryParse(call.Http.Request.Cookies["DeviceId"], out var deviceId))
            {
                session.DeviceId = deviceId;
            }
            _store.Data.Sessions[sessionId] = session;
            call.Session = session;
            call.SessionId = sessionId;
            call.Changed = true;
            return LoginResult(login, _store.Data.Companies[companyId], sessionId, session);
        }

        private object LoginResult(LoginRecord login, CompanyData company, Guid sessionId, SessionRecord session)
        {
            // The referral code is made once, at the company's first sign-in here, and kept.
            company.Info["ReferralCode"] ??= string.Concat(company.Info.Value<string>("CompanyName").Where(char.IsLetter).Take(4)).ToUpperInvariant() + Random.Shared.Next(1000, 10000);
            var staff = company.StaffMemberOf(login.Id);
            var deviceAuthentication = staff?.Value<bool?>("DeviceAuthenticationEnabled") == true && staff.Value<bool?>("DeviceAuthenticationSetupCompleted") == true;
            return new
            {
                SessionInfo = new
                {
                    IsAuthenticated = true,
                    LoginId = login.Id,
                    CompanyId = company.Id,
                    SessionId = sessionId,
                    Companies = login.CompanyIds.Where(IsLive).Select(id => _store.Data.Companies[id]).Select(c => new JObject(c.Info) { ["CompanyName"] = c.Name }).ToList(),
                    login.ChangePassword,
                    ExpiresOn = session.ExpiresOn.ToString("s"),
                    TestsAssigned = new List<object>(),
                    PaymentRunAttempts = company.Info.Value<int>("PaymentRunAttempts"),
                    IsBrandNewUser = false,
                    EnabledFeatures = new Dictionary<string, bool>(),
                    FeatureEntitlements = Entitlements(company),
                    DeviceId = session.DeviceId,
                    IsLockedOut = login.LockedUntil > DateTime.UtcNow,
                    // A staff member with device authentication set up signs in on a device verified by a code;
                    // once the company has turned it on, one without it set up is asked to enrol.
                    RequireDeviceAuthentication = deviceAuthentication && !(session.DeviceId is Guid device && login.TrustedDevices.Contains(device)),
                    DeviceAuthenticationEnrolmentRequired = !deviceAuthentication && company.Info.Value<bool?>("DeviceAuthenticationEnabled") == true,
                    AllowSkipDeviceAuthenticationEnrolment = true
                },
                StartupData = StartupData(company, login.Id)
            };
        }

        private static bool IsTrialOver(CompanyData company) => DateTime.Parse(company.Info.Value<string>("TrialExpires")) < DateTime.UtcNow;

        /// <summary>
        /// The plan's features: a company on its trial has them until the trial ends, then none; no
        /// company here has paid.
        /// </summary>
        private static JObject Entitlements(CompanyData company)
        {
            var names = new[]
            {
                "AddAttachments", "AppointmentReminders", "BillsOCR", "BulkInvoicing", "ConnectionScheduling", "CostAndBills", "CustomBranding", "CustomJobValues",
                "Enquiries", "FormsAndCertificates", "JobServiceReports", "JobTasks", "Kits", "OnlineQuoteAcceptance", "PastCustomerCommunications", "ProgressInvoicing",
                "PurchaseOrders", "QuoteOptions", "QuoteAndPaymentReminders", "RecurringInvoicesAndJobs", "Reporting", "RichTextAssistant", "StaffActivityHistory",
                "TaskList", "Templates", "Timesheets"
            };
            var onTrial = company.Info.Value<int>("SubscriptionType") == 1 && !IsTrialOver(company);
            return new JObject(names.Select(n => new JProperty(n, onTrial)));
        }

        /// <summary>The days of the plan a company gets for each company it refers.</summary>
        private const int ReferralRewardDays = 30;

        private object StartupData(CompanyData company, Guid loginId)
        {
            JArray All(string type) => new JArray(company.All(type));
            var staffMember = company.StaffMemberOf(loginId);
            var newJobs = company.All("JobStaffMemberEntity").Count(j => j.Value<string>("StaffMemberId") == staffMember?.Value<string>("Id") && j.Value<bool?>("IsNew") == true);
            return new
            {
                TimeZoneUtcOffset = 0.0,
                DefaultMapBounds = new
                {
                    SouthWest = new { Latitude = 49.9, Longitude = -8.2 }, NorthEast = new { Latitude = 58.7, Longitude = 1.8 },
                    SouthEast = new { Latitude = 49.9, Longitude = 1.8 }, NorthWest = new { Latitude = 58.7, Longitude = -8.2 },
                },
                // The oldest app version this server still serves: older ones are asked to update.
                AppVersionData = new { AppVersion = "1.0", AppUpdateMessageSnoozeTime = TimeSpan.FromDays(7), AppStoreUrl = "market://details?id=com.mellatrahq.jalnetia", AppVersionUpgradeMessage = "A new version of the app is available." },
                Country = company.All("CountryEntity").FirstOrDefault(),
                CompanyProfile = new { CompanySize = company.Info.Value<int?>("CompanySize") ?? 1, CompanySizeMode = company.Info.Value<int?>("CompanySizeMode"), IndustryId = company.Info.Value<int?>("IndustryId"), ProblemOptionId = company.Info.Value<int?>("ProblemOptionId") },
                SystemOptions = company.SystemOptions,
                StaffMembers = All("StaffMemberEntity"),
                PriceGroups = All("PriceGroupEntity"),
                DocumentFormats = All("DocumentFormatEntity"),
                WorkTypes = All("WorkTypeEntity"),
                WorkTypeRates = All("WorkTypeRateEntity"),
                TaxRates = All("TaxRateEntity"),
                JobStatuses = All("JobStatusEntity"),
                JobTypes = All("JobTypeEntity"),
                JobType2s = All("JobType2Entity"),
                AccountCodes = All("AccountCodeEntity"),
                InvoicePaymentMethods = All("InvoicePaymentMethodEntity"),
                Roles = All("RoleEntity"),
                EmailTemplates = All("EmailTemplateEntity"),
                ConnectedCompanies = ConnectedCompanies(company),
                Connections = All("Connection"),
                AppointmentReminderTexts = All("AppointmentReminderTextEntity"),
                StaffMemberPreferences = All("StaffMemberPreferenceEntity"),
                FormTemplateList = FormTemplateList(company),
                HasCalendarIntegrations = false,
                ReferralReward = $"FREE {ReferralRewardDays} days",
                BadgeCollection = new { NewJobBadgeNumber = newJobs, NewEnquiryBadgeNumber = company.All("EnquiryEntity").Count(e => e.Value<bool?>("IsNew") == true) },
                TaskCategories = All("TaskCategoryEntity")
            };
        }

        private object EndSession(Call call)
        {
            _store.Data.Sessions.Remove(call.SessionId);
            call.Session = null;
            call.Changed = true;
            return true;
        }

        private object ChangeSessionCompany(Call call)
        {
            if (!Guid.TryParse(call.Text("companyId"), out var companyId) || !_store.Data.Logins[call.Session.LoginId].CompanyIds.Contains(companyId))
            {
                return Reply.Error(403, new { ErrorMessage = "This login does not belong to that company." });
            }
            call.Session.CompanyId = companyId;
            call.Changed = true;
            return true;
        }

        private object SetPin(Call call)
        {
            var login = _store.Data.Logins[call.Session.LoginId];
            var pin = call.Text("pin");
            login.PinHash = string.IsNullOrEmpty(pin) ? null : Store.HashSecret(login.Salt, pin);
            call.Changed = true;
            return true;
        }

        private object ChangePassword(Call call)
        {
            var login = _store.Data.Logins[call.Session.LoginId];
            Store.SetPassword(login, call.Text("newPassword"));
            login.ChangePassword = false;
            call.Changed = true;
            return true;
        }

        private object ChangeCurrentPassword(Call call)
        {
            var login = _store.Data.Logins[call.Session.LoginId];
            if (!_store.CheckPassword(login, call.Text("currentPassword")))
            {
                return new { Success = false, ErrorMessage = "The current password is not correct." };
            }
            Store.SetPassword(login, call.Text("newPassword"));
            call.Changed = true;
            return new { Success = true };
        }

        private object RegisterDevice(Call call)
        {
            var deviceId = call.Session.DeviceId ?? Guid.NewGuid();
            call.Session.DeviceId = deviceId;
            call.Changed = true;
            return deviceId.ToString();
        }

        private object TrustDevice(Call call)
        {
            var login = _store.Data.Logins[call.Session.LoginId];
            if (!Guid.TryParse(call.Http.Request.Cookies["DeviceId"], out var deviceId) || !login.TrustedDevices.Contains(deviceId))
            {
                return new { Success = false };
            }
            call.Session.DeviceId = deviceId;
            call.Changed = true;
            return new { Success = true, LoginWithStartupData = LoginResult(login, call.Company, call.SessionId, call.Session) };
        }

        /// <summary>
        /// Stands in for the text message: the code is kept with the login and written to this server's console.
        /// With a phone number it verifies that number for enrolment, else it goes to the staff member's mobile.
        /// </summary>
        private object SendDeviceCode(Call call)
        {
            var login = _store.Data.Logins[call.Session.LoginId];
            if (login.LockedUntil > DateTime.UtcNow)
            {
                return new { IsLockedOut = true, LockoutTime = LockoutMinutes(login) };
            }
            var staff = call.Company.StaffMemberOf(call.Session.LoginId);
            var phone = call.Text("PhoneNumber") ?? staff?.Value<string>("Mobile") ?? staff?.Value<string>("Phone");
            login.DeviceCode = new SentCode { Code = Random.Shared.Next(0, 1000000).ToString("D6"), Phone = phone, Expires = DateTime.UtcNow.AddMinutes(10) };
            call.Changed = true;
            Console.WriteLine($"ApiServer: verification code for {phone}: {login.DeviceCode.Code}");
            return new { MobilePhoneNumber = phone, IsMobilePhoneNumberBlacklisted = false, IsLockedOut = false, LockoutTime = 0 };
        }

        /// <summary>
        /// The right code trusts the session's device for the login. A mobile number verified for enrolment
        /// becomes the staff member's, with device authentication set up, and turns it on for the company when asked.
        /// </summary>
        private object VerifyDeviceCode(Call call)
        {
            var login = _store.Data.Logins[call.Session.LoginId];
            var sent = login.DeviceCode;
            if (login.LockedUntil > DateTime.UtcNow)
            {
                return new { Success = false, IsLockedOut = true, LockoutTime = LockoutMinutes(login) };
            }
            if (sent == null || sent.Code != call.Text("Code"))
            {
                return new { Success = false };
            }
            if (sent.Expires < DateTime.UtcNow)
            {
                return new { Success = false, CodeExpired = true };
            }
            login.DeviceCode = null;
            var deviceId = call.Session.DeviceId ?? Guid.NewGuid();
            call.Session.DeviceId = deviceId;
            if (!login.TrustedDevices.Contains(deviceId))
            {
                login.TrustedDevices.Add(deviceId);
            }
            if (call.Text("VerificationType") == "2" && call.Company.StaffMemberOf(login.Id) is JObject staff)
            {
                staff["Mobile"] = sent.Phone;
                staff["DeviceAuthenticationEnabled"] = staff["DeviceAuthenticationSetupCompleted"] = true;
            }
            if (call.Get("TurnOnDeviceAuthenticationForCompany")?.Type == JTokenType.Boolean && (bool)call.Get("TurnOnDeviceAuthenticationForCompany"))
            {
                call.Company.Info["DeviceAuthenticationEnabled"] = true;
            }
            call.Changed = true;
            return new { Success = true, LoginWithStartupData = LoginResult(login, call.Company, call.SessionId, call.Session) };
        }

        /// <summary>
        /// The staff member sets device authentication up again: it is no longer set up and their login trusts no device.
        /// </summary>
        private object ResetDeviceAuthentication(Call call)
        {
            var staff = call.Company.Find("StaffMemberEntity", call.Id("StaffMember"));
            if (staff == null)
            {
                return Reply.Error(404);
            }
            staff["DeviceAuthenticationSetupCompleted"] = false;
            if (Guid.TryParse(staff.Value<string>("LoginId"), out var loginId) && _store.Data.Logins.TryGetValue(loginId, out var login))
            {
                login.TrustedDevices.Clear();
            }
            call.Changed = true;
            return true;
        }

        /// <summary>
        /// The login trusts only the session's device.
        /// </summary>
        private object RemoveOtherTrustedDevices(Call call)
        {
            _store.Data.Logins[call.Session.LoginId].TrustedDevices.RemoveAll(d => d != call.Session.DeviceId);
            call.Changed = true;
            return true;
        }

        /// <summary>
        /// Stands in for the reset e-mail: a reset request is recorded and written to the console.
        /// </summary>
        private object SendPasswordResetEmail(Call call)
        {
            var login = _store.FindLogin(call.Text("emailAddress"));
            if (login != null)
            {
                var company = _store.Data.Companies[login.CompanyIds.First()];
                company.Put("PasswordResetRequestEntity", Store.ToJson(new { Id = Guid.NewGuid(), LoginId = login.Id.ToString(), CreatedOn = DateTime.UtcNow.ToString("s") }));
                Console.WriteLine($"ApiServer: password reset requested for {login.UserName}");
                call.Changed = true;
            }
            return true;
        }

        private object UpdateLocation(Call call)
        {
            var location = new JObject
            {
                ["LoginId"] = call.Session.LoginId.ToString(),
                ["Latitude"] = call.Get("Latitude"),
                ["Longitude"] = call.Get("Longitude"),
                ["Speed"] = call.Get("Speed"),
                ["Course"] = call.Get("Course"),
                ["Accuracy"] = call.Get("Accuracy"),
                ["LastUpdated"] = DateTime.UtcNow.ToString("s")
            };
            call.Company.Locations[call.Session.LoginId] = location;
            call.Changed = true;
            return true;
        }
    }
}
