using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace VisualAnalysis.Tests.MainWindow
{
    /// <summary>
    /// The main window's commands, read as text from the sources (loading UICommands or
    /// MainWindow would need WPF): UICommands.cs declares them, MainWindow.xaml binds them and the
    /// MainWindow partials hold their handlers. A command without a binding can never run: its
    /// ribbon button, context-menu item and status link stay disabled.
    /// </summary>
    public class CommandBindingTests
    {
        private const string kSource = "src/VisualAnalysis";

        internal static readonly string Root = FindRoot();

        /// <summary>
        /// The folder holding VisualAnalysis.slnx above the test assembly, or above this source
        /// file when the build output lies outside the repo.
        /// </summary>
        private static string FindRoot([CallerFilePath] string source = "")
        {
            var root = new[] { typeof(CommandBindingTests).Assembly.Location, source }
                .Select(path => new DirectoryInfo(Path.GetDirectoryName(path)))
                .Select(folder =>
                {
                    while (folder != null && !File.Exists(Path.Combine(folder.FullName, "VisualAnalysis.slnx")))
                    {
                        folder = folder.Parent;
                    }
                    return folder;
                })
                .FirstOrDefault(folder => folder != null);
            Assert.NotNull(root);
            return root.FullName;
        }

        internal static string Read(string path) => File.ReadAllText(Path.Combine(Root, path));

        /// <summary>Each UICommands command's name and the text of its declaration.</summary>
        private static Dictionary<string, string> Commands() =>
            Regex.Matches(Read(kSource + "/Data/UICommands.cs"), @"public static readonly FullCommand (\w+) = (.*);")
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

        /// <summary>The methods of the MainWindow partials whose parameters are (object, args).</summary>
        private static HashSet<string> Handlers(string argsType)
        {
            var partials = Directory.GetFiles(Path.Combine(Root, kSource), "MainWindow*.cs").Select(File.ReadAllText);
            return partials.SelectMany(text => Regex.Matches(text, @"void (\w+)\(\s*object \w+,\s*" + argsType + @" \w+\)").Select(m => m.Groups[1].Value))
                .ToHashSet();
        }

        /// <summary>MainWindow.xaml's CommandBinding elements: command, Executed and CanExecute.</summary>
        private static List<(string Command, string Executed, string CanExecute)> Bindings()
        {
            var xaml = XDocument.Parse(Read(kSource + "/MainWindow.xaml"));
            return xaml.Descendants().Where(e => e.Name.LocalName == "CommandBinding")
                .Select(e => (Regex.Match((string)e.Attribute("Command"), @"^\{x:Static data:UICommands\.(\w+)\}$").Groups[1].Value,
                              (string)e.Attribute("Executed"), (string)e.Attribute("CanExecute")))
                .ToList();
        }

        [Fact]
        public void EveryCommandIsBoundOnceToAHandlerAndEveryHandlerToACommand()
        {
            var commands = Commands();
            var bindings = Bindings();
            var executed = Handlers("ExecutedRoutedEventArgs");
            var canExecute = Handlers("CanExecuteRoutedEventArgs");

            Assert.True(commands.Count > 100, $"only {commands.Count} commands read from UICommands.cs");
            Assert.Empty(commands.Keys.Except(bindings.Select(b => b.Command)));
            Assert.Empty(bindings.Select(b => b.Command).Except(commands.Keys));
            Assert.Empty(bindings.GroupBy(b => b.Command).Where(g => g.Count() > 1).Select(g => g.Key));
            Assert.Empty(bindings.Where(b => !executed.Contains(b.Executed)).Select(b => b.Command));
            Assert.Empty(bindings.Where(b => b.CanExecute != null && !canExecute.Contains(b.CanExecute)).Select(b => b.Command));
            // A handler that no binding names is a command the user cannot reach.
            Assert.Empty(executed.Except(bindings.Select(b => b.Executed)));
            // Where a partial holds the command's own predicate, the binding uses it.
            Assert.Empty(bindings.Where(b => canExecute.Contains("Can" + b.Command) && b.CanExecute != "Can" + b.Command).Select(b => b.Command));
            // Every predicate enables a command: bound itself, or asked by one that is (CanAddNodeLoad asks IsNodeSelected).
            var partials = string.Concat(Directory.GetFiles(Path.Combine(Root, kSource), "MainWindow*.cs").Select(File.ReadAllText));
            Assert.Empty(canExecute.Except(bindings.Select(b => b.CanExecute)).Where(p => !partials.Contains(p + "(sender, e);")));
        }

        /// <summary>
        /// TabbedWindowFrame runs some commands from its own key handler (HandleIf), which does
        /// nothing for a command without a key gesture; and two commands sharing a gesture would
        /// leave one of them unreachable from the keyboard.
        /// </summary>
        [Fact]
        public void KeyHandledCommandsHaveAGestureAndNoTwoCommandsShareOne()
        {
            var commands = Commands();
            var keyHandled = Directory.GetFiles(Path.Combine(Root, kSource), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"UICommands\.(\w+)\.HandleIf\(").Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            var gestures = commands.SelectMany(c => Regex.Matches(c.Value, @"new KeyGesture\(([^)]*)\)")
                .Select(m => (Command: c.Key, Gesture: Regex.Replace(m.Groups[1].Value, @"\s", ""))));

            Assert.NotEmpty(keyHandled);
            Assert.Empty(keyHandled.Where(c => !commands.TryGetValue(c, out var text) || !text.Contains("new KeyGesture(")));
            Assert.Empty(gestures.GroupBy(g => g.Gesture).Where(g => g.Count() > 1).Select(g => g.Key + ": " + string.Join(", ", g.Select(x => x.Command))));
        }
    }
}
