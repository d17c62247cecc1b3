namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The kinds of truck: the AASHTO design trucks and tandem, and a general truck the user
    /// defines axle by axle.
    /// </summary>
    public static class FEATruck
    {
        public enum ETTruck
        {
            GENERAL_TRUCK,
            HS20_44,
            HS15_44,
            H20_44,
            H15_44,
            HL93_TANDEM
        }
    }
}
