/*
 * Document template kinds: legacy PDF at one, basic HTML at two.
 */
namespace JalneTia;

public enum DocumentTemplateType
{
    LegacyPdf = 1, 
    BasicHtml = 2,
}
