// Stands in for the API server's forms and certificates: the company's form templates (FormTemplateEntity:
// Id, FormTemplateName and the form body it starts from) listed in the start-up data, and a new form's body
// and serial number built from a stored template for a job. Forms themselves are saved and read back as
// FormEntity through SubmitChanges and Form/GetFormDetail.
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        /// <summary>
        /// The templates as the start-up data's FormTemplateList: id and name.
        /// </summary>
        private static JArray FormTemplateList(CompanyData company) => new JArray(company.All("FormTemplateEntity")
            .Select(t => new JObject { ["FormTemplateId"] = t["Id"], ["FormTemplateName"] = t["FormTemplateName"] }));

        /// <summary>
        /// A copy of the template's body for a new form on the job, with the next serial number of the signed-in
        /// staff member (their initials and how many forms they have made); refused with a reason when the template
        /// or job is not stored or the body needs a newer schema than the app supports.
        /// </summary>
        private object GenerateNewFormTemplate(Call call)
        {
            var template = call.Company.Find("FormTemplateEntity", call.Text("templateTypeId"));
            if (template?["Body"] is not JObject body || call.Company.Find("JobEntity", call.Text("jobId")) == null)
            {
                return Reply.Error(404, new { ErrorMessage = "The form template or job no longer exists." });
            }
            if (body.Value<int>("SchemaVersion") > call.Int(call.Get("schemaVersion"), 0))
            {
                return Reply.Error(400, new { ErrorMessage = "This form needs a newer version of the app." });
            }
            var staff = call.Company.StaffMemberOf(call.Session.LoginId);
            var initials = string.Concat((staff.Value<string>("FullName") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => char.ToUpperInvariant(w[0])));
            var made = call.Company.All("FormEntity").Count(f => f.Value<string>("CreatedBy") == Store.KeyOf(staff));
            return new { SerialNumber = $"{initials}-{made + 1:D4}", FormBody = body.DeepClone() };
        }
    }
}
