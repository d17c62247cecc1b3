/*
 * Base for grid objects that edit a ParametersBuilder. Subclasses supply the original and edited
 * builders and the category order, and this class sorts the browsable properties by that order.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    using static DesignParameters;

    public abstract class UIDesignParameters : UIObject
    {
        public abstract ParametersBuilder Original
        {
            get;
        }

        public abstract ParametersBuilder Template
        {
            get;
        }

        public abstract void ClearTemplate(ParametersBuilder original);

        public abstract ImmutableList<string> GetOrderedCategories();

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // Groups the base properties by category and orders the groups by their position in
            // GetOrderedCategories. A category missing from that list gets index -1 and sorts
            // first. Properties keep their original order within each group.
            return from category in from p in base.BrowsableProperties()
                                    group p by p.Category into category
                                    orderby GetOrderedCategories().IndexOf(category.Key)
                                    select category
                   from p in category
                   select p;
        }
    }
}
