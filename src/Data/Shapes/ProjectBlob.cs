using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A custom member section ("blob") the user describes by its name, area and depth, with no
    /// shape behind it. Lengths are in inches.
    /// </summary>
    public class ProjectBlob : UIObject, ISection
    {
        private string mName;
        private double mArea;
        private double mDepth;

        public ProjectBlob(string name, double area, double depth)
        {
            mName = name;
            mArea = area;
            mDepth = depth;
        }

        /// <summary>
        /// A blob with the name and area of any section (and its depth when it is a blob).
        /// </summary>
        public ProjectBlob(ISection section)
            : this(section?.SectionName ?? "Custom", section?.Area ?? 1, (section as ProjectBlob)?.Depth ?? 1)
        {
        }

        [DisplayName("Name"), Category("Section"), Description("The name the section is known by; it must differ from the other sections' names.")]
        public string Name
        {
            get => mName;
            set { mName = value; OnPropertyChanged(nameof(Name)); }
        }

        [DisplayName("Area"), Category("Section"), Description("The cross-sectional area.")]
        [Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Area
        {
            get => mArea;
            set { mArea = value; OnPropertyChanged(nameof(Area)); }
        }

        [DisplayName("Depth"), Category("Section"), Description("The depth of the section, used to draw it.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Depth
        {
            get => mDepth;
            set { mDepth = value; OnPropertyChanged(nameof(Depth)); }
        }

        [Browsable(false)]
        public string SectionName => mName;
    }
}
