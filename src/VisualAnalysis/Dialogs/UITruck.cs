/*
 * Gives an inspector editable copies of a truck's name, lane load and axle count, taken from the
 * Truck when the wrapper is constructed. The setters change only these copies and raise
 * PropertyChanged, while AxleLoads reads the count straight from the truck. The overrides show
 * every property, make all of them editable and offer no drop-down strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// UI passthrough that allows access to the wrapped program for the truck objects.
    /// </summary>
    public class UITruck : UIObject
    {
        private Truck mTruck;

        /// <summary>
        /// Copies filled by UpdateValues; after construction the setters change these fields, not
        /// mTruck.
        /// </summary>
        private string mName;
        private double mLaneLoad;
        private int mAxles;

        public UITruck(Truck truck)
        {
            mTruck = truck;
            UpdateValues();
        }

        private void UpdateValues()
        {
            mName = mTruck.Name;
            mLaneLoad = mTruck.LaneLoad;
            mAxles = mTruck.AxleCount;
        }

        [Category("Truck"), DisplayName("Name"), Description(@"Truck Name")]
        public string Name
        {
            get { return mName; }
            set 
            {
                // Leading spaces are trimmed; a blank value keeps the old name but still raises
                // the event.
                string name = value.TrimStart(' ');
                if (name.Length > 0)
                {
                    mName = name;
                }

                OnPropertyChanged("Name");
            }
        }

        [Category("Truck"), DisplayName("Lane Load"), Description(@"Uniform Lane Load"), 
		 Units(IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
        public double LaneLoad
        {
            get { return mLaneLoad; }
            set
            {
                mLaneLoad = value;
                OnPropertyChanged("LaneLoad");
            }
        }

        [Category("Truck"), DisplayName("Axle Count"), Description("Data points to create in curve section.")]
        public int Axles
        {
            get { return mAxles; }
            set
            {
                // Zero or negative counts are ignored without raising any event.
                if (value > 0)
                {
                    mAxles = value;
                    OnPropertyChanged("Axles");
                }
            }
        }

        
        /// <summary>
        /// Hidden from the inspector; it returns the truck's count, not the edited mAxles.
        /// </summary>
        [Browsable(false)]
        public int AxleLoads
        {
            get
            {
                return mTruck.AxleCount;
            }
        }


        public override bool Visible(string propertyName, string categoryName)
        {
            return true;
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            return false;
        }

          /// <summary>
          /// Returns a new empty list on each call, so no property gets drop-down string options.
          /// </summary>
          public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            return new List<string>();      
        }

    }
}
