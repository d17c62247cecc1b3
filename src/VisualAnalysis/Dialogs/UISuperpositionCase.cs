/*
 * Wraps a DependentCase so its factor can be edited beside its read-only case name and result
 * type. Editing Factor replaces the held case with the one WithFactor returns, so Case must be
 * read after editing to get the updated factor.
 */
using System.ComponentModel;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.FEA.Load;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class UISuperpositionCase
    {
        private DependentCase mCase;

        public UISuperpositionCase(DependentCase spc)
        {
            mCase = spc;
        }

        public double Factor
        {
            get { return mCase.Factor;  }
            set
            {
                // The held reference is swapped for WithFactor's result rather than assigned a new
                // factor.
                mCase = mCase.WithFactor(value);
            }
        }
        
        public string CaseName
        {
            get { return mCase.CaseName; }
        }

        public string ResultType
        {
            get { return mCase.ResultType; }          
        }

        [Browsable(false)]
        public DependentCase Case
        {
            get { return mCase; }
        }
    }
}
