/*
 * Renders one task's status as a flow-document section: a bold task-name heading followed by a
 * body built from the task info that a delegate pulls from the open project. OnChange rebuilds
 * every block from scratch, and the hyperlink handlers flip the show-log and show-error-details
 * flags and then call OnChange so the change appears. Status picks a single outcome by priority:
 * not available, then error, then warning, then finished. CheckItem subclasses swap the plain
 * "Finished" text for a check-specific inline, which may be a coloured link that runs a UI
 * command; ModelCheckItem and ResultCheckItem read the project's model check and result check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.UI.Utilities;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis
{
	/// <summary>
	/// Represents a section of the model check panel that gives the status of the specified task.
	/// </summary>
	public class StatusItem : Section
	{
		private readonly string mTaskName;
		/// <summary>
		/// Applied to the open project on every read of Info; a null result makes the item show
		/// "Not Available".
		/// </summary>
		private readonly Func<IReadOnlyVAProject, TaskInfo> mGetInfo;
		/// <summary>
		/// Expansion flags set by the hyperlinks; they live on the item, so a rebuild through
		/// OnChange keeps the user's choice.
		/// </summary>
		private bool mShowLog;
		private bool mShowErrorDetails;

		// The constructor
		public StatusItem(string taskName, Func<IReadOnlyVAProject, TaskInfo> getInfo)
		{
			mTaskName = taskName;
			mGetInfo = getInfo;
			mShowLog = false;
			mShowErrorDetails = false;

			BorderThickness = new System.Windows.Thickness(1);
			// Read from the main window at construction, so Application.Current.MainWindow must
			// already exist when an item is created.
			FontFamily = System.Windows.Application.Current.MainWindow.FontFamily;
		}

		public void OnChange()
		{
			// Clearing first makes a rebuild replace the content instead of appending to it. The
			// constructor adds no blocks, so the section stays empty until OnChange is first
			// called.
			this.Blocks.Clear();
			this.Blocks.Add(Heading());
			this.Blocks.Add(Content());
		}
		#region Get Info

		public TaskInfo Info
		{
			get
			{
				// Recomputed on every access with no caching, so one rebuild calls mGetInfo many
				// times and always sees the current project.
				if (!VA.Controller.IsProjectOpen) return null;
				return mGetInfo(VA.Controller.Project);
			}
		}

		public bool HaveInfo
		{
			get
			{
				return Info != null;
			}
		}

		/// <summary>
		/// There was an error in the most recent run of the item that caused it not to run
		/// </summary>
		public bool HasError
		{
			get
			{
				// True whenever GetError yields a heading, including the case where analysis
				// warnings are promoted to an error.
				return GetError().Item1 != null;
			}
		}

		/// <summary>
		/// There are some warning from the last run
		/// </summary>
		public bool HasWarning
		{
			get
			{
				// Errors take precedence: when a task has both an error and warnings, only the
				// error is reported.
				return HaveInfo && !HasError && Info.Warnings.Any();
			}
		}

		/// <summary>
		/// True if the item should be expanded by default
		/// </summary>
		public virtual bool Expand
		{
			get
			{
				return HasError;
			}
		}

		#endregion Get Info

		#region paragraphs

		private Paragraph Heading()
		{
			return new Paragraph(new Bold(new Run(mTaskName))) { Margin = new System.Windows.Thickness(5, 5, 0, 5), FontSize = 14 };
		}

		private Section Content()
		{
			Section result = new Section();
			result.FontSize = 12;

			// The status block is always present; the log section is added only when Log returns
			// one.
			result.Blocks.Add(Status());

			Section log = Log();
			if (log != null)
			{
				result.Blocks.Add(log);
			}

			return result;
		}

		

		/// <summary>
		/// Check to see if the model passed the checks, or if there are errors or warnings
		/// </summary>
		private Block Status()
		{
			if (!HaveInfo)
			{
				return NotAvailable();
			}
			if (HasError)
			{
				return Error();
			}
			if (HasWarning)
			{
				return Warning();
			}
			return GoodFinish();
		}

		/// <summary>
		/// get the Heading and Details of an error if they exist
		/// </summary>
		private (string, IReadOnlyList<string>) GetError()
		{
			// Info's own error wins. Otherwise, for an AnalysisTaskInfo on a project with
			// mechanism results, the warnings joined by newlines become the heading with no
			// details; for example, warnings "A" and "B" give a two-line heading. With no info at
			// all this falls through to (null, null).
			if (Info?.Error != null)
			{
				return (Info.Error.Heading, Info.Error.Details);
			}
			else if (Info is AnalysisTaskInfo)
			{
				// Some known errors which are stored in a different spot
				if (VA.Controller.Project.HasMechanismResults())
				{
					return (string.Join(Environment.NewLine, Info.Warnings), null);
				}
			}
			return (null, null);
		}

		private Section Log()
		{
			// Returns null when there is no info or the log is empty, so Content leaves the log
			// out entirely rather than showing a dead link.
			if (HaveInfo && Info.Log.Any())
			{
				Section result = new Section();

				if (mShowLog)
				{
					result.Blocks.Add(MakeHyperlinkParagraph("Hide Log...", OnHideLog));
					result.Blocks.Add(LogHeading());
					result.Blocks.Add(LogList());
				}
				else
				{
					result.Blocks.Add(MakeHyperlinkParagraph("Show Log...", OnShowLog));
				}

				return result;
			}
			else
			{
				return null;
			}
		}

		private Paragraph NotAvailable()
		{
			Paragraph result = GetParagraph();

			result.Inlines.Add(new Run("Not Available"));

			return result;
		}

		/// <summary>
		/// Written information for a successful finish from the model checker.
		/// </summary>
		protected virtual Paragraph GoodFinish()
		{
			Paragraph result = GetParagraph();

			result.Inlines.Add(new Run("Finished"));

			return result;
		}

		/// <summary>
		/// Written information for an error of the task. Along with a
		/// link to show the errors with more details if the details are provided.
		/// </summary>
		/// <returns>A section containing the paragraph and (if details are available) a link block</returns>
		private Section Error()
		{
			Debugging.AssertCondition(HaveInfo, "should have task info if adding the error paragraph");
			Debugging.AssertCondition(HasError, "should have an error if adding the error paragraph");
			// The heading can come from promoted warnings, and in that case details is null, so no
			// details link appears.
			var (heading, details) = GetError();


			Paragraph headingParagraph = GetParagraph();
			headingParagraph.Inlines.Add(new Bold(new Run("Error: ")));
			headingParagraph.Inlines.Add(new Run(heading));
			Section result = new Section();
			result.Blocks.Add(headingParagraph);

			Block detailsBlock = ErrorDetails(details);
			if (detailsBlock != null)
			{
				result.Blocks.Add(detailsBlock);
			}

			return result;
		}

		private Block ErrorDetails(IReadOnlyList<string> errorDetails)
		{
			// Null or empty details give no block, and Error then shows only its heading
			// paragraph.
			if (errorDetails != null && errorDetails.Any())
			{
				if (mShowErrorDetails)
				{
					Section result = new Section();

					result.Blocks.Add(MakeHyperlinkParagraph("Hide Error Details...", OnHideErrorDetails));

					Paragraph paragraph = GetParagraph();
					foreach (string error in errorDetails)
					{
						paragraph.Inlines.Add(new Run(error));

						// Puts line breaks between entries but not after the last one, so the
						// paragraph has no trailing blank line.
						if (error != errorDetails.Last())
						{
							paragraph.Inlines.Add(new LineBreak());
						}
					}

					result.Blocks.Add(paragraph);

					return result;
				}
				else
				{
					return MakeHyperlinkParagraph("Show Error Details...", OnShowErrorDetails);
				}
			}
			else
			{
				return null;
			}
		}
		
		private Paragraph Warning()
		{
			Debugging.AssertCondition(HaveInfo, "should have task info if adding the warning paragraph");
			Debugging.AssertCondition(HasWarning, "should have a warning if adding the warning paragraph");

			Paragraph result = GetParagraph();

			// Each warning gets its own bold prefix and a following line break, so the paragraph
			// lists one warning per line.
			foreach (string warning in Info.Warnings)
			{
				result.Inlines.Add(new Bold(new Run("Warning: ")));
				result.Inlines.Add(new Run(warning));
				result.Inlines.Add(new LineBreak());
			}

			return result;
		}

		#endregion paragraphs

		#region lists
		/// <summary>
		/// Wraps a hyperlink into a paragraph
		/// </summary>
		private Paragraph MakeHyperlinkParagraph(string text, System.Windows.RoutedEventHandler handler)
		{
			Hyperlink hyperlink = MakeHyperlink(text, handler);

			Paragraph result = GetParagraph();

			result.Inlines.Add(hyperlink);

			return result;
		}

		protected static Hyperlink MakeHyperlink(string text, System.Windows.RoutedEventHandler handler)
		{
			return MakeHyperlink(new Run(text), handler);
		}

		protected static Hyperlink MakeHyperlink(Inline text, System.Windows.RoutedEventHandler handler)
		{
			Hyperlink result = new Hyperlink(text);
			// The handler is attached to Click; each rebuild creates fresh hyperlinks with their
			// own subscriptions.
			result.Click += handler;
			return result;
		}

		private Paragraph LogHeading()
		{
			Paragraph result = GetParagraph();

			result.Inlines.Add(new Bold(new Run("Log:")));

			return result;
		}

		private List LogList()
		{
			Debugging.AssertCondition(HaveInfo, "should have task info if adding the log list");
			Debugging.AssertObject(Info.Log, "log in LogList");
			List result = new List();

			result.Margin = new System.Windows.Thickness(20, 0, 0, 5);

			// Entries are listed in reverse of their stored order, and entries flagged as headings
			// are shown in bold.
			foreach (LogEntry log in Info.Log.Reverse())
			{
				result.ListItems.Add(new ListItem(new Paragraph(log.IsHeading ? (Inline)new Bold(new Run(log.Text)) : new Run(log.Text))));
			}

			return result;
		}
		#endregion lists

		private static Paragraph GetParagraph()
		{
			// Body paragraphs share a 20-unit left indent, deeper than the heading's 5, so the
			// content reads as nested under the task name.
			return new Paragraph
			{
				Margin = new System.Windows.Thickness(20, 0, 10, 5)
			};
		}

		#region click events

		private void OnShowLog(object sender, System.Windows.RoutedEventArgs e)
		{
			// Each handler sets its flag and then rebuilds the whole section, since the blocks are
			// not updated in place.
			mShowLog = true;
			OnChange();
		}

		private void OnHideLog(object sender, System.Windows.RoutedEventArgs e)
		{
			mShowLog = false;
			OnChange();
		}

		private void OnShowErrorDetails(object sender, System.Windows.RoutedEventArgs e)
		{
			mShowErrorDetails = true;
			OnChange();
		}

		private void OnHideErrorDetails(object sender, System.Windows.RoutedEventArgs e)
		{
			mShowErrorDetails = false;
			OnChange();
		}

        #endregion click events
	}

	/// <summary>
	/// Adds a check-specific replacement for the "Finished" text and a brush used to draw report
	/// links.
	/// </summary>
	public abstract class CheckItem : StatusItem
	{
		protected readonly SolidColorBrush mErrorBrush;

		public CheckItem(string taskName, Func<IReadOnlyVAProject, TaskInfo> getInfo, SolidColorBrush errorBrush) : base(taskName, getInfo)
		{
			mErrorBrush = errorBrush;
		}

		/// <summary>
		/// Written information for a successful finish from the model checker.
		/// </summary>
		protected override Paragraph GoodFinish()
		{
			// Keeps the base "Finished" text when CheckStatus returns null, for example when no
			// project is open or the check has not run; otherwise the status inline replaces it.
			Paragraph paragraph = base.GoodFinish();
			Inline status = CheckStatus();
			if (status != null)
			{
				paragraph.Inlines.Clear();
				paragraph.Inlines.Add(status);
			}
			return paragraph;
		}

		protected abstract Inline CheckStatus();

		protected Hyperlink ReportLink(string msg, FullCommand command)
		{
			Bold content = new Bold(new Run(msg));
			// The link text is 1.2 times the inherited font size and drawn in the error brush.
			// Clicking it runs the command with a null parameter and this item as the target.
			content.FontSize *= 1.2;
			content.Foreground = mErrorBrush;
			return MakeHyperlink(content, (x, y) => command.Execute(null, this));
		}

	}

	public class ModelCheckItem : CheckItem
	{
		/// <summary>
		/// Supplies a TaskInfo with no warnings once a model check exists and null before that, so
		/// availability tracks whether the check has run.
		/// </summary>
		public ModelCheckItem(SolidColorBrush errorBrush) : base("Model Check", p => p.ModelCheck == null ? null : new TaskInfo(Enumerable.Empty<string>()), errorBrush) { }

		protected override Inline CheckStatus()
		{
			if (VA.Controller.IsProjectOpen && VA.Controller.Project.ModelCheck != null)
			{
				var modelCheck = VA.Controller.Project.ModelCheck;
				if (modelCheck.HasMessages)
				{
					// Labelled "Errors" if any error messages exist, otherwise "Warnings"; either
					// way the link opens the model-check report.
					return ReportLink((modelCheck.ErrorMessages.Any() ? "Errors" : "Warnings") + " Found: Click for a Report", UICommands.CheckModelForErrors);
				}
				else
				{
					return new Run("No Issues Identified");
				}
			}
			else
			{
				return null;
			}
		}

		public override bool Expand
		{
			get
			{
				// Also expands when the model check has messages, so found problems are visible
				// without a click.
				return base.Expand
					|| (VA.Controller.IsProjectOpen && VA.Controller.Project.ModelCheck != null && VA.Controller.Project.ModelCheck.HasMessages);
			}
		}
	}

	public class ResultCheckItem : CheckItem
	{
		/// <summary>
		/// Unlike the model check, this item's availability, errors and warnings come straight from
		/// the project's CheckResultsInfo.
		/// </summary>
		public ResultCheckItem(SolidColorBrush errorBrush) : base("Result Check", p => p.CheckResultsInfo, errorBrush) { }

		protected override Inline CheckStatus()
		{
			if (VA.Controller.IsProjectOpen && VA.Controller.Project.ResultCheck != null)
			{
				if(VA.Controller.Project.ResultCheck.HasIssues)
				{
					return ReportLink("Issues Found: Click for a Report", UICommands.ResultValidation);
				}
				else
				{
					return new Run("No Issues Identified");
				}
			}
			else
			{
				return null;
			}
		}

		public override bool Expand
		{
			get
			{
				// Also expands when the result check reports issues.
				return base.Expand
					|| (VA.Controller.IsProjectOpen && VA.Controller.Project.ResultCheck != null && VA.Controller.Project.ResultCheck.HasIssues);
			}
		}
	}
}
