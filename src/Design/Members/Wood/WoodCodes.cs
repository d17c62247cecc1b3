using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The wood specifications a design group can be checked against.
  /// </summary>
  public static class WoodCodes
  {
    /// <summary>
    /// The NDS (National Design Specification for Wood Construction) by edition and method. The
    /// numbers are saved to files, so values keep their place.
    /// </summary>
    public enum Specification
    {
      [Description("NDS 2018 ASD")] NDS2018_ASD,
      [Description("NDS 2018 LRFD")] NDS2018_LRFD,
      [Description("NDS 2015 ASD")] NDS2015_ASD,
      [Description("NDS 2015 LRFD")] NDS2015_LRFD
    }

    public static IEnumerable<Specification> Specifications => EnumHelpers.EnumerateEnum<Specification>();

    public static string Name(Specification specification) => specification.GetNiceName();
  }
}
