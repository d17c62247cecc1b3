/*
 * Tests AnalysisPerformance's range check, its choice of result locations per member type and its
 * binary round trip, including a layout that carries a base data block ahead of the five values.
 * It also tests FEAStopException's names for each task error and its formatted error details.
 */
using System;
using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.FEA.Interop;
using Xunit;

namespace VisualAnalysis.Tests.FEA
{
    public class AnalysisPerformanceTests
    {
        [Fact]
        public void ResultLocationsMustLieFrom3To201()
        {
            // Both bounds are allowed, so 3 and 201 pass while 2 and 202 fail.
            const string message = "Please enter a value between 3 and 201.";
            Assert.Null(AnalysisPerformance.Default.IsValid());
            Assert.Null(new AnalysisPerformance(3, 3, 3, 3, 3).IsValid());
            Assert.Equal(message, AnalysisPerformance.Default.WithNoLoads(2).IsValid());
            Assert.Equal(message, AnalysisPerformance.Default.WithTimeHistory(202).IsValid());

            var performance = new AnalysisPerformance(3, 50, 101, 150, 201);
            // The uniform, partial and point member types read the second, third and fourth
            // constructor values.
            Assert.Equal(50, performance.ResultLocations(ETMemberType.UNIFORM_MEMBERTYPE));
            Assert.Equal(101, performance.ResultLocations(ETMemberType.PARTIAL_MEMBERTYPE));
            Assert.Equal(150, performance.ResultLocations(ETMemberType.POINT_MEMBERTYPE));
            // A member type outside the enum throws instead of falling back to some value.
            Assert.Throws<IXRARIXException>(() => performance.ResultLocations((ETMemberType)99));
        }

        [Fact]
        public void PerformanceIsWrittenAndReadBackAndOldFilesSkipTheirBaseData()
        {
            var performance = new AnalysisPerformance(3, 50, 101, 150, 201);
            var stream = new MemoryStream();
            performance.Write(new BinaryWriter(stream));
            stream.Position = 0;
            // The reader reads back exactly what Write wrote, as value equality shows.
            Assert.Equal(performance, new AnalysisPerformance(new BinaryReader(stream)));

            // A 2014 file holds a base data block (version, id, name, flag) before the values.
            stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(20140923);
            writer.Write(20140923);
            writer.Write(7);
            writer.Write("Performance");
            writer.Write(true);
            // The five values are stored as shorts, in constructor order.
            foreach (short value in new short[] { 3, 50, 101, 150, 201 })
                writer.Write(value);
            writer.Write(20140923);
            stream.Position = 0;
            // The reader skips the leading block and still reads the same five values.
            Assert.Equal(performance, new AnalysisPerformance(new BinaryReader(stream)));
        }

        [Fact]
        public void StopExceptionNamesItsTaskError()
        {
            Assert.Equal("Error in the model", new FEAStopException("x", ETTaskError.BAD_MODEL).TaskErrorName);
            Assert.Equal("Stiffness matrix is not positive definite", new FEAStopException("x", ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS).TaskErrorName);
            Assert.Equal("Cancelled", new FEAStopException("x", ETTaskError.Cancel).TaskErrorName);
            // Any value outside the enum gets the fallback name.
            Assert.Equal("Unknown task error", new FEAStopException("x", (ETTaskError)99).TaskErrorName);
            // Every defined task error has a name of its own, so adding an enum value without a
            // name fails here.
            foreach (var error in Enum.GetValues<ETTaskError>())
                Assert.NotEqual("Unknown task error", new FEAStopException("x", error).TaskErrorName);

            var stop = new FEAStopException("Analysis stopped", ETTaskError.ERROR);
            // The arguments fill the format placeholders, giving one finished detail string.
            stop.AddErrorDetail("Node {0} is free", 12);
            Assert.Equal(new[] { "Node 12 is free" }, stop.ErrorDetails);
        }
    }
}
