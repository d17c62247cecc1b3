/*
 * Presents one given object to the Inspector base class by returning it as a one-element Objects
 * sequence.
 */
using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// An inspector of one object.
    /// </summary>
    public class SingleInspector : Inspector
    {
        public SingleInspector(UIObject single)
        {
            Single = single;
        }

        public UIObject Single { get; }

        protected override IEnumerable<UIObject> Objects => new[] { Single };
    }
}
