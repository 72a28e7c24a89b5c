// Stands in for the API server's sign-up: the reference lists of the sign-up screens, a new trial
// company with its login (made by Seed.CreateCompany, unpaid), the onboarding answers that follow
// (company size, trial source, phone, industry, problem to solve), the contact consents and the image of the first
// quote or invoice shown after sign-up.
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        private static readonly object[] Countries =
        {
            // The ids the app's CommonCountries holds in step with the server's; forms are offered in Australia and New Zealand.
            new { Id = Seed.UnitedKingdom, Code = "GB", DisplayName = "United Kingdom", PhoneCode = "44", GdprOptIn = true },
            new { Id = 50, Code = "IE", DisplayName = "Ireland", PhoneCode = "353", GdprOptIn = true },
            new { Id = 6, Code = "AU", DisplayName = "Australia", PhoneCode = "61", GdprOptIn = false, Forms = true },
            new { Id = 80, Code = "NZ", DisplayName = "New Zealand", PhoneCode = "64", GdprOptIn = false, Forms = true },
        };

        private static readonly string[] Industries = { "Electrical", "Plumbing and heating", "Building", "Cleaning", "Landscaping", "Other" };
        private static readonly string[] TrialSources = { "Search engine", "Recommendation", "Social media", "Advert", "Other" };

        private object SignupData(Call call) => new
        {
            SignupCountries = Countries,
            Industries = Industries.Select((name, i) => new { Id = i + 1, DisplayName = name, SortOrder = i + 1 }),
            TrialSources = TrialSources.Select((name, i) => new { Id = i + 1, DisplayName = name, SortOrder = i + 1 }),
            PossibleTestifyTests = new object[0]
        };

        private static object Refused(string member, string message) =>
            new { Result = false, ValidationResults = new[] { new { ErrorMessage = message, MemberNames = new[] { member } } } };

        /// <summary>
        /// A new company on a trial with the sign-up's login as its admin, signed in at once.
        /// </summary>
        private object CreateTrial(Call call)
        {
            var email = call.Text("Email")?.Trim();
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(call.Text("Password")) || string.IsNullOrWhiteSpace(call.Text("CompanyName")))
            {
                return Refused("ServerMessage", "Email, password and company name are required.");
            }
            // The device's App Check token: whatever the device's App Check hands out is taken, none is refused.
            if (string.IsNullOrEmpty(call.Get("SecureSignUpInfo")?["VerificationToken"]?.ToString()))
            {
                return Refused("ServerMessage", "The device could not be verified.");
            }
            if (call.Get("AcceptTermsOfUse")?.Value<bool>() != true)
            {
                return Refused("AcceptTermsAndPrivacy", "The terms of use must be accepted.");
            }
            if (_store.FindLogin(email) != null)
            {
                return Refused("Email", "An account with this email already exists.");
            }
            var (company, login) = Seed.CreateCompany(_store, call.Text("CompanyName").Trim(), call.Text("FullName"), email, call.Text("Password"), null, 0, 0);
            if (Countries.Select(JObject.FromObject).FirstOrDefault(c => c.Value<int>("Id") == call.Int(call.Get("CountryId"), Seed.UnitedKingdom)) is JObject country)
            {
                company.Entities["CountryEntity"].Clear();
                company.Put("CountryEntity", new JObject { ["Id"] = country["Id"], ["Code"] = country["Code"], ["DisplayName"] = country["DisplayName"], ["EntityState"] = 1 });
                company.SystemOptions["CountryId"] = country["Id"];
                company.Info["GdprOptIn"] = country["GdprOptIn"];
                if (country.Value<bool?>("Forms") == true)
                {
                    Seed.AddFormTemplate(company);
                }
            }
            return new { Result = true, LoginWithStartupData = StartSession(call, login, company.Id) };
        }

        /// <summary>
        /// The onboarding answers: only the values sent (not null) change the company.
        /// </summary>
        private object SetAdditionalData(Call call)
        {
            if (call.Text("CompanyId") != call.Company.Id.ToString())
            {
                return Refused("ServerMessage", "This session does not belong to that company.");
            }
            var info = call.Company.Info;
            foreach (var (sent, field) in new[] { ("Phone", "PhoneNumber"), ("TrialSourceId", "SourceId"), ("IndustryId", "IndustryId"), ("ProblemOptionId", "ProblemOptionId"), ("CompanySizeMode", "CompanySizeMode") })
            {
                if (call.Get(sent) is JToken value)
                {
                    info[field] = value;
                }
            }
            if (call.Text("CompanySize") is string size)
            {
                if (!int.TryParse(size, out var companySize) || companySize < 1)
                {
                    return Refused("CompanySize", "The company size must be a whole number from 1.");
                }
                info["CompanySize"] = companySize;
            }
            if (call.Text("Phone") is string phone
                && call.Company.StaffMemberOf(call.Session.LoginId) is JObject staff)
            {
                staff["Phone"] = phone;
            }
            foreach (var (sent, field) in new[] { ("MellatraCanContactNumber", "CallConsent"), ("SmsConsent", "SmsConsent") })
            {
                if (call.Get(sent) is JToken consent)
                {
                    Consent(call.Company)[field] = consent;
                }
            }
            call.Changed = true;
            return new { Result = true, ValidationResults = new object[0], EnabledFeatures = new Dictionary<string, bool>() };
        }

        /// <summary>
        /// The image of a first quote or invoice as the new company's would look: its document format's title and
        /// details, and one hour of its default work type at the default price group's rate with the default tax.
        /// </summary>
        private object OnboardingDocument(Call call, string type)
        {
            var company = call.Company;
            var options = company.SystemOptions;
            var format = company.Find("DocumentFormatEntity", options.Value<string>("DefaultDocumentFormatId"));
            var workType = company.Find("WorkTypeEntity", options.Value<string>("DefaultWorkTypeId"));
            var rate = company.All("WorkTypeRateEntity").FirstOrDefault(r => r.Value<string>("WorkTypeId") == Store.KeyOf(workType) && r.Value<string>("PriceGroupId") == options.Value<string>("DefaultPriceGroupId"));
            var price = rate?.Value<decimal?>("UnitRate") ?? workType?.Value<decimal?>("UnitCost") ?? 0m;
            var tax = company.Find("TaxRateEntity", options.Value<string>("DefaultTaxRateId"));
            var taxAmount = Math.Round(price * (tax?.Value<decimal?>("Rate") ?? 0m), 2);
            var lines = new List<string>
            {
                company.Name, format?.Value<string>("Email") ?? "", format?.Value<string>("PhoneNumber") ?? "", "",
                format?.Value<string>(type + "Title") ?? options.Value<string>(type + "Title") ?? type,
                options.Value<string>(type + "Prefix") + options.Value<string>(type + "NextSequence"), "",
                $"{workType?.Value<string>("Description") ?? workType?.Value<string>("Name")}: 1 x {price:0.00} = {price:0.00}",
                $"{tax?.Value<string>("Description")}: {taxAmount:0.00}",
                $"Total: {price + taxAmount:0.00}"
            };
            return new Reply { File = PageImage.Render(lines), FileName = type + ".png", ContentType = "image/png" };
        }

        private static JObject Consent(CompanyData company)
        {
            if (company.Info["Consent"] is not JObject consent)
            {
                company.Info["Consent"] = consent = new JObject();
            }
            return consent;
        }

        private object GdprConsentInfo(Call call)
        {
            var info = (JObject)Consent(call.Company).DeepClone();
            info["CompanyId"] = call.Company.Id;
            info["IsGdprOptIn"] = call.Company.Info.Value<bool?>("GdprOptIn") ?? false;
            info["PhoneNumber"] = call.Company.Info["PhoneNumber"];
            return info;
        }

        private object UpdateGdprConsentInfo(Call call)
        {
            var consent = Consent(call.Company);
            foreach (var name in new[] { "SmsConsent", "CallConsent", "EmailSalesConsent", "EmailSuccessConsent", "EmailProdConsent", "EmailCustConsent", "EmailTrialConsent" })
            {
                consent[name] = call.Get(name);
            }
            call.Changed = true;
            return true;
        }
    }
}
