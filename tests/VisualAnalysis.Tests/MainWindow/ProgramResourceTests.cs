using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources.Extensions;
using System.Text.RegularExpressions;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.VisualAnalysis.Management;
using Xunit;

namespace VisualAnalysis.Tests.MainWindow
{
    /// <summary>
    /// The built program carries the resources its code names: the Properties.Resources entries
    /// (bitmaps, cursor bytes) and the images of the /Resources/... pack URIs, read from the
    /// assembly's manifest resources without loading any of them.
    /// </summary>
    public class ProgramResourceTests
    {
        /// <summary>
        /// The entries of the manifest resource, each with its value read only when the type
        /// wanted is primitive (the preserialized format's reader also reads the plain one; a
        /// System.Drawing bitmap is not made here).
        /// </summary>
        private static Dictionary<string, object> Entries(string manifestName, Func<string, bool> readValue)
        {
            using var stream = typeof(VA).Assembly.GetManifestResourceStream(manifestName);
            Assert.True(stream != null, manifestName + " is not in the assembly");
            using var reader = new DeserializingResourceReader(stream);
            var entries = new Dictionary<string, object>();
            for (var e = reader.GetEnumerator(); e.MoveNext();)
                entries[(string)e.Key] = readValue((string)e.Key) ? e.Value : null;
            return entries;
        }

        [Fact]
        public void TheAssemblyCarriesEveryResourceTheCodeNames()
        {
            var designer = CommandBindingTests.Read("src/VisualAnalysis/Properties/Resources.Designer.cs");
            var named = Regex.Matches(designer, @"internal static (\S+) \w+ \{\s*get \{\s*(?:object obj = )?ResourceManager\.Get(?:Object|String)\(""(\w+)""")
                .ToDictionary(m => m.Groups[2].Value, m => m.Groups[1].Value);
            var carried = Entries("IXRARIX.VisualAnalysis.Properties.Resources.resources", name => named.GetValueOrDefault(name) != "System.Drawing.Bitmap");
            Assert.True(named.Count > 90, $"only {named.Count} entries read from the Designer");
            Assert.Empty(named.Keys.Except(carried.Keys));
            Assert.All(named.Where(n => n.Value == "byte[]"), n => Assert.IsType<byte[]>(carried[n.Key]));

            // Pack URIs into /Resources/, with the file names joined to a folder in the same file,
            // and the pictures of the parametric shapes.
            var sources = new[] { "src/VisualAnalysis", "src/UI" }
                .SelectMany(d => Directory.GetFiles(Path.Combine(CommandBindingTests.Root, d), "*.*", SearchOption.AllDirectories))
                .Where(f => (f.EndsWith(".cs") || f.EndsWith(".xaml")) && !f.Contains("/obj/")).Select(File.ReadAllText);
            var paths = sources.SelectMany(text => Regex.Matches(text, @"/VisualAnalysis;component/(Resources/[^""'\s)]*)").Select(m => m.Groups[1].Value)
                .SelectMany(uri => uri.EndsWith("/") ? Regex.Matches(text, @"""([\w\-]+\.(?:png|bmp))""").Select(f => uri + f.Groups[1].Value) : new[] { uri }))
                .Where(uri => !uri.EndsWith("/"))
                .Concat(ParametricShapeManager.ShapeTypes.Select(t => ParametricShapeManager.Image(ParametricShapeManager.DisplayName(t), false))
                    .Where(image => image != null).Select(image => image.Split("component/")[1]))
                .Distinct().ToList();
            var built = Entries("VisualAnalysis.g.resources", name => false);
            Assert.True(paths.Count > 40, $"only {paths.Count} pack URIs found");
            Assert.Empty(paths.Where(p => !built.ContainsKey(p.ToLowerInvariant())));
        }
    }
}
