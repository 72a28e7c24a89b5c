/*
 * Optional extra tags and string key-value data that the Raygun exception client merges into every
 * report it sends.
 */
using System.Collections.Generic;

namespace Mellatra.Core.Infrastructure.Exceptions.Models
{
    public class AdditionalExceptionData
    {
        public IEnumerable<string> AdditionalTags { get; set; }

        public Dictionary<string, string> AdditionalCustomData { get; set; }
    }
}
