using System.ComponentModel;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// Editor adapter over a connection group. Getters read the original; a setter puts its one
    /// change into Template, a copy of the original, which the inspector hands to
    /// ModifyConnectionGroup.
    /// </summary>
    public class UIConnectionGroup : UIObject
    {
        private readonly ConnectionGroup mOriginal;
        private ConnectionGroup mTemplate;

        public UIConnectionGroup(ConnectionGroup group)
        {
            mOriginal = group;
        }

        [Browsable(false)]
        public ConnectionGroup Original => mOriginal;

        /// <summary>
        /// The edited copy, or null when nothing was changed.
        /// </summary>
        [Browsable(false)]
        public ConnectionGroup Template => mTemplate;

        public void ClearTemplate()
        {
            mTemplate = null;
        }

        [DisplayName("Group Name")]
        [Category("Connection Group")]
        [Description("The name of the connection group. It appears on the design reports.")]
        public string GroupName
        {
            get => mOriginal.Name;
            set
            {
                mTemplate = null;
                if (GroupName != value)
                {
                    mTemplate = new ConnectionGroup(mOriginal);
                    mTemplate.Name = value;
                }
            }
        }

        [DisplayName("Type")]
        [Category("Connection Group")]
        [Description("The kind of connection designed for every connection of the group.")]
        public string ConnectionType => ConnectionEnums.Name(mOriginal.ConnectionType);

        [DisplayName("Connections")]
        [Category("Connection Group")]
        [Description("The member ends in the group. You may add connections graphically in a Design View.")]
        public string Connections => mOriginal.Count == 0 ? "Empty" : $"{mOriginal.Count} Connections: {string.Join(", ", mOriginal.Select(c => c.Name))}";

        public override string Heading(bool plural) => plural ? "Connection Groups" : "Connection Group";
    }
}
