/*
 * Builds the member local displacements report table, with one row per member, per result case and
 * per sample position along the member. GenerateTable walks the result cases, skips members that
 * are unknown or rigid links, and passes each normalised position to HandleMemberResult. That
 * method turns the position into a distance and fills the row's cells in a fixed column order.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
	class MemberLocalDisplacementsTable : VAReportTable
	{
		public override string Description => "Member local displacements";

		public override ReportTable CloneDefault() { return new MemberLocalDisplacementsTable(); }

		public override Type DataType => typeof(Member);

		protected override bool GenerateTable(IVATextReport report, bool testOnly)
		{
			bool generated = false;
			var members = report.Members.ToList();

			foreach (var result in report.ResultCasesWithRealResults)
			{
				foreach (var memberResult in result.MemberResults)
				{
					// Members are matched by name; a result with no matching member is skipped.
					Member member = members.Where(x => x.Name == memberResult.MemberName).FirstOrDefault();

					if (member == null || member.IsARigidLink)
					{
						continue;
					}

					for (int i = 0; i < MemberResultLocations; i++)
					{
						// In test mode the first row that would be written returns true without
						// adding anything.
						if (testOnly)
						{
							return true;
						}

						// Fraction of the length from 0 to 1; with 5 locations, i gives 0, 0.25,
						// 0.5, 0.75 and 1.
						double x = i / (double)(MemberResultLocations - 1);
						HandleMemberResult(result.FullName, memberResult, x);

						generated = true;
					}
				}
			}

			return generated;
		}

		private void HandleMemberResult(string resultName, MemberResult result, double x)
		{
			// Turns the fraction into a distance, e.g. 0.5 on a member of length 6 gives 3; every
			// cell and the offset column use this distance.
			x *= result.ModelObject.Length;

			Func<MemberDisplacement, double> rel = (dir) => VATextReport.DeflectionSpanRatio(result.RelativeDisplacementAtOffset(dir, x), result.ModelObject.Length);

			TableRow row = AddRow(result.ModelObject);
			int col = 0;

			// The column order is member, case and offset. Then comes a value and WhenAtOffset
			// cell for each of Dx, Dy and Dz, then the relative displacement and its span ratio
			// for Dy and Dz.
			row.AddCell(col++, result.MemberName, "");
			row.AddCell(col++, resultName, "");
			row.AddCell(col++, x, "");
			AddResultCells(row, result, x, MemberDisplacement.Dx, ref col);
			AddResultCells(row, result, x, MemberDisplacement.Dy, ref col);
			AddResultCells(row, result, x, MemberDisplacement.Dz, ref col);
			row.AddCell(col++, result.RelativeDisplacementAtOffset(MemberDisplacement.Dy, x), "");
			row.AddCell(col++, rel(MemberDisplacement.Dy), "");
			row.AddCell(col++, result.RelativeDisplacementAtOffset(MemberDisplacement.Dz, x), "");
			row.AddCell(col++, rel(MemberDisplacement.Dz), "");
		}

		private void AddResultCells(TableRow row, MemberResult result, double x, MemberDisplacement dir, ref int col)
		{
			row.AddCell(col++, result.ValueAtOffset(dir, x), "");
			row.AddCell(col++, result.WhenAtOffset(dir, x).ToString(), "");
		}

		public override bool IsAvailableForProject(IReadOnlyVAProject project)
		{
			//Members that are not rigidlinks have local x-displacements
			return project.Results.Any((r) => r.MemberResults.Any((mr) => !mr.DataObject.IsARigidLink));

		}
	}

}
