using IXRARIX.Core.Engineering;
using IXRARIX.Design.Basic.Model;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The member checks of one steel specification. Forces and moments are the factored (or
    /// service, for ASD) demands; negative axial force is compression. The torsion checks take
    /// the rotation's first, second and third derivatives along the member (phi1..phi3), null
    /// where no warping analysis was made.
    /// </summary>
    public interface ISteelSpec
    {
        CheckUnity CheckShear(SteelShape shape, double shearForce, bool isWeak);

        CheckUnity CheckShearAngle(SteelShape angle, double shearForce, bool isGeoYDirection);

        CheckUnity CheckTension(SteelShape shape, double tensionForce);

        CheckUnity CheckCompression(SteelShape shape, double compression, double KLz, double KLy, double KLtor, bool checkContrainedFTB);

        CheckUnity CheckStrongBending(SteelShape shape, double Mz, double Fx, double Lb, double Cb);

        CheckUnity CheckWeakBending(SteelShape shape, double My, double Fx, double Lb);

        double CalculateCb(SteelShape shape, double Mmax, double MA, double MB, double MC, bool ignored);

        CheckUnity CheckCombined(SteelShape shape, double Fx, double Mz, double My, BracingLengths bracing, double Cbz, bool checkContrainedFTB);

        CheckUnity CheckCombinedTorsion(SteelShape shape, double unityP, double unityMz, double unityMy, double unityVz, double unityVy, double Tx, double? phi1, double? phi2, double? phi3, double L);

        CheckUnity CheckTorsionShear(SteelShape shape, double Tx, double? phi1, double? phi3, double L);

        CheckUnity CheckTorsionNormal(SteelShape shape, double phi2);

        CheckUnity CheckCompositeBending(SteelShape shape, CompositeBeamParameters compositeBeam, double Mz, double Lb, double L, int Nstuds);

        DeflectionScale CalcCompositeDeflectionScale(SteelShape shape, CompositeBeamParameters cb, double span, int Nstuds);

        CheckUnity CheckCompositeDetailing(SteelShape shape, CompositeBeamParameters cb);

        bool NeedsSeismicCheck(SteelParameters sp);

        CheckUnity CheckSeismicCompact(SteelShape shape, SteelParameters sp, bool hasFlexure, double Pu, Framing framing);
    }
}
