/*
 * Wraps spring analysis results as a display object whose attributes give each property a
 * category, label, description and units. Every constructor builds or takes a SpringResultSummary
 * and a display name, and the Force and Moment getters read that summary's F and M ranges. Two
 * setters change later display: OverrideAllCategories replaces every property's category, and
 * ShowSpringName hides or shows the name row through the Category and Visible overrides.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
   [DisplayName("Spring Result")]
   public class UISpringResult : UIVAResult
   {
      private readonly string mName;
      /// <summary>
      /// Shared by all result getters; it is set once in a constructor and never replaced.
      /// </summary>
      public readonly SpringResultSummary SpringResults;
      private string mCategoryOverride;
      private bool mShowName;

      public UISpringResult(SpringResult result)
      {
         Debugging.AssertObject(result, "spring result passed to UISpringResult");
         SpringResults = new SpringResultSummary(result);
         mName = result.Name;
         mCategoryOverride = null;
         mShowName = true;
      }

      public UISpringResult(SpringResultSummary summary, string name)
      {
         Debugging.AssertObject(summary, "SpringResultSummary sent to UISpringResult");
         SpringResults = summary;
         mName = name;
         mCategoryOverride = null;
         mShowName = true;
      }

      public UISpringResult(IEnumerable<SpringResult> results)   
      {
         //if we have an envelope case, do some special things
         var springsEnvelope = new SpringResultSummary(results);
         SpringResults = springsEnvelope;
         // A single result uses its spring's name; any other count, including zero, gives
         // "envelope", and First is then never called.
         mName = results.Count() == 1 
            ? results.First().Spring.Name 
            : "envelope";
         mCategoryOverride = null;
         mShowName = true;
      }

      public void OverrideAllCategories(string catName)
      {
         mCategoryOverride = catName;
      }

      public void ShowSpringName(bool showName)
      {
         mShowName = showName;
      }

      [Category("Selected")]
      [Description("The data object associated with this result.")]
      [DisplayName("Spring")]
      public string SpringName
      {
         get { return mName; }
      }

      [Category("Results")]
      [DisplayName("F")]
      [Description("Shows the force in the spring element selected or the extreme force for all elements.")]
      [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
      public ResultRange Force
      {
         get { return SpringResults.F; }
      }
      [Category("Results")]
      [DisplayName("M")]
      [Description("Shows the moment in the spring element selected or the extreme force for all elements.")]
      [Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
      public ResultRange Moment
      {
         get { return SpringResults.M; }
      }

      public override string Category(string propertyName)
      {
         // A null override falls back to the base category, so passing null to
         // OverrideAllCategories restores the base categories.
         return mCategoryOverride ?? base.Category(propertyName);
      }
      public override bool Visible(string propertyName, string categoryName)
      {
         // Only the name row is toggled here; the string must match the SpringName property name
         // exactly.
         if (propertyName == "SpringName")
         {
            return mShowName;
         }
         return base.Visible(propertyName, categoryName);
      }
   }
}
