/*
 * Outcome of an EmailService send: a success flag plus the response's error message.
 */
namespace JalneTia.Common.Application.Email.Models;

public class EmailResult
{
	public bool Success { get; set; }

	public string ErrorMessage { get; set; }
}
