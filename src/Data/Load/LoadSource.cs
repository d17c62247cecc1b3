namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The source of the loads a service case holds. The values from Dead_Loads to A60_Dynamics
    /// run on without gaps, so they can be walked in order.
    /// </summary>
    public enum LoadSource
    {
        Dead_Loads,
        Live_Loads,
        Ice_Weight_Loads,
        Wind_On_Ice_PosX_Loads,
        Wind_On_Ice_NegX_Loads,
        Wind_On_Ice_PosY_Loads,
        Wind_On_Ice_NegY_Loads,
        Wind_On_Ice_PosZ_Loads,
        Wind_On_Ice_NegZ_Loads,
        A60_Dynamics
    }
}
