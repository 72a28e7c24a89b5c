/*
 * Pairs a form template id with its name and looks up names in the application's startup template
 * list.
 */
using System;
using System.Linq;

namespace JalneTia
{
    public class FormTemplate
    {
        public Guid FormTemplateId { get; set; }

        public string FormTemplateName { get; set; }

        public static string GetFormTemplateName(Guid? formTemplateId)
        {
            // Linear search on each call; a null or unknown id yields null.
            var ft = AppContext.Current.StartUpDataHelper.StartupData.FormTemplateList.FirstOrDefault(formTemplate => formTemplate.FormTemplateId == formTemplateId);
            return ft?.FormTemplateName;
        }
    }
}
