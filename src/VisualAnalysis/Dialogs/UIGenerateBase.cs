/*
 * Abstract base for generator dialogs: subclasses provide an image name, Generate, Persist and an
 * optional Setup, with the "Location" category starting collapsed.
 */
using IXRARIX.Data;

#nullable disable
namespace IXRARIX.VisualAnalysis.Dialogs
{
  public abstract class UIGenerateBase : UIObject
  {
    public abstract string ImageName { get; }

    public abstract GenerateStdResult Generate();

    public abstract void Persist();

    public virtual bool Setup() => true;

    public override bool CategoryStartsExpanded(string categoryName)
    {
      return !(categoryName == "Location");
    }
  }
}
