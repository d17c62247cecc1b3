/*
 * Covers the rows every design type shares: deflection limits and size constraints.
 * UIDeflectionLimit switches a limit between ratio and length forms and changes the units shown
 * for its values. A minimal Builder and UIParameters let the shared rows be tested without any
 * material's own parameters: the grid copies its original on the first edit, so the original never
 * changes, and the edited copy is saved, read back and made the new base.
 */
using System.Collections.Immutable;
using System.IO;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members;
using Xunit;

namespace VisualAnalysis.Tests.Design
{
    public class DesignParametersTests
    {
        [Fact]
        public void ADeflectionLimitIsARatioOrALength()
        {
            // L/360 live, L/240 for the other cases.
            var ui = new UIDeflectionLimit(DeflectionLimit.PreferedLimit(true), false);
            Assert.Equal("Span Ratio", ui.Type);
            Assert.Equal(360, ui.Live);
            // Span ratios have no units.
            Assert.Equal(ETUnit.UNITLESS_UNIT, ui.UnitsAttribute(nameof(ui.Live)).Unit);

            // Ratio to ratio keeps the values.
            ui.Type = "Total Span Ratio";
            Assert.Equal(DeflectionType.TotalSpanRatio, ui.Template.Type);
            Assert.Equal(240, ui.Template.RawLimit(DeflectionCaseType.DeadPlusLive));

            // Ratio to length takes the length defaults (1 in), shown as small lengths.
            ui.Type = "Deflection";
            // Switching from a ratio to a length is a change, and its values start from the length
            // defaults.
            Assert.True(ui.HasChange);
            Assert.False(ui.Template.IsRatioLimit);
            Assert.Equal(1, ui.Template.RawLimit(DeflectionCaseType.LiveOnly));
            // The template becomes the base before the units are checked, so the grid shows the
            // new type's units.
            ui.ResetTemplate(ui.Template);
            Assert.Equal(ETUnit.LENGTH_SMALL_UNIT, ui.UnitsAttribute(nameof(ui.Live)).Unit);

            // "None" removes the limit, and its values are hidden.
            ui.Type = "None";
            ui.ResetTemplate(ui.Template);
            Assert.Equal("None", ui.Type);
            Assert.False(ui.Visible(nameof(ui.Live), ui.Category(nameof(ui.Live))));
        }

        /// <summary>
        /// The smallest ParametersBuilder: it only names the generic design type, so just the
        /// shared fields are written and read.
        /// </summary>
        private class Builder : ParametersBuilder
        {
            public Builder() { }
            public Builder(Builder other) : base(other) { }
            public override MemberDesignType DesignType => MemberDesignType.Generic;
        }

        /// <summary>
        /// No categories of its own, so only the shared rows appear.
        /// </summary>
        private class UIParameters : UIDesignParameters<Builder>
        {
            public UIParameters(Builder builder) : base(builder, new double[0]) { }
            /// <summary>
            /// Each edit starts from a copy of the original, so the original's size constraints
            /// stay None.
            /// </summary>
            protected override void UpdateTemplate() => mTemplate = new Builder(mOriginal);
            public override ImmutableList<string> GetOrderedCategories() => ImmutableList<string>.Empty;
        }

        [Fact]
        public void SharedRowsEditACopyThatIsSavedAndReadBack()
        {
            var original = new Builder();
            var ui = new UIParameters(original);
            Assert.Null(ui.Template);
            Assert.Equal("Deflections - Weak (dz)", ui.Category(nameof(ui.LiveDeflectionLimitWeak)));
            // No weak-axis limit by default, so its values are hidden.
            Assert.False(ui.Visible(nameof(ui.LiveDeflectionLimitWeak), "Deflections - Weak (dz)"));

            // The depth limit is switched on before a maximum is set.
            ui.LimitDepth = true;
            ui.MaxDepth = 24;
            ui.LiveDeflectionLimitStrong = 480;
            var edited = (Builder)ui.Template;
            Assert.Equal(24, edited.SizeConstraints.MaximumDepth);
            Assert.Equal(480, edited.StrongDeflectionLimit.RawLimit(DeflectionCaseType.LiveOnly));
            Assert.Equal(SizeConstraint.None, original.SizeConstraints);

            var stream = new MemoryStream();
            edited.Write(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new Builder();
            read.Read(new BinaryReader(stream), null);
            Assert.Equal(edited.SizeConstraints, read.SizeConstraints);
            Assert.Equal(edited.StrongDeflectionLimit, read.StrongDeflectionLimit);
            // No weak-axis limit was set, so none is read back.
            Assert.Null(read.WeakDeflectionLimit);

            ui.ClearTemplate(read);
            Assert.Null(ui.Template);
            // After clearing, the grid shows the read builder's values.
            Assert.Equal(480, ui.LiveDeflectionLimitStrong);
        }
    }
}
