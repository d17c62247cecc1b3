namespace IXRARIX.FEA.Load
{
    /// <summary>
    /// 侧面力类型
    /// </summary>
    public enum ETSideLoad
    {
        /// <summary>
        /// 水平侧面力
        /// </summary>
        SIDE_FORCE,
        /// <summary>
        /// 水平侧面位移
        /// </summary>
        SIDE_SETTLEMENT
    }
}
