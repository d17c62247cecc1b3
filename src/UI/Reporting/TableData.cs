/*
 * Holds a fixed-size grid of strings for a report table: two heading rows per column (title and
 * subheading) and the data cells, stored flat in row-major order. Callers fill it by appending
 * through SetHeading, SetSubHeading and SetData, and each of these moves its own cursor forward.
 * The getters return copies, and they return arrays of nulls unless every heading, subheading and
 * data cell has been written. ClearTable allows the grid to be filled again with the same
 * dimensions.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Reporting
{
	public class TableData
	{
		public readonly string Title;
		public readonly int ColumnCount;
		public readonly int DataRowCount;
		private string mFootnote;

		private string[,] mHeadingObjects;
		private string[] mData;
		private int mDataCount;

		/// <summary>
		/// These are independent append positions, one per kind of slot. Each equals the number of
		/// slots of that kind written so far.
		/// </summary>
		private int headingCounter, subHeadingCounter, dataCounter;

		public string Footnote
		{ get { return mFootnote; } set { mFootnote = value; } }

		public TableData(string tableTitle, int columnCount, int dataRowCount, string footnote = null)
		{
			Debugging.CheckCondition(string.IsNullOrEmpty(tableTitle) == false);
			Debugging.AssertCondition(columnCount > 0, "column count must be positive");
			Debugging.AssertCondition(dataRowCount >= 0, "data row count cannot be negative");

			Title = tableTitle;
			ColumnCount = columnCount;

			mHeadingObjects = new string[2, ColumnCount];

			DataRowCount = dataRowCount;
			Footnote = footnote; 
			// For example, 3 columns × 4 rows give 12 cells. With zero rows the data array is
			// empty, and the table counts as filled once all headings and subheadings are set.
			mDataCount = ColumnCount * DataRowCount;
			mData = new string[mDataCount];
			headingCounter = 0;
			subHeadingCounter = 0;
			dataCounter = 0;
		}

		/// <summary>
		/// Copies every array element into new arrays, so later writes to either instance don't
		/// affect the other. The cursors are copied too, so a partly filled source stays partly
		/// filled in the copy.
		/// </summary>
		public TableData(TableData data)
		{
			Debugging.AssertObject(data, "TableData can't be copied if it is null");

			Title = data.Title;
			ColumnCount = data.ColumnCount;

			mHeadingObjects = new string[2, ColumnCount];
			for (int k = 0; k < ColumnCount; k++)
			{
				mHeadingObjects[0, k] = data.mHeadingObjects[0, k];
				mHeadingObjects[1, k] = data.mHeadingObjects[1, k];
			}

			DataRowCount = data.DataRowCount;
			Footnote = data.Footnote;
			mDataCount = data.mDataCount;
			mData = new string[mDataCount];

			for (int d = 0; d < mDataCount; d++)
			{
				mData[d] = data.mData[d];
			}

			headingCounter = data.headingCounter;
			subHeadingCounter = data.subHeadingCounter;
			dataCounter = data.dataCounter;
		}

		public void SetHeading(string s)
		{
			Debugging.CheckCondition(headingCounter < ColumnCount);
			if (headingCounter < ColumnCount)
			{
				mHeadingObjects[0, headingCounter] = s;
				headingCounter++;
			}
		}

		public void SetSubHeading(string s)
		{
			Debugging.CheckCondition(subHeadingCounter < ColumnCount);
			if (subHeadingCounter < ColumnCount)
			{
				mHeadingObjects[1, subHeadingCounter] = s;
				subHeadingCounter++;
			}
		}

		public void SetData(string s)
		{
			Debugging.CheckCondition(dataCounter < mDataCount);
			// Writes beyond capacity are dropped rather than overwriting earlier cells.
			if (dataCounter < mDataCount)
			{
				mData[dataCounter] = s;
				dataCounter++;
			}
		}

		/// <summary>
		/// Dimensions stay the same; only the contents and the cursors go back to empty.
		/// </summary>
		public void ClearTable()
		{
			mHeadingObjects = new string[2, ColumnCount];
			mData = new string[mDataCount];
			headingCounter = 0;
			subHeadingCounter = 0;
			dataCounter = 0;
		}

		private bool IsFilled()
		{
			// The table counts as filled only when all three cursors have reached their capacity.
			bool isFilled = headingCounter == subHeadingCounter && headingCounter == ColumnCount;
			if (isFilled)
				isFilled = dataCounter == mDataCount;

			Debugging.CheckCondition(isFilled);
			return isFilled;
		}

		public string[,] GetHeadingObjects()
		{
			var result = new string[2, ColumnCount];
			// An unfilled table yields an array of the right shape that holds only nulls, never
			// partial content.
			if (IsFilled())
			{
				for (int i = 0; i <= 1; i++)
				{
					for (int j = 0; j < ColumnCount; j++)
					{
						result[i, j] = mHeadingObjects[i, j];
					}
				}
			}
			return result;
		}

		public string[] GetHeadingTitles()
		{
			string[] result = new string[ColumnCount];
			if (IsFilled())
			{
				for (int j = 0; j < ColumnCount; j++)
				{
					result[j] = mHeadingObjects[0, j];
				}
			}
			return result;
		}

		public string[] GetSubHeadings()
		{
			string[] result = new string[ColumnCount];
			if (IsFilled())
			{
				for (int j = 0; j < ColumnCount; j++)
				{
					result[j] = mHeadingObjects[1, j];
				}
			}
			return result;
		}

		public string[] GetDataRow(int zeroBasedRow)
		{
			var result = new string[ColumnCount];
			Debugging.CheckCondition(zeroBasedRow < DataRowCount);
			// A negative row passes this test but gives a negative start, which the bounds check
			// below turns into an all-null result.
			if (zeroBasedRow < DataRowCount)
			{
				if (IsFilled())
				{
					// Rows are contiguous slices of the flat array. Row 2 of a 3-column table
					// reads cells 6, 7 and 8.
					int start = zeroBasedRow * ColumnCount;
					int stop = start + ColumnCount;
					Debugging.CheckCondition((start >= 0) && (stop <= mDataCount));
					if ((start >= 0) && (stop <= mDataCount))
					{
						int r = 0;
						for (int k = start; k < stop; k++)
						{
							result[r] = mData[k];
							r++;
						}
					}
				}
			}
			return result;
		}
	}
}
