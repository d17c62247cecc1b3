using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The service conditions and adjustment factor settings of a wood design group: the moisture
  /// and temperature that set CM and Ct, KM of the buckling stiffness factor CT, the raised
  /// column slenderness limit, and how each factor is taken. Immutable; With... returns a copy.
  /// </summary>
  public sealed class CData
  {
    private const int Version = 20180515;

    /// <summary>
    /// Dry service up to 100°F, seasoned wood, the slenderness limit of 50 and every factor
    /// calculated.
    /// </summary>
    public static readonly CData Default = new CData(WoodMoisture.Dry, WoodTemp.UpTo100F, WoodKM.Seasoned, false, CFactors.Default);

    private readonly WoodMoisture mMoistureCondition;
    private readonly WoodTemp mTemperature;
    private readonly WoodKM mKM;
    private readonly bool mSlendernessLimitIncrease;
    private readonly CFactors mFactors;

    private CData(WoodMoisture moistureCondition, WoodTemp temperature, WoodKM km, bool slendernessLimitIncrease, CFactors factors)
    {
      mMoistureCondition = moistureCondition;
      mTemperature = temperature;
      mKM = km;
      mSlendernessLimitIncrease = slendernessLimitIncrease;
      mFactors = factors;
    }

    public WoodMoisture MoistureCondition => mMoistureCondition;

    public WoodTemp Temperature => mTemperature;

    public WoodKM KM => mKM;

    /// <summary>
    /// Raise the slenderness limit le/d of the column stability factor CP from 50 to 75 (NDS
    /// 3.7.1.4).
    /// </summary>
    public bool SlendernessLimitIncrease => mSlendernessLimitIncrease;

    public CFactors Factors => mFactors;

    public CData WithMoisture(WoodMoisture moisture) => new CData(moisture, mTemperature, mKM, mSlendernessLimitIncrease, mFactors);

    public CData WithTemperature(WoodTemp temperature) => new CData(mMoistureCondition, temperature, mKM, mSlendernessLimitIncrease, mFactors);

    public CData WithKM(WoodKM km) => new CData(mMoistureCondition, mTemperature, km, mSlendernessLimitIncrease, mFactors);

    public CData WithSlendernessLimitIncrease(bool increase) => new CData(mMoistureCondition, mTemperature, mKM, increase, mFactors);

    public CData WithFactors(CFactors factors) => new CData(mMoistureCondition, mTemperature, mKM, mSlendernessLimitIncrease, factors);

    public void Write(BinaryWriter stream)
    {
      stream.Write(Version);
      stream.Write((int)mMoistureCondition);
      stream.Write((int)mTemperature);
      stream.Write((int)mKM);
      stream.Write(mSlendernessLimitIncrease);
      mFactors.Write(stream);
      stream.Write(Version);
    }

    public static CData Read(BinaryReader stream)
    {
      int version = ReadFile.CheckVersion(stream, "CData", Version);
      var data = new CData((WoodMoisture)stream.ReadInt32(), (WoodTemp)stream.ReadInt32(), (WoodKM)stream.ReadInt32(), stream.ReadBoolean(), CFactors.Read(stream));
      ReadFile.DoubleCheckVersion(stream, version);
      return data;
    }
  }
}
