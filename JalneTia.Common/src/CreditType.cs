/*
 * Credit kinds numbered from one, so zero matches no named value.
 */
namespace JalneTia;

public enum CreditType
{
    CreditNote = 1, 
    OverPayment =2,
    PrePayment = 3,        
}
