using System;
using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// An inspector of one object that tells its owner after each edit.
    /// </summary>
    public class NotifyInspector : Inspector
    {
        private readonly UIObject mObject;
        private readonly Action mOnChange;

        public NotifyInspector(UIObject obj, Action onChange)
        {
            mObject = obj;
            mOnChange = onChange;
        }

        protected override IEnumerable<UIObject> Objects => new[] { mObject };

        public override void OnObjectsModified() => mOnChange?.Invoke();
    }
}
