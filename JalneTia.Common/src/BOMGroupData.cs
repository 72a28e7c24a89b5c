/*
 * Carries a list of BOM groups together with a separate total count.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalneTia
{
    public class BOMGroupData
    {
        public List<BOMGroupEntity> BOMGroups { get; set; }
        public int TotalBOMGroups { get; set; }
    }
}
