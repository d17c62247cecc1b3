/*
 * Converts slab reinforcement between one-layer and two-layer forms, formats bar layouts as text,
 * and turns a tension face into the signed moment that GetD takes.
 */
namespace IXRARIX.Design.Plates.Concrete
{
  using IXRARIX.Core.Utility;

  public static class ISlabReinforcementExtensions
  {
    public static ISlabReinforcement ToOneLayer(this ISlabReinforcement current)
    {
      // A reinforcement that is not two-mat makes the cast null, and the lambda then returns
      // current as is; otherwise only the bottom mat, the bottom cover and Fy carry over to the
      // single mat.
      return (current as TwoMatReinforcement)
          .Map<TwoMatReinforcement, ISlabReinforcement>(twoMat => twoMat == null
                                                               ? current
                                                               : SingleMatReinforcement.Default.WithMat(twoMat.Bottom)
                                                               .WithBottomCover(twoMat.BottomCover)
                                                               .WithFy(twoMat.Fy));
    }

    public static ISlabReinforcement ToTwoLayers(this ISlabReinforcement current)
    {
      // The single mat becomes the top layer, and a copy of it with Y bars on top becomes the
      // bottom layer, with both covers set to 0.5.
      return (current as SingleMatReinforcement)
             .Map<SingleMatReinforcement, ISlabReinforcement>(oneMat => oneMat == null
                 ? current
                 : TwoMatReinforcement.Default.WithTopMat(oneMat.Mat)
                                            .WithBottomMat(oneMat.Mat.WithYOnTop())
                                            .WithTopCover(0.5)
                                            .WithBottomCover(0.5));
    }

    public static string PrintBars(this ISlabReinforcement reinf)
    {
      switch (reinf)
      {
        case SingleMatReinforcement sing:
          return sing.Mat.PrintBars();

        case TwoMatReinforcement twomat:
          return
            $"Top: {twomat.Top.PrintBars()}\nBottom: {twomat.Bottom.PrintBars()}";

        default:
          throw new IXRARIXException("Add a new slab reinforcement type?");
      }
    }

    public static string PrintBars(this ReinforcingMat mat)
    {
      return $@"X: {mat.XBars.Text(false)} Y: {mat.YBars.Text(false)}";
    }

    public static double MinD(this ISlabReinforcement reinf, bool topTension, double thickness)
    {
      // Takes the smaller d of the X and Y directions for one face; for example, d values of 6.75
      // and 6.25 give 6.25.
      return System.Math.Min(reinf.GetD(topTension, true, thickness),
                      reinf.GetD(topTension, false, thickness));
    }

    public static double GetD(this ISlabReinforcement reinf, bool topTension, bool xDirection, double thickness)
    {
      // Top tension is passed as +1 and bottom tension as -1, so the implementation picks a layer
      // from the sign alone.
      return reinf.GetD(topTension ? 1 : -1, xDirection, thickness);
    }
  }
}
