/*
 * Adds a form id and the sender's name and email to the email parameters.
 */
namespace JalneTia.Common.Application.Email.Interfaces;

public interface IFormEmailParams : IEmailParams
{
	Guid FormId { get; }

	string UserName { get; }

	string UserEmail { get; }
}
