using System;

namespace Mellatra.Core.Infrastructure
{
    /// <summary>
    /// Base data.
    /// </summary>
    public class BaseData
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public Guid Id { get; set; }
    }
}
