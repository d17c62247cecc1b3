namespace IXRARIX.Data
{
    /// <summary>
    /// The base of the project's named objects (load cases, combinations, model objects): a name,
    /// a number that identifies the object within its project, and whether it is selected.
    /// </summary>
    public class BaseData : IBaseData
    {
        /// <summary>
        /// How a selection command treats an object.
        /// </summary>
        public enum SelectAction
        {
            Set,
            Unset,
            Toggle
        }

        public BaseData(string name)
        {
            Name = name;
        }

        public BaseData()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// A copy of the name and ID; a copy starts unselected.
        /// </summary>
        public BaseData(BaseData other)
        {
            Name = other.Name;
            ID = other.ID;
        }

        public string Name { get; set; }

        /// <summary>
        /// The object's number within its project (0 until the project numbers it).
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Whether the object is in the project's selection; the project's selection commands
        /// change it (directly or through <see cref="PrivateProjectSelect"/>). Objects that stand
        /// for another object (results) share that object's selection.
        /// </summary>
        public virtual bool IsSelected { get; set; }

        /// <summary>
        /// Selects, unselects or toggles the object; returns true when its selection changed.
        /// Only the project's selection commands call this, so that the change can be undone.
        /// </summary>
        public bool PrivateProjectSelect(SelectAction action)
        {
            bool selected = action == SelectAction.Set || (action == SelectAction.Toggle && !IsSelected);
            if (selected == IsSelected)
                return false;
            IsSelected = selected;
            return true;
        }

        public override string ToString() => Name;
    }
}
