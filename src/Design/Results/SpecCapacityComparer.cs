namespace IXRARIX.Design.Results
{
    public static class SpecCapacityComparer
    {
        /// <summary>
        /// The capacity that governs: the lowest one. Null entries (limit states that do not
        /// apply) are skipped; on a tie the first one wins; null when every entry is null.
        /// </summary>
        public static SpecCapacity Controlling(params SpecCapacity[] capacities)
        {
            SpecCapacity controlling = null;
            foreach (SpecCapacity capacity in capacities)
            {
                if (capacity != null && (controlling == null || capacity.Capacity < controlling.Capacity))
                    controlling = capacity;
            }
            return controlling;
        }
    }
}
