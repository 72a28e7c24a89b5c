/*
 * Two template kinds, Invoice and Quote, numbered 0 and 1.
 */
namespace JalneTia;

public enum TemplateTypes
{
	Invoice,
	Quote
}
