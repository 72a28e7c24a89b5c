/*
 * Wraps the text assistant's reply as a single Response string.
 */
namespace JalneTia.Common.Application.TextAssistant.Models;

public class TextAssistantResult
{
    public string Response { get; set; }
}
