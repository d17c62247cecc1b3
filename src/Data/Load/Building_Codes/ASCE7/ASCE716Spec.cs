namespace IXRARIX.Data.Load.Building_Codes.ASCE7
{
    /// <summary>
    /// The ASCE 7-16 specification, Minimum Design Loads and Associated Criteria for Buildings and
    /// Other Structures.
    /// </summary>
    public class ASCE716Spec
    {
        public static ASCE716Spec Instance { get; } = new ASCE716Spec();

        private ASCE716Spec()
        {
        }

        public string Name => "ASCE 7-16";
    }
}
