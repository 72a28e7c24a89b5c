namespace JalneTia
{
    /// <summary>
    /// Fixed integer codes for purchase order status, stored on the order; approving a draft makes
    /// it unbilled until a supplier invoice bills it.
    /// </summary>
    public class PurchaseOrderStatus
    {
        public const int Draft = 1;
        public const int Unbilled = 2;
        public const int Billed = 3;
    }
}
