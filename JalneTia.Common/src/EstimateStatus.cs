using System.Resources;

namespace JalneTia
{
    /// <summary>
    /// Status codes are plain ints stored on the estimate, so changing a value would alter the
    /// meaning of saved data.
    /// </summary>
    public class EstimateStatus
    {
        #region Fields

        /// <summary>
        /// Draft status for an estimate
        /// </summary>
        public const int Draft = 1;

        /// <summary>
        /// Approved status for an estimate
        /// </summary>
        public const int Approved = 2;

        /// <summary>
        /// Accepted status for an estimate
        /// </summary>
        public const int Accepted = 3;

		/// <summary>
		/// Cancelled status for an estimate
		/// </summary>
		public const int Cancelled = 4;

        /// <summary>
        /// Declined is 5. Unlike the other statuses it has no summary.
        /// </summary>
        public const int Declined = 5;

        #endregion
    }
}
