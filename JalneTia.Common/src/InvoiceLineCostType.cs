/*
 * Integer codes for invoice line cost kinds: product 1, labour 2, misc 3.
 */
namespace JalneTia
{
    public class InvoiceLineCostType
    {
        public const int Product = 1;
        public const int Labour = 2;
        public const int Misc = 3;
    }
}
