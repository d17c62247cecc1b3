using System.Xml.Serialization;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// 风险等级枚举
    /// </summary>
    public enum RiskCategory
    {
        /// <summary>
        /// I级
        /// </summary>
        I,
        /// <summary>
        /// II级
        /// </summary>
        II,
        /// <summary>
        /// III级
        /// </summary>
        III,
        /// <summary>
        /// IV级
        /// </summary>
        IV
    }

}
