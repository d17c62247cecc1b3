/*
 * Each test calls a static helper or an extension method directly and asserts on its result, so no
 * view model is built. The nested Row calls UIObject's GetRawValue, GetProperty and GetFormat from
 * inside a subclass and returns what they produce. The performance test sweeps every member type
 * and several model sizes to check the range rule for section counts, then pins a few exact
 * counts.
 */
using System;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.FEA;
using Xunit;

namespace VisualAnalysis.Tests
{
    /// <summary>
    /// The library helpers the property-grid view models call: axis and enum text, the double
    /// tests, the yes/no text, the performance options and UIObject's raw value and format.
    /// </summary>
    public class ViewModelHelperTests
    {
        /// <summary>
        /// DatabaseShape has no Description but still parses from "Database Shape";
        /// StandardParametric parses from its Description text.
        /// </summary>
        private enum Sample
        {
            DatabaseShape,
            [System.ComponentModel.Description("Parametric Shape")]
            StandardParametric
        }

        private class Row : UIObject
        {
            /// <summary>
            /// With this attribute GetFormat reports NICE_UNIT and 3 digits; Plain has no attribute
            /// and reports NICE_UNIT with −1 digits.
            /// </summary>
            [Format(ETUnitFormat.NICE_UNIT, 3)]
            public double Formatted { get; set; } = 1.5;

            public double Plain { get; set; } = 2.5;

            public object Raw(string name) => GetRawValue(name);

            /// <summary>
            /// GetFormat returns its results through out parameters; packing them into a tuple lets
            /// the test compare both in one assert.
            /// </summary>
            public (ETUnitFormat, int) Format(string name)
            {
                GetFormat(name, GetProperty(name), out ETUnitFormat format, out int digits);
                return (format, digits);
            }
        }

        [Fact]
        public void AxesShowAsTheirLetterAndParseBack()
        {
            Assert.Equal(new[] { Cartesian.X, Cartesian.Y, Cartesian.Z }, CartesianHelpers.Cartesians);
            foreach (var axis in CartesianHelpers.Cartesians)
            {
                // Round trip: the text from ToString must parse back to the same axis.
                Assert.True(CartesianHelpers.TryParse(CartesianHelpers.ToString(axis), out Cartesian read));
                Assert.Equal(axis, read);
            }
            // Surrounding spaces and lower case are accepted; an unknown letter or null gives
            // false rather than throwing.
            Assert.True(CartesianHelpers.TryParse(" y ", out Cartesian y));
            Assert.Equal(Cartesian.Y, y);
            Assert.False(CartesianHelpers.TryParse("W", out _));
            Assert.False(CartesianHelpers.TryParse(null, out _));
        }

        [Fact]
        public void EnumsParseByNameOrNiceName()
        {
            Assert.Equal(Sample.DatabaseShape, "Database Shape".Parse<Sample>());
            Assert.Equal(Sample.DatabaseShape, "databaseshape".Parse<Sample>());
            Assert.Equal(Sample.StandardParametric, "Parametric Shape".Parse<Sample>());
            // Unknown text and null give null rather than throwing, so Parse returns a nullable
            // enum.
            Assert.Null("<ShapeBuilder...>".Parse<Sample>());
            Assert.Null(((string)null).Parse<Sample>());
        }

        [Fact]
        public void DoubleTestsUseTheTolerance()
        {
            Assert.False(0.0.NotZero());
            Assert.True(0.5.NotZero());
            // A difference of 1e-12 counts as equal, while 0.001 does not.
            Assert.False(1.0.NotEquals(1.0 + 1e-12));
            Assert.True(1.0.NotEquals(1.001));
            // 135 × π / 180 = 0.75π, compared to 12 decimal places.
            Assert.Equal(Math.PI * 0.75, 135.0.ToRadians(), 12);
            Assert.Equal("Yes", StringHelpers.YesNoText(true));
            Assert.Equal("No", StringHelpers.YesNoText(false));
        }

        [Fact]
        public void BuiltInPerformanceOptionsGiveOddCountsThatShrinkWithModelSize()
        {
            Assert.Equal(new[] { "Fastest", "Fast", "Normal", "Accurate", "Custom" }, AnalysisCriteria.PerformanceOptionNames.Values);
            // Undefined has no name entry, so it never appears among the option names.
            Assert.False(AnalysisCriteria.PerformanceOptionNames.ContainsKey(PerformanceOption.Undefined));

            var types = Enum.GetValues(typeof(ETMemberType)).Cast<ETMemberType>().ToList();
            foreach (var option in new[] { PerformanceOption.Fastest, PerformanceOption.Fast, PerformanceOption.Normal, PerformanceOption.Accurate })
            {
                foreach (var type in types)
                {
                    // Sizes from 1 to a million members cover both tiny and very large models;
                    // every count must be odd and lie between 3 and 201.
                    foreach (int members in new[] { 1, 500, 5000, 1000000 })
                    {
                        int count = AnalysisCriteria.BuiltInMemberSections(option, type, members);
                        Assert.InRange(count, 3, 201);
                        Assert.Equal(1, count % 2);
                    }
                }
            }

            // Accurate keeps every section whatever the size; Normal thins out a large model.
            Assert.Equal(201, AnalysisCriteria.BuiltInMemberSections(PerformanceOption.Accurate, ETMemberType.POINT_MEMBERTYPE, 100000));
            // A 100-member model under Normal gets 101 sections.
            Assert.Equal(101, AnalysisCriteria.BuiltInMemberSections(PerformanceOption.Normal, ETMemberType.UNIFORM_MEMBERTYPE, 100));
            // At 5000 members Normal drops below the 101 it gives a small model.
            Assert.True(AnalysisCriteria.BuiltInMemberSections(PerformanceOption.Normal, ETMemberType.UNIFORM_MEMBERTYPE, 5000) < 101);
            // At the same size, Fastest gives fewer sections than Fast.
            Assert.True(AnalysisCriteria.BuiltInMemberSections(PerformanceOption.Fastest, ETMemberType.UNIFORM_MEMBERTYPE, 100)
                < AnalysisCriteria.BuiltInMemberSections(PerformanceOption.Fast, ETMemberType.UNIFORM_MEMBERTYPE, 100));
            // Custom has no built-in count; for point members it returns the default
            // concentrated-load setting.
            Assert.Equal(AnalysisPerformance.Default.ConcentratedLoads, AnalysisCriteria.BuiltInMemberSections(PerformanceOption.Custom, ETMemberType.POINT_MEMBERTYPE, 10));
        }

        [Fact]
        public void UIObjectGivesRawValuesAndFormats()
        {
            var row = new Row();
            // Raw returns the boxed property value, and a name that matches no property gives
            // null.
            Assert.Equal(1.5, row.Raw("Formatted"));
            Assert.Null(row.Raw("Missing"));
            Assert.Equal((ETUnitFormat.NICE_UNIT, 3), row.Format("Formatted"));
            Assert.Equal((ETUnitFormat.NICE_UNIT, -1), row.Format("Plain"));
        }
    }
}
