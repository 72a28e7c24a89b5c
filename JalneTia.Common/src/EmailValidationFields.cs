/*
 * Email fields that validation can refer to, numbered zero to four.
 */
namespace JalneTia;

public enum EmailValidationFields
{
    To = 0,
    Sender = 1,
    Cc = 2, 
    Bcc = 3,
    Subject = 4,
}
