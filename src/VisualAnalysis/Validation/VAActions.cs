/*
 * Registers the validation script commands with the shared validator process, and opens the
 * project that a script runs against. The registration order is the order the actions are added
 * in.
 */
using IXRARIX.UI.Validation;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Validation
{
  public static class VAActions
  {
    public static string Open(string vapPath)
    {
      // Null means the project opened. Any other value is the failure text.
      return VA.Controller.OpenProject(vapPath) ? null : "Failed to open project.";
    }

    /// <summary>
    /// Each action object is built and added exactly once per call, so calling this a second time
    /// adds every action again.
    /// </summary>
    public static void AddCommands()
    {
      // Add Actions that have a different tool tip than the Unity function
      Validator.Process.AddAction(new AnalyzeAction());
      Validator.Process.AddAction(new CheckStaticsAction());
      Validator.Process.AddAction(new TossResultsAction());
      Validator.Process.AddAction(new CheckModelAction());
      Validator.Process.AddAction(new UnityCheckAction());

      // Standard actions
      Validator.Process.AddAction(new ValidateNodeAction(false));
      Validator.Process.AddAction(new ValidateSpringAction(false));
      Validator.Process.AddAction(new ValidateMemberAction(false));
      Validator.Process.AddAction(new ValidatePlateAction(false));
      Validator.Process.AddAction(new ValidateCableAction(false));
      Validator.Process.AddAction(new ValidateAreaSideAction(false));

      // Geometry actions
      Validator.Process.AddAction(new ValidateNodeAction(true));
      Validator.Process.AddAction(new ValidateSpringAction(true));
      Validator.Process.AddAction(new ValidateMemberAction(true));
      Validator.Process.AddAction(new ValidatePlateAction(true));
      Validator.Process.AddAction(new ValidateCableAction(true));
      Validator.Process.AddAction(new ValidateAreaSideAction(true));

      // Dynamics actions
      Validator.Process.AddAction(new ValidateDynamicsAction(false));

      // Other actions
      Validator.Process.AddAction(new ValidateMemberHasResultsAction());
      Validator.Process.AddAction(new EquateNodeAction());
    }
  }
}
