namespace IXRARIX.Design.Members.Wood
{
  /// <summary>
  /// The conditioning of a pole or pile before treatment, which sets the condition treatment
  /// factor Cct (NDS 6.3.5). Saved to files by number.
  /// </summary>
  public enum ConditionTreatment
  {
    AirDried,
    KilnDried,
    BoultonDrying,
    Steaming
  }
}
