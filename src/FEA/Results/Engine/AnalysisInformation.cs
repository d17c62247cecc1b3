/*
 * Collects summary figures from a finite-element analysis: counts of degrees of freedom,
 * stiffness-matrix terms, nodes, members, plates and springs, the largest and smallest stiffness
 * diagonal values, the number of locked degrees of freedom, and a list of lowest frequencies. Each
 * figure has a getter and a setter. Every setter calls CheckFreeze before it writes. This means
 * the object is filled in first and then Freeze is called, after which all values stay fixed.
 * Reads work in both states.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

using IXRARIX.Core.Utility;

namespace IXRARIX.FEA.Results.Engine
{
    public class AnalysisInformation
    {
        /// <summary>
        /// This flag is set only by Freeze and nothing resets it to false. Once it is true,
        /// CheckFreeze makes every setter throw.
        /// </summary>
        private bool mIsFrozen;
        private int mTotalDegreesOfFreedom;
        private int mNumberOfTermsInStiffnessMatrix;
        private int mNumberOfNodesInFEMModel;
        private int mNumberOfMembersInFEModel;
        private int mNumberOfUniqueMembersInFEModel;
        private int mNumberOfPlatesInFEModel;
        private int mNumberOfUniquePlatesInFEModel;
        private int mNumberOfSpringsInFEModel;
        private double mMaximumStiffnessDiagonal;
        private double mMinimumStiffnessDiagonal;
        private int mDOFSThatWereLocked;
        private ImmutableList<double> mLowestFrequencies;

        /// <summary>
        /// The object starts unfrozen with every count and diagonal at zero. The frequency list
        /// starts as the empty immutable list rather than null, so LowestFrequencies returns a
        /// usable list until its setter is first called.
        /// </summary>
        public AnalysisInformation()
        {
            mIsFrozen = false;
            mTotalDegreesOfFreedom = 0;
            mNumberOfTermsInStiffnessMatrix = 0;
            mNumberOfNodesInFEMModel = 0;
            mNumberOfMembersInFEModel = 0;
            mNumberOfUniqueMembersInFEModel = 0;
            mNumberOfPlatesInFEModel = 0;
            mNumberOfUniquePlatesInFEModel = 0;
            mNumberOfSpringsInFEModel = 0;
            mMaximumStiffnessDiagonal = 0;
            mMinimumStiffnessDiagonal = 0;
            this.mDOFSThatWereLocked = 0;
            mLowestFrequencies = ImmutableList<double>.Empty;
        }

        /// <summary>
        /// Freezing is one-way, and calling this again changes nothing. Getters keep working after
        /// it.
        /// </summary>
        public void Freeze()
        {
            mIsFrozen = true;
        }

        public bool IsFrozen
        {
            get
            {
                return mIsFrozen;
            }
        }

        /// <summary>
        /// Each setter runs this check before it assigns its field. A write after Freeze therefore
        /// throws IXRARIXException and leaves the stored value as it was.
        /// </summary>
        private void CheckFreeze()
        {
            if (this.IsFrozen)
                throw new IXRARIXException("Frozen analysis information cannot be modified.");
        }

        /// <summary>
        /// The setters accept any value, including negative counts, as long as the object is not
        /// frozen.
        /// </summary>
        public int TotalDegreesOfFreedom
        {
            get
            {
                return mTotalDegreesOfFreedom;
            }
            set
            {
                CheckFreeze();
                mTotalDegreesOfFreedom = value;
            }
        }

        public int NumberOfTermsInStiffnessMatrix
        {
            get
            {
                return mNumberOfTermsInStiffnessMatrix;
            }
            set
            {
                CheckFreeze();
                mNumberOfTermsInStiffnessMatrix = value;
            }
        }

        public int NumberOfNodesInFEMModel
        {
            get { return mNumberOfNodesInFEMModel; }
            set
            {
                CheckFreeze();
                mNumberOfNodesInFEMModel = value;
            }
        }

        public int NumberOfMembersInFEModel
        {
            get
            {
                return mNumberOfMembersInFEModel;
            }
            set
            {
                CheckFreeze();
                mNumberOfMembersInFEModel = value;
            }
        }

        public int NumberOfUniqueMembersInFEModel
        {
            get
            {
                return mNumberOfUniqueMembersInFEModel;
            }
            set
            {
                CheckFreeze();
                mNumberOfUniqueMembersInFEModel = value;
            }
        }

        public int NumberOfPlatesInFEModel
        {
            get
            {
                return mNumberOfPlatesInFEModel;
            }
            set
            {
                CheckFreeze();
                mNumberOfPlatesInFEModel = value;
            }
        }

        public int NumberOfUniquePlatesInFEModel
        {
            get
            {
                return mNumberOfUniquePlatesInFEModel;
            }
            set
            {
                CheckFreeze();
                mNumberOfUniquePlatesInFEModel = value;
            }
        }

        public int NumberOfSpringsInFEModel
        {
            get
            {
                return mNumberOfSpringsInFEModel;
            }
            set
            {
                CheckFreeze();
                mNumberOfSpringsInFEModel = value;
            }
        }

        public double MaximumStiffnessDiagonal
        {
            get
            {
                return mMaximumStiffnessDiagonal;
            }
            set
            {
                CheckFreeze();
                mMaximumStiffnessDiagonal = value;
            }
        }

        public double MinimumStiffnessDiagonal
        {
            get
            {
                return mMinimumStiffnessDiagonal;
            }
            set
            {
                CheckFreeze();
                mMinimumStiffnessDiagonal = value;
            }
        }

        /// <summary>
        /// This count is stored and guarded exactly like the other counts. The class does not
        /// relate it to TotalDegreesOfFreedom.
        /// </summary>
        public int DOFSThatWereLocked
        {
            get
            {
                return mDOFSThatWereLocked;
            }
            set
            {
                CheckFreeze();
                this.mDOFSThatWereLocked = value;
            }
        }

        /// <summary>
        /// The getter returns the stored ImmutableList typed as IReadOnlyList. Callers can read it
        /// but cannot modify it through this property.
        /// </summary>
        public IReadOnlyList<double> LowestFrequencies
        {
            get
            {
                return mLowestFrequencies;
            }
            set
            {
                CheckFreeze();
                // The field holds whatever ToImmutableOrEmpty returns for the assigned list, not
                // the caller's list object itself. The freeze check runs first, so a frozen object
                // never calls the conversion.
                mLowestFrequencies = value.ToImmutableOrEmpty();
            }
        }
    }
}
