using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// An inspector of one object of a known type, which <see cref="Single"/> gives typed.
    /// </summary>
    public class SingleInspector<T> : Inspector where T : UIObject
    {
        public SingleInspector(T single)
        {
            Single = single;
        }

        public T Single { get; }

        protected override IEnumerable<UIObject> Objects => new[] { Single };
    }
}
