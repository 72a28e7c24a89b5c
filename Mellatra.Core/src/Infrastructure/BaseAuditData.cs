using System;

namespace Mellatra.Core.Infrastructure
{
    /// <summary>
    /// Base audit data.
    /// </summary>
    public class BaseAuditData : BaseData
    {
        /// <summary>
        /// Gets or sets the created on.
        /// </summary>
        /// <value>The created on.</value>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Gets or sets the created by.
        /// </summary>
        /// <value>The created by.</value>
        public string CreatedBy { get; set; }
        /// <summary>
        /// Gets or sets the created by identifier.
        /// </summary>
        /// <value>The created by identifier.</value>
        public Guid CreatedById { get; set; }
    }
}
