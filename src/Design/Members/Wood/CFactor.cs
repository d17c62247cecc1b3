namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The NDS adjustment factors a design group can set. Saved to files by number.
  /// </summary>
  public enum CFactor
  {
    /// <summary>Wet service factor (NDS 4.3.3, 5.3.3).</summary>
    CM,
    /// <summary>Temperature factor Ct (NDS 2.3.3).</summary>
    Ctemp,
    /// <summary>Incising factor Ci (NDS 4.3.8).</summary>
    Cincising,
    /// <summary>Repetitive member factor (NDS 4.3.9).</summary>
    Cr,
    /// <summary>Buckling stiffness factor (NDS 4.4.2).</summary>
    CT,
    /// <summary>Bearing area factor (NDS 3.10.4).</summary>
    Cb,
    /// <summary>Curvature factor of glued laminated beams (NDS 5.3.8).</summary>
    Cc,
    /// <summary>Size factor (NDS 4.3.6).</summary>
    CF,
    /// <summary>Stress interaction factor of tapered glulam (NDS 5.3.9).</summary>
    CI,
    /// <summary>Beam stability factor (NDS 3.3.3).</summary>
    CL,
    /// <summary>Column stability factor (NDS 3.7).</summary>
    CP,
    /// <summary>Volume factor (NDS 5.3.6).</summary>
    CV,
    /// <summary>Critical section factor of poles and piles (NDS 6.3.9).</summary>
    Ccs,
    /// <summary>Condition treatment factor of poles and piles (NDS 6.3.5).</summary>
    Cct,
    /// <summary>Flat use factor (NDS 4.3.7).</summary>
    Cfu,
    /// <summary>Load sharing factor of pile groups (NDS 6.3.11).</summary>
    Cls,
    /// <summary>Shear reduction factor (NDS 5.3.10).</summary>
    Cvr
  }
}
