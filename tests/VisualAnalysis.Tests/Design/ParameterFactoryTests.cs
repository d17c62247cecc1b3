/*
 * Checks that ParameterFactory can create, write and read a builder for every design type it
 * lists. Read is given only the bytes, so the type must be recoverable from what Write stored;
 * writing the builder that was read must then give the same bytes again.
 */
using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members;
using Xunit;

namespace VisualAnalysis.Tests.Design
{
    public class ParameterFactoryTests
    {
        /// <summary>
        /// Goes through the factory's Write rather than the builder's own Write, because the
        /// factory's Read has to find the type in the stream.
        /// </summary>
        static byte[] Written(ParametersBuilder builder)
        {
            var stream = new MemoryStream();
            ParameterFactory.Write(new BinaryWriter(stream), builder);
            return stream.ToArray();
        }

        [Fact]
        public void EachDesignTypeGetsItsBuilderWhichIsWrittenAndReadBackEqual()
        {
            // Every type but Unknown, each written, read back and written again to the same bytes.
            Assert.Equal(7, ParameterFactory.Types.Count);
            foreach (MemberDesignType type in ParameterFactory.Types)
            {
                ParametersBuilder builder = ParameterFactory.Create(DesignParameterCriteria.Default, type);
                Assert.Equal(type, builder.DesignType);
                byte[] bytes = Written(builder);
                ParametersBuilder read = ParameterFactory.Read(new BinaryReader(new MemoryStream(bytes)), null);
                Assert.Equal(type, read.DesignType);
                Assert.Equal(bytes, Written(read));
            }
            Assert.Equal("Cold Form Steel", MemberDesignType.ColdForm.Name());
            // Asking for Unknown throws IXRARIXException instead of returning a builder.
            Assert.Throws<IXRARIXException>(() => ParameterFactory.Create(DesignParameterCriteria.Default, MemberDesignType.Unknown));
        }
    }
}
