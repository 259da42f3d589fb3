/*
 * Shows the data of program ports as a scrollable text grid made of sections that share one global
 * row and column space. Scalar and struct ports go into two-column name/value sections stacked on
 * the left. One-dimensional arrays, arrays of structures, two-dimensional arrays and matrices are
 * laid out to the right, with a shared index column beside the array sections. Each section first
 * fixes its row and column counts in Update, then its pixel size in CalculateSize, and then the
 * view places it with FitSectionsToGrid and LayoutSections. Row heights come from one shared list
 * of multi-line rows, so every section in the same global row is equally tall. Mouse selection is
 * kept in global cell coordinates and can be copied to the clipboard in several formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using TallaRo.Studio;
using WelreVio.Controls;
using WelreVio.Data.GarmetraLinq;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using Garmetra;
using WelreVio.Program;
using static ZENLEVIO.Common.Translator;
using Message = System.Windows.Forms.Message;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace WelreVio.Data
{
	/// <summary>
	/// Grid control that owns every section, the shared row-height table, the selection and the
	/// tooltip state. Each section has a grid offset (Column, Row), used by selection and hit
	/// tests, and a pixel Location in content coordinates. Almost every structural update is
	/// skipped while CanUpdate is false, and OnUpdateResumed catches up afterwards.
	/// </summary>
	public class TextView : DataViewBase
	{
		/// <summary>
		/// Provides accessibility support.
		/// </summary>
		internal class TextViewSectionAccessibleObject : Control.ControlAccessibleObject
		{
			/// <summary>
			/// The section whose cells this accessible object exposes; it is read live on every
			/// call, so it reflects later data changes.
			/// </summary>
			ITextViewSection section;

			/// <summary>
			/// Takes column first, but the section indexer takes the row first, so the arguments
			/// are swapped here.
			/// </summary>
			public string this[int column, int row]
			{
				get{ return section[row, column]; }
			}

			public int RowCount
			{
				get{ return section.RowCount; }
			}

			public int ColumnCount
			{
				get{ return section.ColumnCount; }
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="TextViewSectionAccessibleObject"/> class.
			/// </summary>
			public TextViewSectionAccessibleObject(TextView owner, ITextViewSection section)
				:base(owner)
			{
				this.section = section;
			}

			/// <summary>
			/// Gets value from grid cell at specified position of this section.
			/// </summary>
			public string GetCell(int column, int row)
			{
				// Rejects positions outside the section's current counts with
				// ArgumentOutOfRangeException instead of passing them on to the section indexer.
				if(column<0 || column>=ColumnCount)
					throw new ArgumentOutOfRangeException("column");
				else if(row<0 || row>=RowCount)
					throw new ArgumentOutOfRangeException("row");
				return section[row, column];
			}
		}

		internal class TextViewAccessibleObject : Control.ControlAccessibleObject
		{
			TextView TextView  { get{ return Owner as TextView; } }

			public TextViewAccessibleObject(TextView view)
				:base(view)
			{
			}

			/// <summary>
			/// Exposes one accessible child per section, counting the array index column as well.
			/// </summary>
			public override int GetChildCount()
			{
				return TextView.sections.Count;
			}

			public override AccessibleObject GetChild(int index)
			{
				// A new wrapper is created on every call, so callers cannot compare two children
				// by reference.
				return new TextViewSectionAccessibleObject(TextView, TextView.sections[index]);
			}

			public override AccessibleObject HitTest(int x, int y)
			{
				// The point is passed on as given; GetSection adds the scroll offset to turn it
				// into content coordinates.
				return new TextViewSectionAccessibleObject(TextView, TextView.GetSection(new Point(x, y)));
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new TextViewAccessibleObject(this);
		}

		/// <summary>
		/// Row-header column shared by all array sections. Row 0 is the corner above the indices,
		/// and each later row r shows the index r-1 of the array items in that grid row. It has no
		/// port, no tooltip and no context menu items of its own.
		/// </summary>
		class TextViewArrayIndicesSection : ITextViewSection
		{
			private TextView parentGrid;
			private int rowCount;
			private Size size = Size.Empty;

			public event EventHandler<TextViewSectionEventArgs> SizeChanged;
			public event EventHandler RowCountChanged;


			public string this[int row, int column]
			{
				get
				{
					// Only column 0 of rows from 1 on has text, so for example row 3 shows "2" and
					// the corner row shows nothing.
					if(row<=0 || column!=0)
						return string.Empty;
					return (row-1).ToString();
				}
			}

			public TextViewSectionMode Mode
			{
				get{ return TextViewSectionMode.Array; }
			}


			public int ColumnCount
			{
				get{ return 1; }
			}

			public int RowCount
			{
				get
				{
					return rowCount;
				}
				set
				{
					// Unchanged values are ignored, so setting the same count again neither
					// recomputes the size nor raises RowCountChanged, which would clear the
					// selection.
					if(rowCount==value)
						return;
					rowCount = value;
					UpdateSize();

					if(RowCountChanged!=null)
						RowCountChanged(this, EventArgs.Empty);
				}
			}


			public Size Size
			{
				get
				{
					return size;
				}
				private set
				{
					// SizeChanged fires only on a real change; the view handles it by repainting
					// everything.
					if(size==value)
						return;
					size = value;
					if(SizeChanged!=null)
						SizeChanged(this, new TextViewSectionEventArgs(this));
				}
			}

			public Point Location
			{
				get;
				set;
			}

			public int Column
			{
				get;
				set;
			}

			public int Row
			{
				get;
				set;
			}


			public TextViewArrayIndicesSection(TextView parent)
			{
				this.parentGrid = parent;
			}


			public IEnumerable<ToolStripItem> GetContextMenuItems(Cell cell)
			{
				yield break;
			}

			public int GetRowLineCount(int rowIndex)
			{
				return 1;
			}

			public IEnumerable<ToolStripItem> GetContextMenuItemShowPreviewSource(Cell cell)
			{
				yield break;
			}

			/// <summary>
			/// Width is the widest index label plus padding. With rowCount 12, rows 1..11 show
			/// 0..10, so "10" (rowCount-2) is measured. Height spans the global rows
			/// Row..Row+rowCount, including taller multi-line rows. While the parent cannot update,
			/// the old size is kept; after disposal the size becomes empty.
			/// </summary>
			public void UpdateSize()
			{
				if(parentGrid.IsDisposed)
				{
					Size = Size.Empty;
					return;
				}
				if(!parentGrid.CanUpdate)
					return;
				Size = rowCount==0 ? Size.Empty : new Size(TextRenderer.MeasureText(parentGrid.MeasurementGraphics, (rowCount-2).ToString(), parentGrid.CellFont, Size.Empty, TextFormatFlags.NoPrefix).Width + IntersectionSpaceWidth, parentGrid.GetRowsHeight(Row, Row+rowCount));
			}

			public void Paint(PaintEventArgs e, Brush contentBackBrush = null, Func<int, int, bool> isCellSelected = null)
			{
				// Finds the first row touching the clip top and starts a zero-height rectangle at
				// that row's position, so the first loop step leaves Y unchanged and each later
				// step stacks the next row under the previous one.
				int startRowIndex = parentGrid.GetRowIndex((int)e.Graphics.ClipBounds.Top);
				Rectangle rect = new Rectangle(new Point(Location.X, parentGrid.GetRowPosition(startRowIndex)), new Size(Size.Width, 0));

				startRowIndex += Row; //start row as in the global row index space
				for(int r = startRowIndex; r<RowCount; r++)
				{
					rect.Y += rect.Height;
					rect.Height = parentGrid.GetRowHeight(r);

					// Rows entirely above the clip are skipped, and drawing stops at the first row
					// below it.
					if(rect.Y+rect.Height < e.Graphics.ClipBounds.Top)
						continue;
					else if(rect.Y>e.Graphics.ClipBounds.Bottom)
						break;

					// The selection is asked in global coordinates, so the section's own grid
					// offset is added to the row.
					bool selected = isCellSelected!=null && isCellSelected(Column, r+Row);

					e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Control, rect);
					e.Graphics.DrawRectangle(Pens.Black, rect);
					TextRenderer.DrawText(e.Graphics, this[r, 0], parentGrid.CellFont, rect, selected ? SystemColors.HighlightText : SystemColors.ControlText, Color.Transparent, TextFormatFlags.HorizontalCenter|TextFormatFlags.NoPrefix|TextFormatFlags.VerticalCenter|TextFormatFlags.PreserveGraphicsClipping|TextFormatFlags.PreserveGraphicsTranslateTransform);
				}
			}

			public Cell GetCell(Point location)
			{
				// Adds the scroll position to turn the client point into content coordinates
				// before comparing it with the section's bounds, which include their right and
				// bottom edges.
				location.Offset(parentGrid.AutoScrollPosition);
				if(location.X<Location.X || location.X>Location.X+Size.Width || location.Y<Location.Y || location.Y>Location.Y+Size.Height)
					return Cell.Empty;
				// The row comes from the global row index and the column is always 0;
				// TextView.GetCell adds this section's grid offset afterwards.
				return new Cell(0, parentGrid.GetRowIndex(location.Y));
			}

			public Rectangle GetCellRect(int column, int row)
			{
				if(column==0 && row>=0 && row<rowCount)
					return new Rectangle(Location.X, parentGrid.GetRowPosition(row), Size.Width, parentGrid.GetRowHeight(row));
				return Rectangle.Empty;
			}

			public CellType GetCellType(int column, int row)
			{
				// Row 0 is reported as Corner so a click on it selects all array rows, and every
				// other row as RowHeader so a click selects one index across all arrays.
				if(column==0 && row>=0 && row<rowCount)
				{
					if(row==0)
						return CellType.Corner;
					return CellType.RowHeader;
				}
				return CellType.Unknown;
			}
		}

		/// <summary>
		/// Single-port section for a one-dimensional list. Row 0 is the header with the port
		/// caption and rows 1..n hold the items, or one placeholder row when the data is empty or
		/// not a list. It has one column, and every column gets the same width.
		/// </summary>
		class TextViewArraySection : TextViewPortsSection
		{
			/// <summary>
			/// Per-column widths; they are reallocated only when the column count grows past the
			/// array length, and CalculateSize fills them.
			/// </summary>
			int[] columnWidths = null;
			/// <summary>
			/// Only ever raised through Math.Max, so the column keeps its widest width while rows
			/// with shorter text scroll into view.
			/// </summary>
			int maxColumnWidth = 0;
			/// <summary>
			/// Switched off so the index cells of derived sections, which are reported as
			/// RowHeader, are not painted with data source labels meant for port rows.
			/// </summary>
			protected override bool CanLabelRows
			{
				get { return false; }
			}

			TextViewPortsSection.PortEntity entity;

			public int ArraySize
			{
				// Counts the items of the list, or 0 when the data is not a list; the view uses
				// this to decide whether an index column is needed.
				get { return Entity.Data.asNotNillableList()?.Count ?? 0; }
			}

			protected TextViewPortsSection.PortEntity Entity
			{
				get { return entity; }
			}

			public override string this[int row, int column]
			{
				get
				{
					// Row 0 shows the port caption. For a list, rows 1..Count show the items and
					// an empty list shows one "Empty (array)" row. Data that is not a list shows
					// its own text with "(array)" in row 1. Every other row returns null, and
					// Paint leaves null cells undrawn.
					if(row==0)
						return entity.GetPortCaption();

					var listData = entity.Data.DropNil<Garmetra.List>();
					if(listData != null)
					{
						if(listData.Count>0 && row<=listData.Count)
							return listData[row-1].GetDisplayText();
						else if(listData.Count==0)
							return Tr("Empty (array)");
					}
					else if(row==1)
						return Tr("{0} (array)", entity.Data.GetDisplayText());
					return null;
				}
			}

			public override TextViewSectionMode Mode
			{
				get{ return TextViewSectionMode.SimpleArray; }
			}

			public override bool IsEmpty
			{
				get{ return entity==null; }
			}

			public override IEnumerable<InstancedPort> Ports
			{
				get{ if(entity!=null) yield return entity.Port; }
			}

			protected int[] ColumnWidths
			{
				get{ return columnWidths; }
			}

			public TextViewArraySection(TextView parent, InstancedPort port, Garmetra.Data data)
				:base(parent)
			{
				this.entity = new PortEntity(port, data);
			}

			public override bool CanAcceptPort(InstancedPort port, Garmetra.Data data)
			{
				return false;
			}

			protected override void OnColumnCountChanged()
			{
				// New widths start from the header text in the header font, and never below the
				// width of the "No data" text.
				if(columnWidths==null || columnWidths.Length<ColumnCount)
				{
					columnWidths = new int[ColumnCount];
					for(int i=0; i<columnWidths.Length; i++)
						columnWidths[i] = Math.Max(MinColumnWidth, Parent.GetTextWidth(this[0, i], Parent.HeaderFont) + IntersectionSpaceWidth);
				}
				base.OnColumnCountChanged();
			}

			public override void Reset()
			{
				// Only the data is dropped; the port stays, so the section is not treated as empty
				// and is not removed.
				entity.Data = null;
			}

			public override Rectangle GetPortRect(InstancedPort port)
			{
				// One pixel larger in each direction so the invalidated area also covers the
				// border drawn on the right and bottom edges.
				Rectangle result = new Rectangle(Location, Size);
				result.Height++;
				result.Width++;
				return result;
			}

			public override CellType GetCellType(int column, int row)
			{
				// Body cells count as Value only for a non-empty list; otherwise they hold
				// placeholder text and are drawn as Info in the italic font.
				if(row==0)
					return CellType.ColumnHeader;
				else if(row<RowCount && column>=0 && column<ColumnCount)
					return entity.Data.ContainsData() && entity.Data.asNotNillableList() is Garmetra.List && entity.Data.asNotNillableList().Count>0 ? CellType.Value : CellType.Info;
				return CellType.Unknown;
			}

			public override void Update()
			{
				// At least two rows, header plus one body row, so there is room for the
				// placeholder: a list of 5 gives 6 rows, and an empty list or non-list data gives
				// 2.
				var list = entity.Data.asNotNillableList();
				if(list!=null)
					RowCount = Math.Max(2, list.Count+1);
				else
					RowCount = 2;
				ColumnCount = 1;
			}

			/// <summary>
			/// Measures only the rows that are visible at the moment, so a very long list does not
			/// force every string to be measured. The width found this way is used for every
			/// column.
			/// </summary>
			protected override Size CalculateSize()
			{
				if(Parent.IsDisposed)
					return Size.Empty;

				maxColumnWidth = Math.Max(maxColumnWidth, MinColumnWidth);

				Size result;

				var clipRect = this.GetClipRect();
				var rowRange = this.GetVisibleRowRange();
				// only iterate over visible cells; if we are displaying large amounts of data (which is only limited by handle count
				// due to each string is drawn as a separate DrawText() operation which requires a separate font handle), we want the UI
				// to remain responsive
				int thisColumnWidthEnd = 0;
				// When the single column belongs to a labelled data source, the header width is
				// taken from the label text in the block port font, because Paint draws the label
				// in place of the caption.
				ILabelablePort labelablePort = null;
				for(int col = 0; col<ColumnCount; col++)
				{
					if(ColumnCount==1 && DataSourceHelper.HasLabel(Entity.Port.OriginalPort, out labelablePort))
						maxColumnWidth = Math.Max(maxColumnWidth, TextRenderer.MeasureText(labelablePort.DataSourceLabel, EditorFonts.BlockPort).Width + IntersectionSpaceWidth);
					else
						maxColumnWidth = Math.Max(maxColumnWidth, TextRenderer.MeasureText(this[0, col], Parent.HeaderFont).Width + IntersectionSpaceWidth);

					// Rows of a column are measured when the column count has just dropped, or
					// when the column overlaps the clip rectangle horizontally; && binds tighter
					// than ||, so the shrink check alone is enough.
					if(ColumnCount<PreviousColumnCount || thisColumnWidthEnd + Location.X + clipRect.Width >= clipRect.Left && thisColumnWidthEnd + Location.X < clipRect.Right)
					{
						for(int rowIdx = rowRange.Item1; rowIdx<=rowRange.Item2 && rowIdx<RowCount; rowIdx++)
						{
							// GetVisibleRowRange starts at row 1 but can go negative when the
							// section starts below the visible area; those rows are skipped.
							if(rowIdx<0)
								continue;
							string val = this[rowIdx, col];
							if(string.IsNullOrEmpty(val))
								continue;
							maxColumnWidth = Math.Max(maxColumnWidth, Parent.GetTextWidth(val, Parent.CellFont) + IntersectionSpaceWidth);
						}
					}
					// All columns share maxColumnWidth, so the right edge of column col is
					// maxColumnWidth times (col+1); columns past the clip's right edge are not
					// measured.
					thisColumnWidthEnd = maxColumnWidth * (col+1);
					if(thisColumnWidthEnd + Location.X > clipRect.Right)
						break;
				}

				// Every column gets the same final width. This expects columnWidths to have been
				// sized by OnColumnCountChanged for the current count.
				for(int col = 0; col<ColumnCount; col++)
				{
					columnWidths[col] = maxColumnWidth;
				}

				result = columnWidths==null || columnWidths.Length==0 ? Size.Empty : new Size(maxColumnWidth * ColumnCount, Parent.GetRowsHeight(Row, Row + RowCount));
				// A section collapsed to a single row, which TextView2DArraySection uses for empty
				// data, gets one more line of height.
				if(RowCount==1)
					result.Height += Parent.lineHeight + CellVerticalPadding;

				// Any recalculated size repaints the whole control, because column widths of
				// neighbouring sections may have moved.
				Parent.Invalidate();
				return result;
			}

			public override int GetRowLineCount(int rowIndex)
			{
				if(rowIndex<0 || rowIndex>=RowCount)
					return 0;
				// Only string items can span several lines; the line count comes from the text of
				// column 0 in that row.
				if(entity.Port.DataType.ToGarmetraType().GetBaseKind() == TypeKind.STRING)
					return GetTextLinesCount(this[rowIndex, 0]);
				else
					return 1;
			}

			protected override int GetColumnWidth(int index)
			{
				if(columnWidths!=null && columnWidths.Length>index)
					return columnWidths[index];
				return 0;
			}

			/// <summary>
			/// Only the header row has a tooltip, describing the previewed port.
			/// </summary>
			public override ToolTipDocument GetToolTip(Cell cell)
			{
				if(cell.Row==0)
				{
					//tip for header
					return ToolTipDocumentFactory.CreatePortDocument(entity.Port.OriginalPort, ToolTipDocumentFactory.PreviewPortDocumentFormat, null, _ => entity.Port);
				}
				return null;
			}

			public override bool CanAcceptPort(InstancedPort port)
			{
				return false;
			}

			public override bool ContainsPort(InstancedPort port)
			{
				return entity.Port==port;
			}

			public override bool AppendPort(InstancedPort port, Garmetra.Data data = null)
			{
				return false; //array is a single port rendering type; it can hold only one port
			}

			/// <summary>
			/// Every cell with a column index maps to the single port. Column -1, which GetCell
			/// returns when the point is past the last column, yields null.
			/// </summary>
			public override InstancedPort GetPort(Cell cell)
			{
				if(cell.Column>=0)
					return entity.Port;
				return null;
			}

			/// <summary>
			/// Clearing entity makes IsEmpty true, and RemoveEmptySections then drops the section
			/// from the view.
			/// </summary>
			public override bool RemovePort(InstancedPort port)
			{
				if(entity!=null && entity.Port==port)
				{
					entity = null;
					return true;
				}
				return false;
			}

			/// <summary>
			/// New data re-runs Update and UpdateSize through Align, so row count and width follow
			/// the new list length.
			/// </summary>
			public override void UpdatePort(InstancedPort port, Garmetra.Data data)
			{
				if(entity.Port==port)
					entity.Data = data;
				Align();
			}

		}

		/// <summary>
		/// Array of structures: each struct field, with nested structs flattened, becomes a column,
		/// and each array item becomes a row.
		/// </summary>
		class TextViewStructureArraySection : TextViewArraySection
		{
			/// <summary>
			/// Cached line count per row, -1 while unknown. It is rebuilt on every Update so stale
			/// heights are not reused.
			/// </summary>
			int[] _rowLinesCount;

			public override TextViewSectionMode Mode
			{
				get { return TextViewSectionMode.StructuresArray; }
			}

			public override string this[int row, int column]
			{
				get
				{
					// When the data is not a list, flatenStructList is true and only row 1 gets
					// the placeholder text.
					Garmetra.List structList = Entity.Data.DropNil<Garmetra.List>();
					bool flatenStructList = structList == null;

					if(row == 0)
						return Entity.Port.DataType.ToGarmetraType().GetBaseType().asStructType().GetFlatStructureFieldName(column);
					else if(!flatenStructList)
					{
						if(structList.Count > 0 && row <= structList.Count)
						{
							Garmetra.Struct rowStruct = structList[row - 1].DropNil<Garmetra.Struct>();

							// Items that are not structs, for example nil items, show their own
							// display text in every column.
							return rowStruct != null ?
								rowStruct.GetFlatStructureFieldValue(column) : structList[row - 1].GetDisplayText();
						}
						else if(structList.Count == 0)
							return Tr("Empty (array)");
					}
					else if(row == 1)
						return Entity.Data.GetDisplayText() + " " + Tr("(array)");

					return null;
				}
			}

			public TextViewStructureArraySection(TextView parent, InstancedPort port, Garmetra.Data data)
				: base(parent, port, data)
			{
			}

			public override void Update()
			{
				// Column count comes from the declared element struct type, not from the data, so
				// the columns stay fixed while items change.
				ColumnCount = Entity.Port.DataType.ToGarmetraType().GetBaseType().asStructType().GetFlatStructureFieldCount();

				var list = Entity.Data.asNotNillableList();
				if(list != null)
					RowCount = Math.Max(2, list.Count + 1);
				else
					RowCount = 2;

				// initialize RowHeights cache with -1 for each row
				_rowLinesCount = new int[RowCount];
				for(int i = 0; i < RowCount; i++)
				{
					_rowLinesCount[i] = -1;
				}
			}

			public override int GetRowLineCount(int rowIndex)
			{
				if(rowIndex < 0 || rowIndex >= RowCount)
					return 0;

				// A cached row is returned as is; otherwise the row's height is the tallest of its
				// field texts.
				if(_rowLinesCount != null && _rowLinesCount[rowIndex] != -1)
					return _rowLinesCount[rowIndex];

				int maxLineCount = 1;

				for(int i = 0; i < ColumnCount; i++)
				{
					maxLineCount = Math.Max(maxLineCount, GetTextLinesCount(this[rowIndex, i]));
				}

				if(_rowLinesCount!=null)
					_rowLinesCount[rowIndex] = maxLineCount;

				return maxLineCount;
			}
		}

		/// <summary>
		/// Two-dimensional array: column 0 holds row indices, row 0 holds column indices, and cell
		/// (r, c) shows item c-1 of inner list r-1. Empty or missing data collapses the section to
		/// one info cell.
		/// </summary>
		class TextView2DArraySection : TextViewArraySection
		{
			public override string this[int row, int column]
			{
				get
				{
					// The top-left cell is empty in a real grid; in the collapsed 1x1 form it
					// carries the only message, chosen by whether data is missing, an empty outer
					// list or something else.
					if(row == 0 && column == 0)
					{
						if(RowCount == 1 && ColumnCount == 1)
						{
							if(Entity.Data == null || !Entity.Data.ContainsData())
								return Tr("No data");

							var list = Entity.Data.DropNil<Garmetra.List>();
							if(list != null && list.Count == 0)
								return Tr("Empty array of arrays");

							return Tr("{0} (array of arrays)", Entity.Data.GetDisplayText());
						}
						return string.Empty;
					}

					else if(row == 0)
						return (column - 1).ToString();
					else if(column == 0)
						return (row - 1).ToString();

					var arrayData = Entity.Data.DropNil<Garmetra.List>();
					// Inner lists may differ in length; cells past the end of a shorter inner list
					// return null and are not drawn, except column 1, which shows a placeholder
					// when the inner item is empty or not a list.
					if(arrayData != null && arrayData.Count >= row)
					{
						var cellData = arrayData[row - 1].DropNil<Garmetra.List>();
						if(cellData != null && cellData.Count >= column)
							return cellData[column - 1].GetDisplayText();
						else if(column == 1)
						{
							if(cellData != null && cellData.Count == 0)
								return Tr("Empty (array)");
							else
								return Tr("{0} (array)", arrayData[row - 1].GetDisplayText());
						}
					}
					return null;
				}
			}

			public override TextViewSectionMode Mode
			{
				get{ return TextViewSectionMode.Matrix; }
			}

			public TextView2DArraySection(TextView parent, InstancedPort port, Garmetra.Data data)
				:base(parent, port, data)
			{
			}

			public override int GetRowLineCount(int rowIndex)
			{
				// Starts at column 1 so index labels are ignored. Only string or struct element
				// types can produce several lines, and the row takes the largest count among its
				// cells.
				int lineCount = 1;
				for(int i = 1; i < ColumnCount; i++)
				{
					if(rowIndex > 0 && rowIndex < RowCount) //no need for the checks but keep consistent with other GetRowLineCount() implementations
					{
						TypeKind kind = Entity.Port.DataType.ToGarmetraType().GetBaseKind();
						if(kind == TypeKind.STRING || kind == TypeKind.STRUCT)
							lineCount = Math.Max(lineCount, GetTextLinesCount(this[rowIndex, i]));
					}
				}
				return lineCount;
			}

			/// <summary>
			/// The base gives every column the width of the widest cell; here column 0 is shrunk to
			/// fit only the index labels and the total width is reduced by the same amount.
			/// </summary>
			protected override Size CalculateSize()
			{
				if(Parent.IsDisposed)
					return Size.Empty;
				var size = base.CalculateSize();
				if(ColumnCount > 1 && RowCount > 1)
				{
					// The widest row label belongs to the last row: with RowCount 101, rows 1..100
					// show 0..99, so "99" is measured.
					int newIndicesCellWidth = (ushort)(TextRenderer.MeasureText(Parent.MeasurementGraphics, (RowCount - 2).ToString(), Parent.CellFont, Size.Empty, TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix).Width + IntersectionSpaceWidth);
					size.Width -= ColumnWidths[0] - newIndicesCellWidth;
					ColumnWidths[0] = newIndicesCellWidth;
				}
				return size;
			}

			public override CellType GetCellType(int column, int row)
			{
				if(row == 0 && column == 0)
				{
					if(ColumnCount == 1 && RowCount == 1)
						return CellType.Info;
					return CellType.Corner;
				}

				else if(row == 0)
					return CellType.ColumnHeader;
				else if(column == 0)
					return CellType.RowHeader;
				else if(column > 0 && column < ColumnCount && row > 0 && row < RowCount)
				{
					//the logic here narrowed to be able to detect approximately empty two-level arrays
					if(!Entity.Data.ContainsData())
						return CellType.Info;
					// An empty outer list, or an inner list that is missing or empty, turns body
					// cells into Info so they are drawn as placeholders.
					var outerArray = Entity.Data.asNotNillableList();
					if(outerArray.Count == 0)
						return CellType.Info;
					if(outerArray.Count >= row &&
						(!outerArray[row - 1].ContainsData() || outerArray[row - 1].asNotNillableList() is var innerArray && (innerArray == null || innerArray.Count == 0)))
						return CellType.Info;

					return CellType.Value;
				}

				return CellType.Unknown;
			}

			public override ToolTipDocument GetToolTip(Cell cell)
			{
				return null;
			}

			/// <summary>
			/// RowCount is the number of inner lists plus the header row; ColumnCount is the
			/// longest inner list plus the index column, at least 2. For [[1,2],[3,4,5]] that is 3
			/// rows and 4 columns.
			/// </summary>
			public override void Update()
			{
				var innerList = Entity.Data.DropNil<Garmetra.List>();

				if(innerList != null && innerList.Count > 0)
				{
					RowCount = innerList.Count + 1;
					int maxInnerListLength = 0;
					for(int i = 0; i < innerList.Count; i++)
					{
						var item = innerList[i].DropNil<Garmetra.List>();
						if(item != null && item.Count > maxInnerListLength)
							maxInnerListLength = item.Count;
					}
					ColumnCount = Math.Max(2, maxInnerListLength + 1);
				}

				else
				{
					ColumnCount = 1;
					RowCount = 1;
				}
			}
		}

		/// <summary>
		/// Shows a struct whose type name is "Matrix" as a grid of floats. The RowCount and
		/// ColCount fields give the shape and the Data blob holds the values in row-major order.
		/// Row 0 and column 0 carry zero-based indices.
		/// </summary>
		class TextViewMatrixSection : TextViewPortsSection
		{
			float[,] matrix = null;
			/// <summary>
			/// Blob captured by Update; the indexer reads single values out of it on demand instead
			/// of copying them.
			/// </summary>
			Garmetra.Blob matrixBlob = null;
			/// <summary>
			/// Grows only, so columns do not narrow while rows with shorter numbers scroll into
			/// view.
			/// </summary>
			int maxCellWidth = 0;
			int columnWidth = 0;
			int indicesColumnWidth = 0;
			InstancedPort port;
			Garmetra.Data data;

			public override unsafe string this[int row, int column]
			{
				get
				{
					// A 1x1 section means there is no usable matrix, so the whole data object's
					// text is shown in its single cell.
					if(ColumnCount<=1 || RowCount<=1)
						return data.GetDisplayText();
					if(row>0 && column>0)
					{
						// Each value is a 4-byte float at a row-major offset. With 3 data columns
						// (ColumnCount 4), row 2, column 1 is element (1*3+0), so the offset is
						// 12.
						int offset = ((row-1) * (ColumnCount - 1) + (column - 1)) * 4;
						float val = 0f;
						matrixBlob.Process(offset, 4, (ptr, size) =>
							{
								using(var reader = new BinaryReader(new UnmanagedMemoryStream(ptr, size)))
								{
									// BinaryReader reads the four bytes as a little-endian single.
									val = reader.ReadSingle();
								}
							});
						return Garmetra.Formatter.Format(val);
					}
					else if(row==0 && column==0)
						return string.Empty;
					else if(row==0)
						return (column-1).ToString();
					else
						return (row-1).ToString();
				}
			}

			public override TextViewSectionMode Mode
			{
				get;
			} = TextViewSectionMode.Matrix;

			public TextViewMatrixSection(TextView parentGrid, InstancedPort port, Garmetra.Data data)
				:base(parentGrid)
			{
				this.port = port;
				this.data = data;
			}

			/// <summary>
			/// Column 0 has its own index width only in a real grid; a collapsed 1x1 section uses
			/// columnWidth for its single cell.
			/// </summary>
			protected override int GetColumnWidth(int index)
			{
				if(index==0 && ColumnCount>1)
					return indicesColumnWidth;
				return columnWidth;
			}

			protected override Size CalculateSize()
			{
				if(Parent.IsDisposed || ColumnCount<=0 || RowCount<=0)
					return Size.Empty;
				// In the collapsed form the cell text is sized by character count times the fixed
				// character width of the monospace cell font.
				if(ColumnCount==1 && RowCount==1)
				{
					indicesColumnWidth = 0;
					columnWidth = this[0, 0].Length*Parent.CellFontCharacterWidth + IntersectionSpaceWidth;
					return new Size(columnWidth, Parent.lineHeight + CellVerticalPadding);
				}

				// Only visible rows are searched for the longest text by character count, and only
				// that one string is measured in pixels.
				var visibleRows = this.GetVisibleRowRange();
				string theLongestText = string.Empty;
				for(int row = visibleRows.Item1; row<=visibleRows.Item2 && row<RowCount; row++)
				{
					for(int col = 0; col<ColumnCount; col++)
					{
						string cellText = this[row, col];
						if(cellText.Length>theLongestText.Length)
							theLongestText = cellText;
					}
				}

				maxCellWidth = Math.Max(maxCellWidth, Parent.GetTextWidth(theLongestText, Parent.CellFont));
				// All value columns share one width of at least 50 pixels; the index column fits
				// the largest row index, RowCount-2.
				columnWidth = Math.Max(50, maxCellWidth + IntersectionSpaceWidth);
				indicesColumnWidth = TextRenderer.MeasureText(Parent.MeasurementGraphics, (RowCount - 2).ToString(), Parent.CellFont, Size.Empty, TextFormatFlags.NoPrefix).Width + IntersectionSpaceWidth;
				// Height assumes every row is one line tall, which holds because this section
				// reports one line per row.
				return new Size((ColumnCount-1) * columnWidth + indicesColumnWidth, RowCount * (Parent.lineHeight + CellVerticalPadding));
			}

			/// <summary>
			/// Non-struct data, a struct with a different type name, or a zero dimension leaves a
			/// 1x1 section. A 3x4 matrix gives RowCount 4 and ColumnCount 5 because of the index
			/// row and column.
			/// </summary>
			public override void Update()
			{
				var s = data.DropNil<Garmetra.Struct>();
				if(s == null)
				{
					ColumnCount = RowCount = 1;
					return;
				}

				int rows = 0, columns = 0;
				if(s.TypeName == "Matrix") {
					rows = s["RowCount"].asInt().Value;
					columns = s["ColCount"].asInt().Value;
				}

				if(rows == 0 || columns == 0)
				{
					RowCount = ColumnCount = 1;
					return;
				}
				RowCount = rows + 1;
				ColumnCount = columns + 1;
				if(matrix == null || matrix.GetLength(0) != columns || matrix.GetLength(1) != rows)
					matrix = new float[columns, rows];
				// The values are read lazily from this blob each time a cell is shown.
				matrixBlob = s["Data"].asBlob();
			}

			public override CellType GetCellType(int column, int row)
			{
				if(row == 0 && column == 0)
				{
					if(ColumnCount == 1 || RowCount == 1)
						return CellType.Info;
					return CellType.Corner;
				}

				else if(row == 0)
					return CellType.ColumnHeader;
				else if(column == 0)
					return CellType.RowHeader;
				else if(column > 0 && column < ColumnCount && row > 0 && row < RowCount)
					return CellType.Value;

				return CellType.Unknown;
			}

			public override ToolTipDocument GetToolTip(Cell cell)
			{
				return null;
			}

			public override bool IsEmpty
			{
				get { return port==null; }
			}

			public override IEnumerable<InstancedPort> Ports
			{
				get{ if(port!=null) yield return port; }
			}

			public override bool CanAcceptPort(InstancedPort port, Garmetra.Data data)
			{
				return false;
			}

			public override bool AppendPort(InstancedPort port, Garmetra.Data data = null)
			{
				return false;
			}

			/// <summary>
			/// Cells never map to the port, so matrix cells get no "Show Preview Source" or "Remove
			/// Preview" menu items.
			/// </summary>
			public override InstancedPort GetPort(Cell cell)
			{
				return null;
			}

			public override Rectangle GetPortRect(InstancedPort port)
			{
				return new Rectangle(Location, Size);
			}

			public override int GetRowLineCount(int rowIndex)
			{
				return 1;
			}

			public override void Reset()
			{
				data = null;
			}

			public override bool ContainsPort(InstancedPort port)
			{
				return this.port == port;
			}

			/// <summary>
			/// Data for other ports is ignored; for this port, base.UpdatePort re-runs Update and
			/// UpdateSize through Align.
			/// </summary>
			public override void UpdatePort(InstancedPort port, Garmetra.Data data)
			{
				if(this.port == port)
				{
					this.data = data;
					base.UpdatePort(port, data);
				}
			}

			public override bool RemovePort(InstancedPort port)
			{
				if(this.port == port)
				{
					this.port = null;
					return true;
				}
				return false;
			}

			public override bool CanAcceptPort(InstancedPort port)
			{
				return false; //simple view is a simply a single port rendering
			}
		}

		/// <summary>
		/// Two-column name/value list for scalar and struct ports. A scalar port gives one row; a
		/// struct port gives one row per leaf field, nested structs included. Several ports can
		/// share the section, and their rows stay grouped in port order.
		/// </summary>
		class TextViewValuesSection : TextViewPortsSection
		{
			/// <summary>
			/// Ports in display order; each entry holds the port and its current data.
			/// </summary>
			List<PortEntity> ports = new List<PortEntity>();
			/// <summary>
			/// One row per scalar port or per struct leaf; every row points back to its port's
			/// entity, so new data reaches the rows without rebuilding them.
			/// </summary>
			List<ViewRow> rows = new List<ViewRow>();
			/// <summary>
			/// Widths of the name and value columns, recomputed together in CalculateSize.
			/// </summary>
			int[] columnWidths = new int[2];

			/// <summary>
			/// A row gets its name and value from the shared port entity each time it is read, so
			/// values stay current.
			/// </summary>
			abstract class ViewRow
			{
				public abstract string Name { get; }

				public abstract string Value { get; }

				public abstract PortEntity Port { get; }
			}

			class ScalarRow : ViewRow
			{
				PortEntity port;

				public ScalarRow(PortEntity port)
				{
					this.port = port;
				}

				public override string Name
				{
					get{ return port.GetPortCaption(); }
				}

				public override string Value
				{
					get{ return port.Data.GetDisplayText(); }
				}

				public override PortEntity Port
				{
					get{ return port; }
				}
			}

			/// <summary>
			/// Row for one struct leaf. accessPath holds the field index at each nesting level, and
			/// fieldName is the dotted path without its leading dot.
			/// </summary>
			class StructRow : ViewRow
			{
				PortEntity port;
				int[] accessPath;
				string fieldName;

				public StructRow(PortEntity port, string fieldName, int[] accessPath)
				{
					this.port = port;
					this.fieldName = fieldName.TrimStart('.');
					this.accessPath = accessPath;
				}

				public string FieldName
				{
					get{ return fieldName; }
				}

				public override string Name
				{
					get{ return port.GetPortCaption() + "." + fieldName; }
				}

				public override string Value
				{
					get{ return Access(); }
				}

				public override PortEntity Port
				{
					get{ return port; }
				}

				/// <summary>
				/// Follows the field indices from the port data, unwrapping one conditional or
				/// optional level at each step. For path [2,0] it takes field 2 of the port struct,
				/// then field 0 of that. A nil value or a non-struct on the way gives an empty
				/// string.
				/// </summary>
				string Access()
				{
					Garmetra.Data data = port.Data;
					for(int i = 0; i < accessPath.Length && data != null && !data.IsNil; i++)
					{
						if(data.TypeKind == TypeKind.CONDITIONAL)
							data = data.asConditional().Value;
						else if(data.TypeKind == TypeKind.OPTIONAL)
							data = data.asOptional().Value;

						if(data.TypeKind == TypeKind.STRUCT)
							data = data.asStruct()[accessPath[i]];
						else
							data = null;
					}
					if(data == null)
						return string.Empty;
					return data.GetDisplayText();
				}
			}

			public TextViewValuesSection(TextView parent, InstancedPort port, Garmetra.Data data)
				:base(parent)
			{
				AppendPort(port, data);
			}

			public override string this[int row, int column]
			{
				get
				{
					// Rows outside the list, and columns other than 0 and 1, return null so Paint
					// draws nothing there.
					if(row>=0 && row<rows.Count)
					{
						if(column==0)
							return rows[row].Name;
						else if(column==1)
							return rows[row].Value;
					}
					return null;
				}
			}

			public override TextViewSectionMode Mode
			{
				get{ return TextViewSectionMode.Values; }
			}

			public override bool IsEmpty
			{
				get{ return ports.Count==0; }
			}

			public override IEnumerable<InstancedPort> Ports
			{
				get{ return ports.Select(p => p.Port); }
			}

			public override CellType GetCellType(int column, int row)
			{
				if(row<0 || row>=rows.Count)
					return CellType.Unknown;
				else if(column==0)
					return CellType.RowHeader;
				else if(column==1)
					return rows[row].Port.Data.ContainsData() ? CellType.Value : CellType.Info;
				return CellType.Unknown;
			}

			public override void Update()
			{
				// An empty section reports 0x0, and Paint skips sections with no rows or columns.
				if(rows.Count>0)
				{
					ColumnCount = 2;
					RowCount = rows.Count;
				}
				else
				{
					RowCount = 0;
					ColumnCount = 0;
				}
			}

			/// <summary>
			/// Widest text in one column, at least MinColumnWidth, plus padding. Name cells of
			/// labelled ports are measured as the label in the block port font plus ".field" in the
			/// header font, matching how Paint draws them.
			/// </summary>
			private int CalculateColumnWidth(int col)
			{
				int maxWidth = MinColumnWidth;
				for(int row = 0; row<rows.Count; row++)
				{
					int thisWidth;
					if(col==0)
					{
						ILabelablePort label;
						if((label = DataSourceHelper.GetLabelSource(rows[row].Port.Port.OriginalPort)) != null && label.HasLabel)
						{
							thisWidth = TextRenderer.MeasureText(label.DataSourceLabel, EditorFonts.BlockPort).Width;
							var structRow = rows[row] as StructRow;
							if(structRow != null)
								thisWidth += TextRenderer.MeasureText("." + structRow.FieldName, Parent.HeaderFont).Width;
						}
						else
							thisWidth = TextRenderer.MeasureText(this[row, col], Parent.HeaderFont).Width;
					}
					else
						thisWidth = Parent.GetTextWidth(this[row, col], Parent.CellFont);
					thisWidth += IntersectionSpaceWidth;
					maxWidth = Math.Max(maxWidth, thisWidth);
				}
				return maxWidth;
			}

			/// <summary>
			/// Unlike the array sections, every row is measured, not only the visible ones.
			/// </summary>
			protected override Size CalculateSize()
			{
				if(Parent.IsDisposed)
					return Size.Empty;

				int width = 0;
				for(int i = 0; i < 2; i++)
				{
					columnWidths[i] = CalculateColumnWidth(i);
					width += columnWidths[i];
				}

				return new Size(width, Parent.GetRowsHeight(Row, Row + rows.Count));
			}

			public override int GetRowLineCount(int rowIndex)
			{
				if(rowIndex<0 || rowIndex>=RowCount)
					return 0;

				// Line count depends on the port's declared type: string or struct ports count the
				// lines of the value text, and others use 1.
				var kind = rows[rowIndex].Port.Port.DataType.ToGarmetraType().GetBaseKind();
				if(kind == TypeKind.STRING || kind == TypeKind.STRUCT)
					return GetTextLinesCount(this[rowIndex, 1]);
				else
					return 1;
			}

			protected override int GetColumnWidth(int index)
			{
				if(index<0 || index>1)
					return 0;
				return columnWidths[index];
			}

			public override InstancedPort GetPort(Cell cell)
			{
				// Only the name and value columns map to a port; anything else, including the -1
				// column from GetCell, yields null.
				if(cell.Column<0 || cell.Row<0 || cell.Column>=2 || cell.Row>=rows.Count)
					return null;
				return rows[cell.Row].Port.Port;
			}

			/// <summary>
			/// Covers the value cells of every row belonging to the port, so all of a struct port's
			/// fields are repainted when its data changes.
			/// </summary>
			public override Rectangle GetPortRect(InstancedPort port)
			{
				Rectangle result = Rectangle.Empty;
				for(int i = 0; i < rows.Count; i++)
				{
					if(rows[i].Port.Port==port)
					{
						Rectangle thisResult = new Rectangle(Location.X + columnWidths[0], Parent.GetRowPosition(i), columnWidths[1], Parent.GetRowHeight(i));
						if(result.IsEmpty)
							result = thisResult;
						else
							result = Rectangle.Union(result, thisResult);
					}
				}
				return result;
			}

			/// <summary>
			/// Only name cells show tooltips. For struct rows a port matching the field is looked
			/// up according to the kind of the parent port.
			/// </summary>
			public override ToolTipDocument GetToolTip(Cell cell)
			{
				if(cell.Column==0 && cell.Row>=0 && cell.Row<rows.Count)
				{
					var structRow = rows[cell.Row] as StructRow;
					if(structRow!=null)
					{
						Port propertyPort;
						var parentPort = rows[cell.Row].Port.Port.OriginalPort;
						switch(parentPort)
						{
							case IFilterInstancePort filterPort:
								// Filter instance ports expose their fields as ports named
								// "port.field".
								propertyPort = filterPort.ParentFilter.FindPort(filterPort.Name + "." + structRow.FieldName);
								break;
							case VariantStartPort variantStartPort:
								propertyPort = variantStartPort.ParentMacro.StartPortProperties.Select(p => p.Port).Where(p => p.Property.Equals(structRow.FieldName)).FirstOrDefault();
								break;
							case VariantEndPort variantEndPort:
								propertyPort = variantEndPort.ParentMacroVariant.EndPortProperties.Where(p => p.Property.Equals(structRow.FieldName)).FirstOrDefault();
								break;
							default:
								propertyPort = null;
								break;
						}
						if(propertyPort != null)
							return ToolTipDocumentFactory.CreatePortDocument(propertyPort, ToolTipDocumentFactory.PreviewPortDocumentFormat, null, a => new InstancedPort(propertyPort, rows[cell.Row].Port.Port.ParentInstance));
						else
							return new ToolTipDocument().AddPortIcon(parentPort).AddText(" ").AddTypeName(StructOutputAnalyzer.GetPortType(parentPort.DataType, structRow.FieldName)).AddText(" ").AddText(structRow.Name).FeedLine().AddText(parentPort.FullLocationDescription + ". " + Tr("Property") + ": " + structRow.FieldName, FontStyle.Italic);
					}
					else
						return ToolTipDocumentFactory.CreatePortDocument(rows[cell.Row].Port.Port.OriginalPort, ToolTipDocumentFactory.PreviewPortDocumentFormat);
				}
				return null;
			}

			/// <summary>
			/// Data is cleared but ports and rows stay, so values show as missing until new data
			/// arrives.
			/// </summary>
			public override void Reset()
			{
				foreach(var p in ports)
				{
					p.Data = null;
				}
			}

			public override bool ContainsPort(InstancedPort port)
			{
				return ports.Any(e => e.Port == port);
			}

			/// <summary>
			/// Every matching entry gets the data; the layout is refreshed only when something
			/// matched.
			/// </summary>
			public override void UpdatePort(InstancedPort port, Garmetra.Data data)
			{
				bool updated = false;
				for(int i = 0; i < ports.Count; i++)
				{
					if(ports[i].Port==port)
					{
						ports[i].Data = data;
						updated = true;
					}
				}
				if(updated)
					Align();
			}

			/// <summary>
			/// Builds one row per leaf field, recursing into nested structs. The access list is
			/// shared and its last slot is overwritten per field, so ToArray takes a snapshot for
			/// each row. For {a:int, b:{c:string}} this yields ".a" with [0] and ".b.c" with [1,0].
			/// Fields of other kinds get no row.
			/// </summary>
			IEnumerable<ViewRow> GetStructRows(PortEntity port, string baseName, List<int> baseAccess, StructType str)
			{
				List<int> access = new List<int>();
				if(baseAccess!=null)
					access.AddRange(baseAccess);
				access.Add(0);
				for(int i = 0; i < str.FieldCount; i++)
				{
					access[access.Count - 1] = i;
					var fieldName = string.Format("{0}.{1}", baseName, str.GetFieldName(i));
					var fieldType = str.GetFieldType(i).GetRootType();
					// One optional or conditional layer around a field is unwrapped so, for
					// example, an optional int still gets a row.
					if(fieldType.Kind == TypeKind.CONDITIONAL)
						fieldType = fieldType.asConditionalType().ItemType.GetRootType();
					else if(fieldType.Kind == TypeKind.OPTIONAL)
						fieldType = fieldType.asOptionalType().ItemType.GetRootType();
					switch(fieldType.Kind)
					{
						case TypeKind.BOOL:
						case TypeKind.INT:
						case TypeKind.LONG:
						case TypeKind.FLOAT:
						case TypeKind.DOUBLE:
						case TypeKind.STRING:
						case TypeKind.LIST:
						case TypeKind.ENUM:
							yield return new StructRow(port, fieldName, access.ToArray());
							break;
						case TypeKind.STRUCT:
							foreach(var row in GetStructRows(port, fieldName, access, fieldType.asStructType()))
								yield return row;
							break;
					}
				}
			}

			IEnumerable<ViewRow> GetPortRows(PortEntity port)
			{
				// Struct ports are expanded into field rows; every other kind gets a single scalar
				// row.
				var type = port.Port.DataType.GetCoreType().ToGarmetraType().GetRootType();
				if(type.Kind == TypeKind.STRUCT)
				{
					foreach(var row in GetStructRows(port, string.Empty, null, type.asStructType()))
					{
						yield return row;
					}
				}
				else
				{
					yield return new ScalarRow(port);
				}
			}

			/// <summary>
			/// Refuses ports of another view mode and ports already present. An index out of range
			/// appends; otherwise the new rows go just before the first row of the port now at that
			/// index, so each port's rows stay together.
			/// </summary>
			private bool InsertPort(int index, InstancedPort port, Garmetra.Data data = null)
			{
				if(!CanAcceptPort(port, data) || ContainsPort(port))
					return false;
				int rowInsertIndex;
				if(index<0 || index>=ports.Count)
				{
					index = ports.Count;
					rowInsertIndex = rows.Count;
				}
				else
				{
					var nextPort = ports[index];
					// Compared by reference so the rows of exactly that entity are found.
					rowInsertIndex = rows.FindIndex((ViewRow row) => (object)row.Port==(object)nextPort);
					if(rowInsertIndex<0)
						rowInsertIndex = rows.Count;
				}
				var entity = new PortEntity(port, data);
				ports.Insert(index, entity);

				foreach(var row in GetPortRows(entity))
					rows.Insert(rowInsertIndex++, row);

				Align();

				return true;
			}

			public override bool AppendPort(InstancedPort port, Garmetra.Data data = null)
			{
				return InsertPort(ports.Count, port, data);
			}

			public override bool RemovePort(InstancedPort port)
			{
				// Removes the entity and all rows whose port matches; the layout is refreshed only
				// when something was removed.
				int removed = ports.RemoveAll((PortEntity p) => p.Port==port);
				rows.RemoveAll((ViewRow row) => (object)row.Port.Port==(object)port);
				if(removed>0)
				{
					Align();
					return true;
				}
				return false;
			}

			/// <summary>
			/// Rebuilds the port's rows for its new type at the same position. The port is inserted
			/// again without data, so its values stay empty until the next data update.
			/// </summary>
			public override void UpdatePortType(InstancedPort port)
			{
				int index = ports.FindIndex((PortEntity p) => p.Port==port);
				if(index<0)
					return;

				RemovePort(port);
				InsertPort(index, port);
			}

			public override bool CanAcceptPort(InstancedPort port)
			{
				// A port belongs here only when its declared type maps to the Values mode.
				return GetPortViewMode(port)==TextViewSectionMode.Values;
			}
		}

		/// <summary>
		/// Common base for port-backed sections. It keeps row and column counts, pixel size, grid
		/// offset and change events, and it implements hit testing and painting. Subclasses supply
		/// cell text, cell types, column widths and size.
		/// </summary>
		abstract class TextViewPortsSection : ITextViewPortsSection
		{
			/// <summary>
			/// Width of the "No data" text in the cell font, used as the lower bound of column
			/// widths.
			/// </summary>
			protected readonly ushort MinColumnWidth;
			protected const ushort CellMarginsSum = 10; //left and right

			int columnCount;
			int rowCount;
			Size size;
			TextView parentGrid;
			/// <summary>
			/// Starts at -1 and records the old count on every change; CalculateSize uses it to
			/// tell that columns were just removed.
			/// </summary>
			int previousColumnCount = -1;

			public abstract TextViewSectionMode Mode
			{
				get;
			}

			public abstract bool IsEmpty
			{
				get;
			}

			public abstract string this[int row, int column]
			{
				get;
			}

			public abstract IEnumerable<InstancedPort> Ports
			{
				get;
			}

			public abstract int GetRowLineCount(int rowIndex);

			public abstract void Update();

			protected abstract int GetColumnWidth(int index);

			protected abstract Size CalculateSize();

			public abstract InstancedPort GetPort(Cell cell);

			public abstract Rectangle GetPortRect(InstancedPort port);

			public abstract ToolTipDocument GetToolTip(Cell cell);

			public abstract CellType GetCellType(int column, int row);

			public abstract void Reset();

			public abstract bool ContainsPort(InstancedPort port);

			public abstract bool AppendPort(InstancedPort port, Garmetra.Data data = null);

			public abstract bool RemovePort(InstancedPort port);

			public abstract bool CanAcceptPort(InstancedPort port);

			public event EventHandler<TextViewSectionEventArgs> SizeChanged;

			protected virtual void OnSizeChanged()
			{
				if(SizeChanged!=null)
					SizeChanged(this, new TextViewSectionEventArgs(this));
			}

			public event EventHandler ColumnCountChanged;

			public event EventHandler RowCountChanged;

			protected TextView Parent
			{
				get{ return parentGrid; }
			}

			protected int PreviousColumnCount
			{
				get{ return previousColumnCount; }
			}

			public virtual int ColumnCount
			{
				get
				{
					return columnCount;
				}
				protected set
				{
					if(columnCount!=value)
					{
						// The previous count is stored before the new one so handlers of the
						// change can compare both.
						previousColumnCount = columnCount;
						columnCount = value;
						OnColumnCountChanged();
					}
				}
			}

			public virtual int RowCount
			{
				get
				{
					return rowCount;
				}
				protected set
				{
					if(rowCount!=value)
					{
						rowCount = value;
						OnRowCountChanged();
					}
				}
			}

			public Size Size
			{
				get
				{
					return size;
				}
				protected set
				{
					if(size==value)
						return;
					size = value;
					OnSizeChanged();
				}
			}

			public Point Location
			{
				get;
				set;
			}

			public int Column
			{
				get;
				set;
			}

			public int Row
			{
				get;
				set;
			}


			public TextViewPortsSection(TextView parent)
			{
				parentGrid = parent;
				// The parent's fonts must already exist here; TextView creates them in
				// InitializeComponents.
				MinColumnWidth = (ushort)Parent.GetTextWidth(Tr("No data"), Parent.CellFont);
			}

			protected virtual void OnColumnCountChanged()
			{
				if(ColumnCountChanged!=null)
					ColumnCountChanged(this, EventArgs.Empty);
			}

			protected virtual void OnRowCountChanged()
			{
				if(RowCountChanged!=null)
					RowCountChanged(this, EventArgs.Empty);
			}

			/// <summary>
			/// Offers navigation to the port behind a cell, or nothing when the cell has no port.
			/// </summary>
			public IEnumerable<ToolStripItem> GetContextMenuItemShowPreviewSource(Cell cell)
			{
				InstancedPort port = GetPort(cell);
				if(port!=null)
				{
					yield return new ToolStripMenuItem(Tr("Show Preview Source"), null,
												   delegate
													   {
														   parentGrid.OnPortNavigationRequested(new PortEventArgs(port));
													   });
				}
				else
					yield break;
			}

			/// <summary>
			/// The menu entry removes the port from the whole view, not only from this section.
			/// </summary>
			public virtual IEnumerable<ToolStripItem> GetContextMenuItems(Cell cell)
			{
				InstancedPort port = GetPort(cell);
				if(port!=null)
				{
					yield return new ToolStripMenuItem(string.Format(Tr("Remove Preview of {0}"), port.FullLocationDescription), null,
												   delegate
													   {
														   parentGrid.RemovePort(port);
													   });
				}
				else
					yield break;
			}

			/// <summary>
			/// Counts lines with CR, LF and CRLF as breaks, CRLF counting once: "a\r\nb\nc" gives
			/// 3, "a\rb" gives 2, and null or empty gives 1.
			/// </summary>
			protected static int GetTextLinesCount(string text)
			{
				if(string.IsNullOrEmpty(text))
					return 1;
				int result = 1;
				for(int i = 0; i < text.Length; i++)
				{
					var ch = text[i];
					if(ch == '\r')
						result++;
					else if(ch == '\n')
					{
						if(i == 0 || text[i - 1] != '\r')
							result++;
					}
				}
				return result;
			}

			/// <summary>
			/// Align size to content.
			/// </summary>
			protected void Align()
			{
				if(parentGrid.CanUpdate)
				{
					Update();
					UpdateSize();
				}
			}

			public void UpdateSize()
			{
				Size = CalculateSize();
			}

			/// <summary>
			/// Works in content coordinates. The row is section-local and the column stays -1 when
			/// the point lies past the last column. Points below the last row return Cell.Empty.
			/// </summary>
			public Cell GetCell(Point location)
			{
				location.Offset(parentGrid.AutoScrollPosition);
				if(location.X<Location.X || location.X>Location.X+Size.Width || location.Y<Location.Y || location.Y>Location.Y+Size.Height)
					return Cell.Empty;
				Cell result = new Cell(-1, parentGrid.GetRowIndex(location.Y) - Row);
				if(result.Row >= RowCount)
					return Cell.Empty;
				int columnStart = Location.X;
				for(int col = 0; col<ColumnCount; col++)
				{
					if(location.X>=columnStart && location.X<columnStart+GetColumnWidth(col))
					{
						result.Column = col;
						break;
					}
					columnStart += GetColumnWidth(col);
				}
				return result;
			}

			/// <summary>
			/// X is the sum of the widths of the preceding columns; the section-local row is turned
			/// into a global row for position and height.
			/// </summary>
			public virtual Rectangle GetCellRect(int column, int row)
			{
				Point p = Location;
				for(int i = 0; i < column && i < ColumnCount; i++)
				{
					p.X += GetColumnWidth(i);
				}
				p.Y = parentGrid.GetRowPosition(row + Row);
				return new Rectangle(p.X, p.Y, GetColumnWidth(column), parentGrid.GetRowHeight(row + Row));
			}

			/// <summary>
			/// The visible client area moved by the scroll offset, that is, the visible part of the
			/// content in content coordinates.
			/// </summary>
			protected Rectangle GetClipRect()
			{
				Rectangle clipRect = Parent.ClientRectangle;
				clipRect.Offset(Parent.AutoScrollPosition);
				return clipRect;
			}

			/// <summary>
			/// Section-local range of rows inside the visible area. The lower bound is at least 1
			/// so the header row is skipped; the upper bound can exceed RowCount, so callers clamp
			/// it.
			/// </summary>
			protected Tuple<int, int> GetVisibleRowRange()
			{
				var clipRect = this.GetClipRect();
				int minRow = Math.Max(1, Parent.GetRowIndex(clipRect.Top) - Row);
				int maxRow = Parent.GetRowIndex(clipRect.Bottom) - Row;
				return new Tuple<int, int>(minRow, maxRow);
			}

			public virtual void UpdatePort(InstancedPort port, Garmetra.Data data)
			{
				Align();
			}

			public virtual void UpdatePortType(InstancedPort port)
			{
				Update();
			}

			/// <summary>
			/// Without real data the declared port type decides; with data, the view mode of the
			/// runtime type must equal this section's mode.
			/// </summary>
			public virtual bool CanAcceptPort(InstancedPort port, Garmetra.Data data)
			{
				if(data==null || data.TypeKind==TypeKind.NULL)
					return CanAcceptPort(port);

				return GetPortViewMode(data.Type)==Mode;
			}

			/// <summary>
			/// Chooses a mode from the declared array rank: scalars by their type, rank 1 by
			/// whether items are structs, rank 2 as a matrix, and invalid, generic or deeper types
			/// get no view.
			/// </summary>
			internal static TextViewSectionMode GetPortViewMode(InstancedPort port)
			{
				if(!port.DataType.IsValid || port.DataType.IsGeneric)
					return TextViewSectionMode.None;
				switch(port.DataType.ArrayRank)
				{
					case 0:
						return GetPortViewMode(port.DataType.ToGarmetraType());
					case 1:
						if(port.DataType.GetArrayItemType().ToGarmetraType().GetRootType().Kind == TypeKind.STRUCT)
							return TextViewSectionMode.StructuresArray;
						else
							return TextViewSectionMode.SimpleArray;
					case 2:
						return TextViewSectionMode.Matrix;
					default:
						return TextViewSectionMode.None;
				}
			}

			/// <summary>
			/// Runtime variant of the choice. Optional, conditional, typedef and typeref types are
			/// unwrapped recursively, and lists choose by their dimension and item type.
			/// </summary>
			internal static TextViewSectionMode GetPortViewMode(Garmetra.Type type)
			{
				switch(type.Kind)
				{
					case TypeKind.BOOL:
					case TypeKind.INT:
					case TypeKind.LONG:
					case TypeKind.FLOAT:
					case TypeKind.DOUBLE:
					case TypeKind.STRING:
					case TypeKind.STRUCT:
					case TypeKind.ENUM:
						return TextViewSectionMode.Values;
					case TypeKind.LIST:
						int rank = type.GetTypeDimension();
						if(rank == 2)
						{
							// A two-dimensional list whose item type name starts with "Matrix" is
							// shown as a simple array instead of a two-dimensional grid.
							if(type.asListType().ItemsType.Name.StartsWith("Matrix")) //Matrix special case
								return TextViewSectionMode.SimpleArray;
							return TextViewSectionMode.Matrix;
						}
						else if(rank == 1)
						{
							var itemType = type.asListType().ItemsType;
							if(itemType.Name.StartsWith("Matrix"))
								return TextViewSectionMode.SimpleArray;
							if(itemType.GetRootType().GetNotNillableRootKind() == TypeKind.STRUCT)
								return TextViewSectionMode.StructuresArray;
							else
								return TextViewSectionMode.SimpleArray;
						}
						return TextViewSectionMode.None;
					case TypeKind.OPTIONAL:
						return GetPortViewMode(type.asOptionalType().ItemType);
					case TypeKind.CONDITIONAL:
						return GetPortViewMode(type.asConditionalType().ItemType);
					case TypeKind.TYPEDEF:
					case TypeKind.TYPEREF:
						// Typedef or typeref types whose name starts with "Matrix" use the matrix
						// view before resolving their root type.
						if(type.Name.StartsWith("Matrix"))
							return TextViewSectionMode.Matrix;
						return GetPortViewMode(type.GetRootType());
					default:
						return TextViewSectionMode.None;
				}
			}

			/// <summary>
			/// Placeholder cells use the italic info font, headers the header font, and everything
			/// else the monospace cell font.
			/// </summary>
			protected Font GetCellFont(CellType type)
			{
				switch(type)
				{
					case CellType.Info:
						return Parent.InfoFont;
					case CellType.ColumnHeader:
					case CellType.RowHeader:
						return Parent.HeaderFont;
					default:
						return Parent.CellFont;
				}
			}

			/// <summary>
			/// Adding or removing row labels can be disabled per view section. This is because some section types allow rows to have
			/// different content, e.g. for rows of its own
			/// </summary>
			protected virtual bool CanLabelRows
			{
				get { return true; }
			}

			/// <summary>
			/// Paints from the last visible row upward and, in each row, from the rightmost column
			/// leftward. It stops at the first row above the clip and at the first column left of
			/// it. Odd rows get a light tint, and contentBackBrush, when given, tints the whole
			/// section.
			/// </summary>
			public virtual void Paint(PaintEventArgs e, Brush contentBackBrush = null, Func<int, int, bool> isCellSelected = null)
			{
				if(e.Graphics.ClipBounds.Right<Location.X || Location.X+size.Width<e.Graphics.ClipBounds.Left
				   || e.Graphics.ClipBounds.Bottom<Location.Y || Location.Y+size.Height<e.Graphics.ClipBounds.Top)
					return;

				if(columnCount==0 || rowCount==0)
					return;

				Rectangle cellRect = new Rectangle(Location, Size.Empty);
				// Starts at the last column, whose left edge is the section width minus that
				// column's width; this relies on Size.Width being the sum of the column widths.
				cellRect.X += size.Width - GetColumnWidth(columnCount-1);
				var cellReactBaseX = cellRect.X;
				using(SolidBrush evenRowsBackBrush = new SolidBrush(Color.FromArgb(128, Color.Lavender)))
				{
					// The last row to draw is the one at the clip bottom, limited to the section's
					// last row.
					var endRow = Math.Min(RowCount - 1, parentGrid.GetRowIndex((int)e.Graphics.ClipBounds.Bottom) - Row);
					cellRect.Y = parentGrid.GetRowPosition(endRow + Row);
					for(int row = endRow; row >= 0; row--)
					{
						int rowLineCount = GetRowLineCount(row);

						cellRect.Height = parentGrid.GetRowHeight(row + Row);
						// The first row is already at its position; each later row moves up by its
						// own height, so multi-line rows stay aligned.
						if(row < endRow)
							cellRect.Y -= cellRect.Height;
						if(cellRect.Y + cellRect.Height < e.Graphics.ClipBounds.Top)
							return;
						else if(cellRect.Y > e.Graphics.ClipBounds.Bottom)
							continue;

						cellRect.X = cellReactBaseX;
						for(int col = columnCount - 1; col >= 0; col--)
						{
							cellRect.Width = GetColumnWidth(col);
							if(cellRect.Right < e.Graphics.ClipBounds.Left)
								break;

							if(cellRect.Left <= e.Graphics.ClipBounds.Right)
							{
								CellType cellType = GetCellType(col, row);
								bool selected = isCellSelected != null && isCellSelected(col + Column, row + Row);

								string val = this[row, col];

								// Null text means no cell exists there, so nothing is drawn, not
								// even a border; ragged two-dimensional arrays rely on this.
								if(val != null)
								{
									Rectangle textRect = cellRect;
									// Value and Info cells get grey borders and text indented 5
									// pixels. Headers get a control-coloured background with a
									// black border.
									if(cellType == CellType.Value || cellType == CellType.Info)
									{
										if(selected)
											e.Graphics.FillRectangle(SystemBrushes.Highlight, cellRect);
										else
										{
											if(evenRowsBackBrush!=null && row%2==1)
												e.Graphics.FillRectangle(evenRowsBackBrush, cellRect);
											if(contentBackBrush!=null)
												e.Graphics.FillRectangle(contentBackBrush, cellRect);
										}
										e.Graphics.DrawRectangle(SystemPens.GrayText, cellRect);
										textRect.X += 5;
										// Single-line cells are centred vertically; multi-line
										// cells start 2 pixels below the top.
										if(rowLineCount == 1)
											textRect.Y = cellRect.Y + (cellRect.Height - GetCellFont(cellType).Height) / 2;
										else
											textRect.Y = cellRect.Y + 2;
									}
									else
									{
										if(selected)
											e.Graphics.FillRectangle(SystemBrushes.Highlight, cellRect);
										else
											e.Graphics.FillRectangle(SystemBrushes.Control, cellRect);
										e.Graphics.DrawRectangle(Pens.Black, cellRect);

										Size textSize = TextRenderer.MeasureText(val, GetCellFont(cellType));
										// Column headers, and every cell of sections that are not
										// in Values mode, are centred horizontally; name cells of
										// value sections are left-aligned.
										if(cellType == CellType.ColumnHeader || (Mode & TextViewSectionMode.Values) == 0)
											textRect.X = cellRect.X + (cellRect.Width - textSize.Width) / 2;
										else
											textRect.X += 5;

										textRect.Y = cellRect.Y + (cellRect.Height - textSize.Height) / 2;
									}

									bool labelPainted = false;
									// Row headers, when the section allows labels, and the header
									// of a single-column section are drawn as a data source label
									// badge when their port has one.
									if((cellType == CellType.RowHeader && CanLabelRows) || (cellType == CellType.ColumnHeader && ColumnCount == 1))
									{
										InstancedPort port;
										if((port = GetPort(new Cell(col, row))) != null)
										{
											ILabelablePort labelable;
											if((labelable = DataSourceHelper.GetLabelSource(port.OriginalPort)) != null && labelable.HasLabel)
											{
												Size labelSize = TextRenderer.MeasureText(labelable.DataSourceLabel, EditorFonts.BlockPort);
												int labelTextX = cellType == CellType.RowHeader ? textRect.Left : cellRect.Left + (cellRect.Width-labelSize.Width) / 2;
												Rectangle labelRect = new Rectangle(labelTextX, cellRect.Top + (cellRect.Height-labelSize.Height) / 2 + 1, labelSize.Width, labelSize.Height);
												// The badge is drawn only when a colour provider
												// exists, but the cell still counts as labelled, so
												// the caption text is not drawn either way.
												if(Parent.DataSourceColorProvider!=null)
												{
													var labelColor = Parent.DataSourceColorProvider.GetLabelColor(labelable);

													using(var labelPen = new Pen(labelColor))
													{
														PortPainter.PaintPortDataSource(e.Graphics, labelable.DataSourceLabel, EditorFonts.BlockPort, labelRect, labelPen, Color.Black, labelColor);
													}
												}
												// Struct field names contain a dot; their field part
												// is drawn to the right of the label badge.
												if(val.Contains('.'))
												{
													string structFieldName = string.Format(".{0}", PortPropertyName.Parse(val).TrimStart(1));
													TextRenderer.DrawText(e.Graphics, structFieldName, GetCellFont(cellType), Rectangle.FromLTRB(labelRect.Right, cellRect.Top, cellRect.Right, cellRect.Bottom), selected ? SystemColors.HighlightText : SystemColors.ControlText, Color.Transparent, TextFormatFlags.VerticalCenter|TextFormatFlags.PreserveGraphicsClipping|TextFormatFlags.PreserveGraphicsTranslateTransform);
												}
												labelPainted = true;
											}
										}
									}

									if(!labelPainted)
									{
										if(cellType == CellType.ColumnHeader || cellType == CellType.RowHeader)
										{
											TextFormatFlags format = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.LeftAndRightPadding;
											if(cellType == CellType.ColumnHeader)
												format |= TextFormatFlags.HorizontalCenter;
											else
												format |= TextFormatFlags.Default;
											TextRenderer.DrawText(e.Graphics, val, GetCellFont(cellType), cellRect, selected ? SystemColors.HighlightText : SystemColors.ControlText, Color.Transparent, format);
										}
										else
											StringRenderer.DrawText(e.Graphics, val, GetCellFont(cellType), textRect, selected ? SystemColors.HighlightText : SystemColors.ControlText, Color.Transparent, GetCellFont(cellType) == parentGrid.CellFont ? parentGrid.CellFontCharacterWidth : null);
									}
								}
							}
							// Move left by the width of the next column to be drawn.
							if(col > 0)
								cellRect.X -= GetColumnWidth(col - 1);
						}
					}
				}
			}

			/// <summary>
			/// Mutable pair of a port and its latest data; sections replace Data in place when
			/// updates or resets arrive.
			/// </summary>
			protected class PortEntity
			{
				public InstancedPort Port;
				public Garmetra.Data Data;

				public PortEntity(InstancedPort port, Garmetra.Data data)
				{
					Port = port;
					this.Data = data;
				}

				/// <summary>
				/// The caption of the port's header cell: the port's name.
				/// </summary>
				public string GetPortCaption()
				{
					return Port.Name;
				}
			}
		}

		/// <summary>
		/// A global row taller than one line. Only rows with more than one line are stored, so a
		/// missing entry means a single-line row.
		/// </summary>
		class BigRowDescription
		{
			public int RowIndex;
			public int LineCount;

			public bool IsEmpty
			{
				get{ return LineCount==0; }
			}

			public override string ToString()
			{
				return string.Format("RowIndex: {0}, LineCount: {1}", RowIndex, LineCount);
			}
		}

		/// <summary>
		/// Orders descriptions by row index only, which BinarySearch in GetRowHeight requires.
		/// </summary>
		class BigRowComparer : IComparer<BigRowDescription>
		{
			public int Compare(BigRowDescription x, BigRowDescription y)
			{
				return x.RowIndex.CompareTo(y.RowIndex);
			}
		}

		/// <summary>
		/// Contract shared by port sections and the index column. The indexer takes the row first;
		/// Row and Column are offsets in the global grid, and Location is the pixel position in
		/// content coordinates.
		/// </summary>
		internal interface ITextViewSection
		{
			event EventHandler<TextViewSectionEventArgs> SizeChanged;

			event EventHandler RowCountChanged;

			string this[int row, int column] { get; }

			TextViewSectionMode Mode { get; }

			int ColumnCount { get; }

			int RowCount { get; }

			Size Size { get; }

			Point Location { get; set; }

			int Column { get; set; }

			int Row { get; set; }

			void UpdateSize();

			void Paint(PaintEventArgs e, Brush contentBackBrush = null, Func<int, int, bool> isCellSelected = null);

			Cell GetCell(Point location);

			Rectangle GetCellRect(int column, int row);

			CellType GetCellType(int column, int row);


			IEnumerable<ToolStripItem> GetContextMenuItems(Cell cell);

			/// <summary>
			/// Returns count of lines in the tallest cell of the row at <paramref name="rowIndex"/> for this <see cref="ITextViewSection"/>.
			/// </summary>
			/// <param name="rowIndex">Zero based row index.</param>
			int GetRowLineCount(int rowIndex);

			/// <summary>
			/// Gets items to be displayed when no row/col section was chosen (avoid duplication)
			/// </summary>
			IEnumerable<ToolStripItem> GetContextMenuItemShowPreviewSource(Cell cell);
		}

		interface ITextViewPortsSection : ITextViewSection
		{
			event EventHandler ColumnCountChanged;

			/// <summary>
			/// List of ports to be rendered by this <see cref="ITextViewPortsSection"/>.
			/// </summary>
			IEnumerable<InstancedPort> Ports { get; }

			/// <summary>
			/// True if there is no safe port attached to.
			/// </summary>
			bool IsEmpty { get; }

			void UpdatePort(InstancedPort port, Garmetra.Data data);

			/// <summary>
			/// Invoked after successul call to the <see cref="UpdatePort"/> method with other data on the same port but data type revision changed.
			/// </summary>
			void UpdatePortType(InstancedPort port);

			/// <summary>
			/// Updates the <see cref="ITextViewSection"/> structure.
			/// </summary>
			void Update();

			/// <summary>
			/// Indicates if section can contain specified port.
			/// </summary>
			/// <returns><c>true</c> if specified port can be stored in a section.</returns>
			bool CanAcceptPort(InstancedPort port);

			bool CanAcceptPort(InstancedPort port, Garmetra.Data data);

			bool AppendPort(InstancedPort port, Garmetra.Data data = null);

			bool ContainsPort(InstancedPort port);

			bool RemovePort(InstancedPort port);

			InstancedPort GetPort(Cell cell);

			ToolTipDocument GetToolTip(Cell cell);

			Rectangle GetPortRect(InstancedPort port);

			void Reset();
		}


		/// <summary>
		/// Rectangle of global cells with half-open ranges. It is a value type, so a HashSet
		/// compares selections field by field.
		/// </summary>
		struct Selection
		{
			public int Column;
			public int Row;
			public int ColumnRange;
			public int RowRange;

			/// <summary>
			/// True when other lies fully inside this rectangle: (0,0,3x3) contains (1,1,2x2) but
			/// not (1,1,3x1).
			/// </summary>
			public bool Contains(Selection other)
			{
				return Column <= other.Column
					&& other.Column + other.ColumnRange <= Column + ColumnRange
					&& Row <= other.Row
					&& other.Row + other.RowRange <= Row + RowRange;
			}

			public override string ToString()
			{
				return string.Format("Column: {0}, Row: {1}, Range: {2}x{3}", Column, Row, ColumnRange, RowRange);
			}
		}

		/// <summary>
		/// Keeps the selected cell rectangles and repaints the view whenever they change.
		/// </summary>
		class SelectionManager
		{
			TextView view;
			HashSet<Selection> selection;

			public bool IsEmpty
			{
				get{ return selection.Count==0; }
			}

			public SelectionManager(TextView view)
			{
				this.view = view;
				selection = new HashSet<Selection>();
			}

			public void Clear()
			{
				if(!IsEmpty)
				{
					selection.Clear();
					view.Invalidate();
				}
			}

			/// <summary>
			/// An exact duplicate is not added again. Otherwise rectangles covered by the new one
			/// are dropped first, so the set does not gather nested copies while a drag grows the
			/// selection.
			/// </summary>
			public void Select(int startColumn, int startRow, int columnCount, int rowCount)
			{
				Selection newSelection = new Selection{ Column = startColumn, Row = startRow, ColumnRange = columnCount, RowRange = rowCount };
				if(!selection.Contains(newSelection))
				{
					selection.RemoveWhere(newSelection.Contains);
					selection.Add(newSelection);
				}
				view.Invalidate();
			}

			public void SelectAll()
			{
				Clear();
				if(view.sections.Count==0)
					return;
				// One rectangle spanning from the origin to the largest column and row extent of
				// all sections.
				selection.Add(new Selection{ Column = 0, Row = 0, ColumnRange = view.sections.Max(s => s.Column + s.ColumnCount), RowRange = view.sections.Max(s => s.Row + s.RowCount) });
				view.Invalidate();
			}

			public bool IsCellSelected(int column, int row)
			{
				return selection.Any(s => s.Column <= column && column < s.Column + s.ColumnRange
									 && s.Row <= row && row < s.Row + s.RowRange);
			}

			/// <summary>
			/// Copies the bounding box of all selected rectangles. Cells inside the box that are
			/// not selected, or that no section covers, become empty strings.
			/// </summary>
			public void Copy()
			{
				if(selection.Count==0)
					return;
				int minCol = selection.Min(s => s.Column);
				int minRow = selection.Min(s => s.Row);
				int maxCol = selection.Max(s => s.Column + s.ColumnRange);
				int maxRow = selection.Max(s => s.Row + s.RowRange);
				int colCount = maxCol - minCol;
				int rowCount = maxRow - minRow;
				if(colCount<=0 || rowCount<=0)
					return;

				//cell text and a flag telling whether the cell is a header
				var cells = new Tuple<string, bool>[colCount, rowCount];
				for(int row = minRow; row < maxRow; row++)
				{
					for(int col = minCol; col < maxCol; col++)
					{
						string text;
						bool isHeader;
						// Each selected global cell is turned into a section-local cell of the
						// first section covering it; header, corner and row-header cells are
						// marked as headers for the HTML output.
						ITextViewSection section = IsCellSelected(col, row) ? view.GetCellSection(col, row) : null;
						if(section != null)
						{
							int sectionColumn = col - section.Column;
							int sectionRow = row - section.Row;
							CellType cellType = section.GetCellType(sectionColumn, sectionRow);
							text = section[sectionRow, sectionColumn] ?? string.Empty;
							isHeader = cellType == CellType.ColumnHeader || cellType == CellType.Corner || cellType == CellType.RowHeader;
						}
						else
						{
							text = string.Empty;
							isHeader = false;
						}
						cells[col - minCol, row - minRow] = new Tuple<string, bool>(text, isHeader);
					}
				}

				//a single cell is copied as plain text only
				if(colCount==1 && rowCount==1)
				{
					string singleText = cells[0, 0].Item1;
					try
					{
						if(string.IsNullOrEmpty(singleText))
							Clipboard.Clear();
						else
							Clipboard.SetText(singleText);
					}
					catch(Exception ex)
					{
						// Clipboard failures are shown to the user instead of being thrown.
						ZENLEVIO.Forms.MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					return;
				}

				var dataObject = new DataObject();
				{
					// XML Spreadsheet representation: one Row element per grid row and one Cell
					// with typed Data per column.
					XmlWriterSettings settings = new XmlWriterSettings{ CloseOutput = false, Encoding = Encoding.UTF8, Indent = true, NamespaceHandling = NamespaceHandling.Default };
					MemoryStream stream = new MemoryStream();
					XmlWriter writer = XmlWriter.Create(stream, settings);
					writer.WriteStartDocument();
					writer.WriteStartElement("Workbook");
					writer.WriteAttributeString("ss", "xmlns", null, "urn:schemas-microsoft-com:office:spreadsheet");
					writer.WriteAttributeString("xmlns", "ss", null, "urn:schemas-microsoft-com:office:spreadsheet");
					writer.WriteStartElement("Worksheet");
					writer.WriteAttributeString("ss", "Name", null, "AVSTextPreviewData");
					writer.WriteStartElement("Table");
					for(int i = 0; i < rowCount; i++)
					{
						writer.WriteStartElement("Row");
						for(int j = 0; j < colCount; j++)
						{
							string cell = cells[j, i].Item1;
							decimal d;
							string type;
							// Text that parses as a decimal in the current culture is written in
							// invariant form as a Number; for example "1,5" in a comma-decimal
							// culture becomes "1.5".
							if(decimal.TryParse(cell, out d))
							{
								cell = d.ToString(System.Globalization.CultureInfo.InvariantCulture);
								type = "Number";
							}
							else
								type = "String";
							writer.WriteStartElement("Cell");
							writer.WriteStartElement("Data");
							writer.WriteAttributeString("ss", "Type", null, type);
							writer.WriteString(cell);
							writer.WriteEndElement();
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Flush();
					writer.Close();
					dataObject.SetData("XML Spreadsheet", stream);
				}

				{
					// Builds an HTML table, with th for header cells and td for the rest, escaping
					// markup characters and turning tabs and line breaks into visible spacing.
					StringBuilder sb = new StringBuilder();
					sb.AppendLine("<table>");

					for(int i = 0; i < rowCount; i++)
					{
						sb.AppendLine("<tr>");
						for(int j = 0; j < colCount; j++)
						{
							sb.Append(cells[j, i].Item2 ? "<th>" : "<td>");
							string content = cells[j, i].Item1;
							// prevTab starts true so leading whitespace, whitespace after a tab or
							// line break, and trailing whitespace become &nbsp; and are not
							// collapsed by HTML.
							bool prevTab = true;
							for(int k = 0; k < content.Length; k++)
							{
								var prevWordBreaking = prevTab;
								prevTab = false;
								switch(content[k])
								{
									case '\r':
										break;
									case '<':
										sb.Append("&lt;");
										break;
									case '>':
										sb.Append("&gt;");
										break;
									case '"':
										sb.Append("&quot;");
										break;
									case '\'':
										sb.Append("&apos;");
										break;
									case '&':
										sb.Append("&amp;");
										break;
									case '\t':
										sb.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
										prevTab = true;
										break;
									case '\n':
										sb.Append("<br>");
										prevTab = true;
										break;
									default:
										if(char.IsWhiteSpace(content[k]))
										{
											// Whitespace right after a break and at the end of the
											// text becomes &nbsp;, and a single space between
											// words stays a normal space.
											if(prevWordBreaking || k == content.Length-1)
												sb.Append("&nbsp;");
											else
												sb.Append(' ');
											prevTab = true;
										}
										else
											sb.Append(content[k]);
										break;
								}
							}
							sb.Append(cells[j, i].Item2 ? "</th>" : "</td>");
						}
						sb.AppendLine();
						sb.AppendLine("</tr>");
					}
					sb.Append("</table>");

					string htmlStart = "<html><body>\r\n<!--StartFragment-->";
					string htmlEnd = "<!--EndFragment-->\r\n</body></html>\r\n";
					string html = htmlStart + sb.ToString() + htmlEnd;
					// CF_HTML header. Each ten-character placeholder is replaced by a ten-digit
					// zero-padded number, so the header length, and with it every offset computed
					// from it, does not change.
					string header = "Version:1.0\r\nStartHTML:@@@@@@@@@@\r\nEndHTML:##########\r\nStartFragment:$$$$$$$$$$\r\nEndFragment:%%%%%%%%%%\r\n\r\n";
					int startHtml = header.Length;
					int endHtml = startHtml + html.Length;
					int startFragment = startHtml + htmlStart.Length;
					int endFragment = endHtml - htmlEnd.Length;
					string offsetFormat = "0000000000";
					header = header.Replace("@@@@@@@@@@", startHtml.ToString(offsetFormat)).Replace("##########", endHtml.ToString(offsetFormat)).Replace("$$$$$$$$$$", startFragment.ToString(offsetFormat)).Replace("%%%%%%%%%%", endFragment.ToString(offsetFormat));
					dataObject.SetData(DataFormats.Html, header + html);

					// The same table is also offered under "text/html" as a UTF-16 stream without
					// the CF_HTML header.
					MemoryStream ms = new MemoryStream();
					StreamWriter sw = new StreamWriter(ms, Encoding.Unicode);
					sw.WriteLine("<html><body>");
					sw.WriteLine(sb.ToString());
					sw.WriteLine("</body></html>");
					sw.Flush();
					dataObject.SetData("text/html", ms);
				}

				{
					// Plain text form. Line breaks are flattened, tabs become spaces, other
					// control characters become '?', and columns are padded to their longest text
					// plus 3 spaces. The sanitised text is written back into cells, so the CSV
					// block below uses it too.
					int[] columnWidths = new int[colCount];
					for(int i = 0; i < colCount; i++)
					{
						int maxWidth = 0;
						for(int j = 0; j < rowCount; j++)
						{
							string cell = cells[i, j].Item1;
							if(cell.IndexOf('\n') >= 0 || cell.IndexOf('\r') >= 0)
								cell = cell.Replace("\r", "").Replace('\n', ' ');
							if(cell.Any(ch => char.IsControl(ch) || ch == '\t'))
							{
								var chars = cell.ToCharArray();
								for(int charIndex = 0; charIndex < chars.Length; charIndex++)
								{
									if(chars[charIndex]=='\t')
										chars[charIndex] = ' ';
									else if(char.IsControl(chars[charIndex]))
										chars[charIndex] = '?';
								}
								cell = new string(chars);
							}
							cells[i, j] = new Tuple<string, bool>(cell, false);
							maxWidth = Math.Max(maxWidth, cell.Length);
						}
						columnWidths[i] = maxWidth + 3;
					}
					StringBuilder sb = new StringBuilder();
					for(int row = 0; row < rowCount; row++)
					{
						if(row > 0)
							sb.AppendLine();
						for(int col = 0; col < colCount; col++)
						{
							string stuff = cells[col, row].Item1;
							sb.Append(stuff);
							// The last column is not padded, so lines have no trailing spaces.
							if(col < colCount - 1)
							{
								for(int i = stuff.Length; i < columnWidths[col]; i++)
								{
									sb.Append(' ');
								}
							}
						}
					}
					dataObject.SetText(sb.ToString());
				}
				{
					// CSV form with ';' separators. Cells containing ';' or '"' are quoted and
					// their quotes doubled, so a"b becomes "a""b".
					MemoryStream fsw = new MemoryStream();
					StreamWriter sw = new StreamWriter(fsw, Encoding.ASCII);
					for(int row = 0; row < rowCount; row++)
					{
						for(int col = 0; col < colCount; col++)
						{
							if(col > 0)
								sw.Write(';');
							string cell = cells[col, row].Item1;
							if(cell.IndexOf(';') >= 0 || cell.IndexOf('"') >= 0)
								cell = string.Format("\"{0}\"", cell.Replace("\"", "\"\""));
							sw.Write(cell);
						}
						sw.WriteLine();
					}
					sw.Flush();
					dataObject.SetData(DataFormats.CommaSeparatedValue, fsw);
				}
				try
				{
					// Passing true keeps the data on the clipboard after the application exits.
					Clipboard.SetDataObject(dataObject, true);
				}
				catch(Exception ex)
				{
					ZENLEVIO.Forms.MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}


		
		/// <summary>
		/// Padding added to every measured text width, and also the gap between the value sections
		/// and the array sections.
		/// </summary>
		private const int IntersectionSpaceWidth = 10;
		/// <summary>
		/// Multiplier in the section sort key; sections sort by column first and by row second as
		/// long as rows stay below this value.
		/// </summary>
		private const int MaxStructureSectionCount = 100;
		internal const int CellVerticalPadding = 4;

		/// <summary>
		/// Bounding box of all placed sections, used for scrolling.
		/// </summary>
		private Rectangle contentRect;
		/// <summary>
		/// Height of one text line in the cell font; a single-line row is this plus
		/// CellVerticalPadding.
		/// </summary>
		private ushort lineHeight;
		/// <summary>
		/// Width of one character in the monospace cell font, used for fast text measurement.
		/// </summary>
		private ushort valueCharacterWidth;
		private Font infoFont;
		private Font cellFont;
		private ToolTip tooltip;
		private Timer tooltipTimer;
		private ITextViewPortsSection currentTipSection;
		private ToolTipDocument currentTipDocument;
		private Point currentMouseLocation;
		/// <summary>
		/// Sections sorted by SortSections; painting walks them in reverse.
		/// </summary>
		private List<ITextViewSection> sections = new List<ITextViewSection>();
		/// <summary>
		/// Multi-line rows sorted by row index so GetRowHeight can binary-search them.
		/// </summary>
		private List<BigRowDescription> bigRows = new List<BigRowDescription>();
		private Cell currentToolTipCell = Cell.Empty;
		private Point mouseDownLocation = Point.Empty;
		private CellType clickedCellType = CellType.Unknown;
		private Cell clickedCell = Cell.Empty;
		private Cell lastHoveredCell = Cell.Empty;
		private Timer delayedUpdateTimer;
		private WelreVio.Controls.ContextMenuStrip contextMenuStrip;
		private SelectionManager selectionManager;
		private ITextViewSection currentSection;
		private Font headerFont;

		public TextView()
		{
			UpdateLineHeight();
			BackColor = SystemColors.Window;
		}

		/// <summary>
		/// Fonts are created before any section exists, because section constructors measure text
		/// with them; the scrollbars are scaled to the screen DPI.
		/// </summary>
		protected override void InitializeComponents()
		{
			UpdateFonts();
			selectionManager = new SelectionManager(this);
			delayedUpdateTimer = new Timer();
			delayedUpdateTimer.Interval = 100;
			delayedUpdateTimer.Tick += delayedUpdateTimer_Tick;
			contextMenuStrip = new WelreVio.Controls.ContextMenuStrip();
			base.InitializeComponents();
			VerticalScrollBar.Width = (int)(16f * HighDPIHelper.RelativeDPI);
			HorizontalScrollBar.Height = (int)(16f * HighDPIHelper.RelativeDPI);
		}

		/// <summary>
		/// Releases the fonts and tooltip objects the view created itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(infoFont!=null)
				{
					infoFont.Dispose();
					infoFont = null;
				}
				if(cellFont!=null)
				{
					cellFont.Dispose();
					cellFont = null;
				}
				if(headerFont!=null)
				{
					headerFont.Dispose();
					headerFont = null;
				}
				if(tooltip!=null)
				{
					tooltip.Dispose();
					tooltip = null;
				}
				if(tooltipTimer!=null)
				{
					tooltipTimer.Dispose();
					tooltipTimer = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Measures with the fixed character width of the cell font instead of measuring the text
		/// through GDI.
		/// </summary>
		private int GetTextWidth(string text, Font font)
		{
			return StringRenderer.MeasureText(null, text, font, CellFontCharacterWidth).Width;
		}

		/// <summary>
		/// Scalar means a root type of bool, number, string or enum; such ports get Main support.
		/// </summary>
		static bool TypeIsScalar(Garmetra.Type type)
		{
			TypeKind kind = type.GetRootType().Kind;
			return kind == TypeKind.BOOL || kind == TypeKind.INT || kind == TypeKind.LONG
				|| kind == TypeKind.FLOAT || kind == TypeKind.DOUBLE || kind == TypeKind.STRING || kind == TypeKind.ENUM;
		}

		/// <summary>
		/// Looks recursively through wrappers, list items and struct fields for any blob.
		/// </summary>
		static bool TypeContainsBlobs(Garmetra.Type type)
		{
			type = type.GetRootType();
			switch(type.Kind)
			{
				case TypeKind.BLOB:
					return true;
				case TypeKind.CONDITIONAL:
					return TypeContainsBlobs(type.asConditionalType().ItemType);
				case TypeKind.OPTIONAL:
					return TypeContainsBlobs(type.asOptionalType().ItemType);
				case TypeKind.LIST:
					return TypeContainsBlobs(type.asListType().ItemsType);
				case TypeKind.STRUCT:
					StructType structType = type.asStructType();
					for(int i = 0; i < structType.FieldCount; i++)
					{
						if(TypeContainsBlobs(structType.GetFieldType(i)))
							return true;
					}
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Rates how well a port can be shown. Invalid, generic or deeper-than-rank-2 types and the
		/// listed core type names are not supported, "Matrix" is Main, and the listed image-like
		/// names are shown only on explicit request. Scalars are Main, and structs are Secondary,
		/// or Tertiary when they contain blobs.
		/// </summary>
		public static PortSupportType GetPortSupportLevel(Program.Port port)
		{
			if(!port.DataType.IsValid)
				return PortSupportType.None;

			if(port.DataType.IsGeneric)
				return PortSupportType.None;

			if(port.DataType.ArrayRank > 2)
				return PortSupportType.None;
			string typeName = port.DataType.GetCoreTypeName();
			switch(typeName)
			{
				case "GrayModel":
				case "EdgeModel":
				case "EdgeModel2":
					return PortSupportType.None;
				case "ByteBuffer":
					return PortSupportType.None;
				case "Matrix":
					return PortSupportType.Main;
				case "Image":
				case "Region":
				case "Histogram":
				case "Profile":
					return PortSupportType.ExplicitOnly;
			}
			var type = port.DataType.GetCoreType().ToGarmetraType().GetRootType();
			if(TypeIsScalar(type))
				return PortSupportType.Main;
			else if(type.Kind == TypeKind.STRUCT)
			{
				if(TypeContainsBlobs(type))
					return PortSupportType.Tertiary;
				else
					return PortSupportType.Secondary;
			}
			else return PortSupportType.None;
		}

		public override PortSupportType GetViewPortSupportLevel(InstancedPort port)
		{
			return GetPortSupportLevel(port.OriginalPort);
		}

		/// <summary>
		/// Every port of every port section, in section order; the index column has no ports.
		/// </summary>
		public override IEnumerable<InstancedPort> Ports
		{
			get
			{
				foreach(ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>())
				{
					foreach(InstancedPort port in section.Ports)
						yield return port;
				}
			}
		}

		public override int PortCount
		{
			get{ return Ports.Count(); }
		}

		public override Rectangle ContentRectangle
		{
			get{ return contentRect; }
		}

		#region Grid structure update

		/// <summary>
		/// Puts a port into an existing compatible section or into a new one. Any matrix mode among
		/// the sections, the existing ports or the new port calls Clear first and drops the
		/// candidate, so a new section is always created then. Port events are suspended for the
		/// whole operation.
		/// </summary>
		void AddPort(InstancedPort port, Garmetra.Data data)
		{
			SuspendPortEvents();

			TextViewSectionMode mode = TextViewSectionMode.None;
			TextViewSectionMode existingMode = TextViewSectionMode.None;
			ITextViewPortsSection possibleSection = null; //section which can store this port
			TextViewSectionMode portMode;
			foreach(InstancedPort p in Ports)
			{
				existingMode |= TextViewPortsSection.GetPortViewMode(p);
			}

			foreach(ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>())
			{
				if(possibleSection==null && section.CanAcceptPort(port, data))
					possibleSection = section;
				mode |= section.Mode;
			}

			// Without real data the declared type decides the mode; otherwise the runtime type
			// does, matching CanAcceptPort.
			portMode = data==null || data.TypeKind==TypeKind.NULL ? TextViewPortsSection.GetPortViewMode(port) : TextViewPortsSection.GetPortViewMode(data.Type);
			if((mode&TextViewSectionMode.Matrix)!=0 || (existingMode & TextViewSectionMode.Matrix) != 0 || (portMode & TextViewSectionMode.Matrix) != 0)
			{
				Clear();
				possibleSection = null;
			}

			if(possibleSection==null || !possibleSection.AppendPort(port, data))
			{//create new 
				selectionManager.Clear();

				ITextViewPortsSection section;
				switch(portMode)
				{
					// Matrix mode becomes a float matrix section only for the "Matrix" core type;
					// other two-dimensional data uses the nested-list section.
					case TextViewSectionMode.Matrix:
						if(port.DataType.GetCoreTypeName()=="Matrix")
							section = new TextViewMatrixSection(this, port, data);
						else
							section = new TextView2DArraySection(this, port, data);
						break;
					case TextViewSectionMode.SimpleArray:
						section = new TextViewArraySection(this, port, data);
						break;
					case TextViewSectionMode.StructuresArray:
						section = new TextViewStructureArraySection(this, port, data);
						break;
					case TextViewSectionMode.Values:
					default:
						section = new TextViewValuesSection(this, port, data);
						break;
				}

				// Counts and size are computed right away only when updates are allowed; otherwise
				// OnUpdateResumed does it.
				if(CanUpdate)
				{
					section.Update();
					section.UpdateSize();
				}

				// Size changes repaint the view, and count changes clear the selection;
				// RemoveEmptySections detaches these handlers again.
				section.SizeChanged+=section_sizeChanged;
				section.RowCountChanged += section_CellCountChanged;
				section.ColumnCountChanged += section_CellCountChanged;
				sections.Add(section);
			}

			ResumePortEvents(false);
		}

		protected override void OnPortAdded(PortModifiedEventArgs e)
		{
			SuspendPortEvents();
			// If the data stream cannot be locked, a Null placeholder is shown and IsDataUpdated
			// tells the caller that no data was read.
			using(var stream = e.Port.LockDataStream(50))
			{
				if(stream != null)
				{
					AddPort(e.Port, stream.GarmetraData);
					e.IsDataUpdated = true;
				}
				else
				{
					AddPort(e.Port, new Garmetra.Null());
					e.IsDataUpdated = false;
				}
			}

			// The order matters: the index column must match the array sections before grid
			// positions and sizes are computed, and LayoutSections places the sections afterwards.
			UpdateArrayIndicesSection();
			UpdateContent(IsStringsHolder(e.Port.DataType));
			LayoutSections();
			base.OnPortAdded(e);
			if(CanUpdate)
				Invalidate();

			ResumePortEvents(false);
		}

		/// <summary>
		/// Global cell coordinates shift when any section's counts change, so an existing selection
		/// would point at different cells.
		/// </summary>
		void section_CellCountChanged(object sender, EventArgs e)
		{
			selectionManager.Clear();
		}

		/// <summary>
		/// Keeps exactly one index column while at least one multirow section exists and some list
		/// section has items, and removes it otherwise. Its RowCount is the largest RowCount of
		/// list sections that have items: lists of 5 and 3 items give 6.
		/// </summary>
		void UpdateArrayIndicesSection()
		{
			if(!CanUpdate)
				return;

			var arrayIndices = sections.OfType<TextViewArrayIndicesSection>().FirstOrDefault();

			if(HasArraysSection && HasNonEmptyArray)
			{
				if(arrayIndices==null)
				{
					arrayIndices = new TextViewArrayIndicesSection(this);
					arrayIndices.RowCountChanged += section_CellCountChanged;
					sections.Add(arrayIndices);
				}
				arrayIndices.RowCount = ArraySections.OfType<TextViewArraySection>().Max((TextViewArraySection section) => section.ArraySize > 0 ? section.RowCount : 0);
			}
			else if(arrayIndices != null)
			{
				arrayIndices.RowCountChanged -= section_CellCountChanged;
				sections.RemoveAll(section => section is TextViewArrayIndicesSection);
			}
		}

		/// <summary>
		/// Removes the port from every section. Big rows are recomputed when the removed port or a
		/// remaining port can hold strings, because row heights may change.
		/// </summary>
		protected override void OnPortRemoved(PortRemovedEventArgs e)
		{
			bool hasStringsHolder = false;

			bool removed = false;

			foreach(ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>())
			{
				removed |= section.RemovePort(e.Port);
			}

			if(removed && CanUpdate)
			{
				foreach(ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>())
				{
					hasStringsHolder |= IsStringsHolder(section);
				}
			}

			RemoveEmptySections();
			UpdateArrayIndicesSection();
			UpdateContent(hasStringsHolder || IsStringsHolder(e.Port.DataType));
			base.OnPortRemoved(e);
		}

		/// <summary>
		/// Handlers are detached before the sections are dropped, so removed sections no longer
		/// reach the view.
		/// </summary>
		private void RemoveEmptySections()
		{
			foreach(ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>().Where(s => s.IsEmpty))
			{
				section.ColumnCountChanged -= section_CellCountChanged;
				section.RowCountChanged -= section_CellCountChanged;
				section.SizeChanged -= section_sizeChanged;
			}
			sections.RemoveAll(section => (section is ITextViewPortsSection) && (section as ITextViewPortsSection).IsEmpty);
		}

		/// <returns><c>false</c> if data of the port couldn't be locked; otherwise <c>true</c></returns>
		private bool UpdateData(InstancedPort port)
		{
			bool updated = false;

			using (var data = port.LockDataStream(50))
			{
				if (data == null) //data couldn't be locked in time
					return false;

				Garmetra.Data garmetraData = data.GarmetraData;

				List<InstancedPort> nonCompatiblePorts = null;

				//update all sections containing changed port or move it to another section if type doesn't match
				foreach (ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>())
				{
					if (!section.ContainsPort(port))
						continue;

					// Null data keeps the port where it is; only real data of a different mode
					// moves it.
					if (garmetraData.Type.Kind != TypeKind.NULL && section.Mode != TextViewPortsSection.GetPortViewMode(garmetraData.Type))
					{
						if (nonCompatiblePorts == null)
							nonCompatiblePorts = new List<InstancedPort>();
						nonCompatiblePorts.Add(port);

						section.RemovePort(port);

						// The updated flag asks UpdateContent to recompute multi-line rows when
						// string content may have changed.
						if (!updated)
							updated = IsStringsHolder(garmetraData.Type);
					}
					else
					{
						section.UpdatePort(port, garmetraData);

						if (!updated)
							updated = IsStringsHolder(port.DataType);
					}
				}

				//append nonCompatiblePorts
				if (nonCompatiblePorts != null && nonCompatiblePorts.Count > 0)
				{
					RemoveEmptySections();
					UpdateArrayIndicesSection();
					foreach (var nonCompatible in nonCompatiblePorts)
					{
						AddPort(nonCompatible, garmetraData);
					}
					if (CanUpdate)
						Invalidate();
				}
			}
			
			if (HasArraysSection)
				UpdateArrayIndicesSection();
			UpdateContent(updated);
			Invalidate(port);
			return true;
		}

		public override bool UpdateData(Func<InstancedPort, bool> predicate)
		{
			var updated = false;
			// Works on a copy, because UpdateData can move ports between sections and change the
			// collection being enumerated.
			var ports = Ports.ToList();
			foreach(var port in ports)
			{
				if(predicate != null && !predicate(port))
					continue;
				if(UpdateData(port))
					updated = true;
			}
			if(updated)
				Invalidate();
			return updated;
		}

		/// <summary>
		/// When the new type no longer fits the port's section, the port is removed and added again
		/// so a fitting section is chosen; otherwise the section rebuilds its structure in place.
		/// </summary>
		public override void UpdatePortType(InstancedPort port)
		{
			var section = sections.OfType<ITextViewPortsSection>().FirstOrDefault(s => s.ContainsPort(port));
			if(section==null)
				return;
			SuspendPortEvents();
			if(!section.CanAcceptPort(port))
			{
				//port is no longer supported by this section
				RemovePort(port);
				AddPort(port);
			}
			else
			{
				section.UpdatePortType(port);
				Invalidate();
			}
			ResumePortEvents(false);
		}

		/// <summary>
		/// Subtracting the scroll position turns content coordinates into client coordinates; the
		/// extra pixel covers the right and bottom borders.
		/// </summary>
		void Invalidate(ITextViewSection section)
		{
			if(IsPaintingSuspended)
				return;
			Rectangle sectionArea = new Rectangle(section.Location, section.Size);

			sectionArea.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);
			sectionArea.Width++;
			sectionArea.Height++;

			Invalidate(sectionArea);
		}

		void Invalidate(InstancedPort port)
		{
			if(IsPaintingSuspended)
				return;

			// A port lives in at most one section in practice, but every section containing it is
			// repainted.
			var sections = this.sections.OfType<ITextViewPortsSection>().Where(s => s.ContainsPort(port));

			foreach(var section in sections)
			{
				Rectangle portRect = section.GetPortRect(port);
				portRect.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);
				Invalidate(portRect);
			}
		}

		void section_sizeChanged(object sender, TextViewSectionEventArgs e)
		{
			Invalidate();
		}

		public override void Reset()
		{
			foreach(var section in sections.OfType<ITextViewPortsSection>())
			{
				section.Reset();
			}
		}

		/// <summary>
		/// For each global row, takes the largest line count of all sections covering it and
		/// records rows taller than one line. Every section therefore agrees on that row's height.
		/// </summary>
		void UpdateBigRowDescriptions()
		{
			if(!CanUpdate)
				return;
			bigRows.Clear();
			for(int i = 0; i < RowCount; i++)
			{
				int maxLineCount = 1;
				foreach(ITextViewSection s in sections)
				{
					if(i >= s.Row && i < s.Row + s.RowCount)
						maxLineCount = Math.Max(maxLineCount, s.GetRowLineCount(i - s.Row));
				}
				if(maxLineCount>1)
					bigRows.Add(new BigRowDescription{ LineCount = maxLineCount, RowIndex = i });
			}
			bigRows.Sort((BigRowDescription br1, BigRowDescription br2) => br1.RowIndex.CompareTo(br2.RowIndex));
		}

		/// <summary>
		/// Calculates complex grid structure.
		/// </summary>
		private void FitSectionsToGrid()
		{
			int row = 0;
			int thisWidth = 0;
			foreach(TextViewValuesSection section in SimpleValueSections)
			{
				section.Column = 0;
				section.Row = row;
				// One spare column separates the value sections from the arrays; with no value
				// sections the index column starts at column 0.
				thisWidth = section.ColumnCount + 1;
				row += section.RowCount + 1;
			}

			if(HasArraysSection)
			{
				if(ArrayIndicesSection!=null)
				{
					ArrayIndicesSection.Column = thisWidth++;
					ArrayIndicesSection.Row = 0;
				}
				foreach(var section in ArraySections)
				{
					section.Column = thisWidth;
					section.Row = 0;
					thisWidth += section.ColumnCount;
				}
			}

			SortSections();
		}

		/// <summary>
		/// Recomputes the counts of every section that skipped Update while suspended, then
		/// rebuilds the index column, grid, big rows and layout.
		/// </summary>
		protected override void OnUpdateResumed()
		{
			foreach(ITextViewPortsSection section in sections.OfType<ITextViewPortsSection>())
			{
				section.Update();
			}
			UpdateArrayIndicesSection();
			UpdateContent(true);
		}

		/// <summary>
		/// True when any of the section's ports can hold strings anywhere in its type, since only
		/// such content can make rows taller than one line.
		/// </summary>
		bool IsStringsHolder(ITextViewPortsSection section)
		{
			return section.Ports.Any(p => IsStringsHolder(p.DataType));
		}

		bool IsStringsHolder(PinDataType type)
		{
			return type.IsValid && !type.IsGeneric && IsStringsHolder(type.ToGarmetraType());
		}

		bool IsStructStringHolder(Garmetra.StructType s)
		{
			bool result = false;
			for(int i = 0; i < s.FieldCount; i++)
			{
				result |= IsStringsHolder(s.GetFieldType(i));
			}
			return result;
		}

		bool IsStringsHolder(Garmetra.Type type)
		{
			switch(type.Kind)
			{
				case TypeKind.STRING:
					return true;
				case TypeKind.OPTIONAL:
					return IsStringsHolder(type.asOptionalType().ItemType);
				case TypeKind.CONDITIONAL:
					return IsStringsHolder(type.asConditionalType().ItemType);
				case TypeKind.LIST:
					return IsStringsHolder(type.asListType().ItemsType);
				case TypeKind.TYPEDEF:
				case TypeKind.TYPEREF:
					return IsStringsHolder(type.GetRootType());
				case TypeKind.STRUCT:
					return IsStructStringHolder(type.asStructType());
				default:
					return false;
			}
		}

		/// <summary>
		/// Re-calculates size of sections containing updated values.
		/// </summary>
		private void UpdateContent(bool updateBigRows)
		{
			if(!CanUpdate)
				return;
			FitSectionsToGrid();
			if(updateBigRows)
				UpdateBigRowDescriptions();
			LayoutSections();

			Rectangle oldRect = contentRect;

			Size newContentSize = Size.Empty;
			foreach(ITextViewSection section in sections)
			{
				newContentSize.Width = Math.Max(newContentSize.Width, section.Location.X + section.Size.Width);
				newContentSize.Height = Math.Max(newContentSize.Height, section.Location.Y + section.Size.Height);
			}

			contentRect = new Rectangle(Point.Empty, newContentSize);

			bool atTheEnd = HorizontalScrollBar.Enabled && HorizontalScrollBar.Value==HorizontalScrollBar.Maximum - HorizontalScrollBar.LargeChange;
			UpdateScrollbars();
			if(atTheEnd && HorizontalScrollBar.Enabled)
				HorizontalScrollBar.Value = HorizontalScrollBar.Maximum - HorizontalScrollBar.LargeChange;

			if(oldRect.Size!=contentRect.Size)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Any layout pass recalculates sizes and placement but keeps the current multi-line row
		/// table.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			UpdateContent(false);
		}

		#endregion

		#region Appearance and Fonts

		protected ushort CellFontCharacterWidth
		{
			get
			{
				return valueCharacterWidth;
			}
		}

		protected Font InfoFont
		{
			get{ return infoFont; }
		}

		protected Font CellFont
		{
			get{ return cellFont; }
		}

		protected Font HeaderFont
		{
			get{ return headerFont; }
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			UpdateFonts();
			UpdateLineHeight();
		}

		/// <summary>
		/// Rebuilds the three fonts from the control font, all 2 points larger: headers in the
		/// control's family, cells in monospace Consolas, and info text in italic cells.
		/// OnFontChanged refreshes the line metrics afterwards.
		/// </summary>
		private void UpdateFonts()
		{
			if(infoFont!=null)
				infoFont.Dispose();
			if(cellFont!=null)
				cellFont.Dispose();
			if(headerFont!=null)
				headerFont.Dispose();

			headerFont = new Font(this.Font.FontFamily, this.Font.Size + 2);
			cellFont = new Font("Consolas", this.Font.Size + 2);
			infoFont = new Font(cellFont, FontStyle.Italic);
		}

		/// <summary>
		/// "Jj" covers ascent and descent for the line height, and the width of "Q" without padding
		/// serves as the fixed character width of the monospace cell font.
		/// </summary>
		private void UpdateLineHeight()
		{
			using(Graphics gfx = CreateGraphics())
			{
				lineHeight = (ushort)TextRenderer.MeasureText(gfx, "Jj", cellFont).Height;
				valueCharacterWidth = (ushort)TextRenderer.MeasureText(gfx, "Q", cellFont, Size.Empty, TextFormatFlags.NoPadding).Width;
			}
		}

		protected override void OnExecutionModeChanged()
		{
			base.OnExecutionModeChanged();
			UpdateContent(false);
		}

		protected override void OnAutoScrollPositionChanged()
		{
			base.OnAutoScrollPositionChanged();
			// Sizes are recalculated 100 ms after scrolling, because the array and matrix sections
			// measure only the rows visible at the time.
			delayedUpdateTimer.Start();
		}

		void delayedUpdateTimer_Tick(object sender, EventArgs e)
		{
			delayedUpdateTimer.Stop();
			UpdateContent(false);
		}
		#endregion

		#region Grid size calculation

		/// <summary>
		/// Looks the row up among the multi-line rows. With lineHeight 15, a 3-line row is 3*15+4 =
		/// 49 pixels high and any other row 19.
		/// </summary>
		int GetRowHeight(int rowIndex)
		{
			BigRowDescription description = new BigRowDescription{ RowIndex = rowIndex};
			int index = bigRows.BinarySearch(description, new BigRowComparer());
			if(index>=0)
				return GetRowHeight(bigRows[index]);
			return GetRowHeight(null);
		}

		int GetRowHeight(BigRowDescription row)
		{
			return (row==null ? 1 : row.LineCount) * lineHeight + CellVerticalPadding;
		}

		/// <summary>
		/// The first guess treats every row as one line, so it is at or below the true row, and the
		/// loop walks back. With lineHeight 15 and row 1 three lines tall, y = 60 guesses row 3 at
		/// 87, then row 2 at 68, then row 1 at 19, which is returned.
		/// </summary>
		int GetRowIndex(int screenY)
		{
			int rowIndex = Math.Min(RowCount, screenY / (lineHeight + 4));
			int rowStartScreenY = GetRowPosition(rowIndex);
			while(rowStartScreenY>screenY)
			{
				rowIndex--;
				rowStartScreenY -= GetRowHeight(rowIndex);
			}
			return rowIndex;
		}

		/// <summary>
		/// Single-line height times the index plus the extra lines of every taller row above it:
		/// with row 1 three lines tall and lineHeight 15, row 3 starts at 57 + 30 = 87.
		/// </summary>
		int GetRowPosition(int rowIndex)
		{
			int result = (lineHeight + CellVerticalPadding) * rowIndex;
			if(bigRows.Count>0)
			{
				result += bigRows.Sum(br => br.RowIndex < rowIndex ? br.LineCount - 1 : 0) * lineHeight;
			}
			return result;
		}

		/// <summary>
		/// Height of the half-open row range. For rows 0..3 with row 1 three lines tall: (3+2)
		/// lines * 15 + 3 * 4 padding = 87.
		/// </summary>
		int GetRowsHeight(int startRowIndex, int endRowIndex)
		{
			int lineCount = endRowIndex - startRowIndex;
			if(bigRows.Count>0)
			{
				lineCount += bigRows.Sum(br => startRowIndex<=br.RowIndex && br.RowIndex<endRowIndex ? br.LineCount-1 : 0);
			}
			return lineCount * lineHeight + (endRowIndex - startRowIndex) * CellVerticalPadding;
		}

		private IEnumerable<TextViewValuesSection> SimpleValueSections
		{
			get
			{
				return sections.OfType<TextViewValuesSection>().Where(s => s.Mode == TextViewSectionMode.Values);
			}
		}

		bool HasArraysSection
		{
			// A section is an array section when its mode has the Multirow flag.
			get{ return sections.OfType<TextViewPortsSection>().Any(s => (s.Mode & TextViewSectionMode.Multirow) > 0); }
		}

		bool HasNonEmptyArray
		{
			get
			{
				var arrays = sections.OfType<TextViewArraySection>().ToArray();
				if(arrays.Length == 0)
					return false;

				return arrays.Max(arraySection => arraySection.ArraySize)>0;
			}
		}

		TextViewArrayIndicesSection ArrayIndicesSection
		{
			get{ return sections.OfType<TextViewArrayIndicesSection>().FirstOrDefault(); }
		}

		IEnumerable<ITextViewPortsSection> ArraySections
		{
			get{ return sections.OfType<ITextViewPortsSection>().Where(s => (s.Mode&TextViewSectionMode.Multirow)>0); }
		}

		int RowCount
		{
			// Global row count, the largest Row + RowCount over all sections.
			get{ return sections.Count>0 ? sections.Max(s => s.Row + s.RowCount) : 0; }
		}

		void SortSections()
		{
			// Orders by column, then by row, so the array sections sit left to right in section
			// order.
			sections.Sort((ITextViewSection s1, ITextViewSection s2) => (s1.Column * MaxStructureSectionCount + s1.Row).CompareTo(s2.Column * MaxStructureSectionCount + s2.Row));
		}

		/// <summary>
		/// Aligns location of every section; this is cheap operation, sections should be already sized properly
		/// </summary>
		private void LayoutSections()
		{
			if(!CanUpdate)
				return;
			Point location = new Point(1, 1);

			Size simpleSize = new Size();
			foreach(var s in sections)
				s.UpdateSize();

			foreach(var section in SimpleValueSections)
			{
				var sectionSize = section.Size;
				section.Location = location;
				simpleSize.Width = sectionSize.Width + IntersectionSpaceWidth;

				// The gap below a section is the height of the global row whose index equals the
				// section's row count.
				location.Y += sectionSize.Height + GetRowHeight(section.RowCount);
			}

			if(HasArraysSection)
			{
				location = new Point(1, 1);

				if(simpleSize.Width > 0) // there are simple elements, arrasy are on the right, not overlapping
					location.X = simpleSize.Width + IntersectionSpaceWidth;

				if(ArrayIndicesSection!=null)
				{
					ArrayIndicesSection.Location = location;
					location.X += ArrayIndicesSection.Size.Width;
				}

				foreach(var arraySection in ArraySections)
				{
					arraySection.Location = location;
					location.X += arraySection.Size.Width;
				}
			}
		}

		#endregion

		#region Paint & mouse interaction

		/// <summary>
		/// Middle button starts panning. Other buttons remember the clicked global cell and its
		/// type, which the drag selection in OnMouseMove uses. The section is taken from the last
		/// hover position recorded by OnMouseMove.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{			
			mouseDownLocation = e.Location;

			if(e.Button == MouseButtons.Middle)
				Cursor = TallaRo.Studio.Cursors.ClosedHand;
			else
			{
				clickedCell = GetCell(e.Location);
				currentSection = GetSection(currentMouseLocation);

				if(!clickedCell.IsEmpty && currentSection!=null)
					clickedCellType = currentSection.GetCellType(clickedCell.Column - currentSection.Column, clickedCell.Row - currentSection.Row);
				else
					clickedCellType = CellType.Unknown;
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Middle)
				Cursor = DefaultCursor;
			else if(e.Button == MouseButtons.Left)
			{
				// A selection is made only when the button is released where it was pressed; with
				// Control held, it is added to the current selection.
				if(currentSection != null && e.Location==mouseDownLocation)
				{
					Cell cell = GetCell(e.Location);
					if(ModifierKeys!=Keys.Control)
						selectionManager.Clear();

					// In the index column, the corner selects every array body cell and any other
					// row selects that index across all array columns.
					if(currentSection is TextViewArrayIndicesSection)
					{
						// select whole range/index
						if(cell.Column == currentSection.Column && cell.Row == currentSection.Row)
						{
							// select everything
							selectionManager.Select(cell.Column + 1,
													cell.Row + 1,
													ArraySections.Sum(s => s.ColumnCount),
													ArraySections.Max(s => s.RowCount) - 1);
									
						}
						else
						{
							// select single index
							selectionManager.Select(cell.Column + 1,
													cell.Row,
													ArraySections.Sum(s => s.ColumnCount),
													1);
						}

					}
					else
					{
						// A value selects one cell, a column header the cells below it, a row
						// header the cells to its right, and a corner the whole section body.
						switch(currentSection.GetCellType(cell.Column - currentSection.Column, cell.Row - currentSection.Row))
						{
							case CellType.Info:
							case CellType.Value:
								selectionManager.Select(cell.Column, cell.Row, 1, 1);
								break;
							case CellType.ColumnHeader:
								selectionManager.Select(cell.Column, cell.Row + 1, 1, currentSection.RowCount - 1);
								break;
							case CellType.RowHeader:
								selectionManager.Select(cell.Column + 1, cell.Row, currentSection.ColumnCount - 1, 1);
								break;
							case CellType.Corner:
								selectionManager.Select(cell.Column + 1, cell.Row + 1, currentSection.ColumnCount - 1, currentSection.RowCount - 1);
								break;
						}
					}
				}
				else if(currentSection==null)
					selectionManager.Clear();

				currentSection = null;
			}
			else if (e.Button == MouseButtons.Right)
			{
				ShowContextMenu(GetCell(e.Location), e.Location);
			}

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Without buttons it tracks the hovered cell for tooltips. With the middle button it pans
		/// by the mouse movement since the last event. With the left button it extends the
		/// selection from the clicked cell to the hovered one according to the clicked cell's type.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(e.Button==MouseButtons.None)
			{
				currentMouseLocation = e.Location;
				var section = GetSection(e.Location) as ITextViewPortsSection;
				Cell cellPoint = Cell.Empty;
				if(section!=null)
				{
					Cell cell = GetCell(e.Location);
					// Tooltip cells are section-local, so the section's grid offset is subtracted.
					cellPoint = cell.IsEmpty ? Cell.Empty : new Cell(cell.Column - section.Column, cell.Row - section.Row);
				}
				SetToolTip(section, cellPoint);
			}
			else if(e.Button==MouseButtons.Middle && (HorizontalScrollBar.Enabled || VerticalScrollBar.Enabled))
			{
				AutoScrollPosition = new Point(AutoScrollPosition.X - (e.Location.X-currentMouseLocation.X), AutoScrollPosition.Y - (e.Location.Y - currentMouseLocation.Y));
				currentMouseLocation = e.Location;
			}
			else if(e.Button==MouseButtons.Left)
			{
				if(currentSection!=null)
				{
					Cell location = GetCell(e.Location);
					var hoveredSection = GetSection(e.Location);
					if(!location.IsEmpty && clickedCellType!=CellType.Corner && clickedCellType != CellType.Unknown)
					{
						// The selection is rebuilt only when the hovered cell changes or is not
						// yet selected, which keeps repeated mouse moves inside one cell cheap.
						if(location != lastHoveredCell || !selectionManager.IsCellSelected(location.Column, location.Row))
						{
							if(ModifierKeys != Keys.Control)
								selectionManager.Clear();
							switch(clickedCellType)
							{
								case CellType.Info:
								case CellType.Value:
									selectionManager.Select(Math.Min(location.Column, clickedCell.Column),
															Math.Min(location.Row, clickedCell.Row),
															Math.Max(1, Math.Abs(location.Column - clickedCell.Column) + 1),
															Math.Max(1, Math.Abs(location.Row - clickedCell.Row) + 1));
									break;
								case CellType.ColumnHeader:
									// For array headers the column range spans the tallest array
									// section, so columns of shorter arrays are selected to the
									// same depth.
									if((currentSection.Mode & TextViewSectionMode.Multirow) > 0)
									{
										selectionManager.Select(Math.Min(location.Column, clickedCell.Column),
																clickedCell.Row + 1,
																Math.Max(1, Math.Abs(location.Column - clickedCell.Column) + 1),
																ArraySections.Max(ars => ars.RowCount) - 1);
									}
									else
									{
										selectionManager.Select(Math.Min(location.Column, clickedCell.Column),
																clickedCell.Row + 1,
																Math.Max(1, Math.Abs(location.Column - clickedCell.Column) + 1),
																currentSection.RowCount - 1);
									}
									break;
								case CellType.RowHeader:
									if(hoveredSection is TextViewArrayIndicesSection)
									{
										selectionManager.Select(clickedCell.Column + 1,
																Math.Min(location.Row, clickedCell.Row),
																ArraySections.Sum(s => s.ColumnCount),
																Math.Max(1, Math.Abs(location.Row - clickedCell.Row) + 1));
									}
									else
									{
										selectionManager.Select(clickedCell.Column + 1,
																Math.Min(location.Row, clickedCell.Row),
																currentSection.ColumnCount - 1,
																Math.Max(1, Math.Abs(location.Row - clickedCell.Row) + 1));
									}
									break;
							}
						}
					}
					lastHoveredCell = location;
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			HideTooltip();

			base.OnMouseLeave(e);
		}

		/// <summary>
		/// The menu is rebuilt on every opening. Copy is enabled only when the right-clicked cell
		/// is selected, and the section's own items follow after a separator.
		/// </summary>
		private void ShowContextMenu(Cell cell, Point location)
		{
			contextMenuStrip.Items.Clear();

			ITextViewSection section = GetSection(location);
			if(section != null)
			{
				foreach(ToolStripItem item in section.GetContextMenuItemShowPreviewSource(new Cell(cell.Column - section.Column, cell.Row - section.Row)))
				{
					contextMenuStrip.Items.Add(item);
				}
			}

			contextMenuStrip.Items.Add(new ToolStripMenuItem(Tr("Copy"), null, delegate
				{
					selectionManager.Copy();
				}, Keys.Control | Keys.C) { Enabled = !cell.IsEmpty && selectionManager.IsCellSelected(cell.Column, cell.Row) });
			contextMenuStrip.Items.Add(new ToolStripMenuItem(Tr("Select All"), null, delegate
				{
					selectionManager.SelectAll();
				}, Keys.Control | Keys.A));

			int separatorIndex = 0;
			if(section != null)
			{
				foreach(ToolStripItem item in section.GetContextMenuItems(new Cell(cell.Column - section.Column, cell.Row - section.Row)))
				{
					if(separatorIndex++==0) //insert a separator before the first potential context menu item
						contextMenuStrip.Items.Add(new ToolStripSeparator());
					contextMenuStrip.Items.Add(item);
				}
			}

			contextMenuStrip.Show(this, location);
		}

		/// <summary>
		/// handled stays false, so the keys still reach the base handler after selection or copy.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool handled = false;

			switch(keyData)
			{
				case Keys.Control | Keys.A:
					selectionManager.SelectAll();
					break;
				case Keys.Control | Keys.C:
				case Keys.Control | Keys.Insert:
					if(!selectionManager.IsEmpty)
						selectionManager.Copy();
					break;
			}

			return handled || base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Clips painting to the area outside the scrollbars and paints the sections in reverse
		/// list order. The green tint alternates between neighbouring port sections, counted down
		/// from the section count.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if(IsPaintingSuspended)
				return;

			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);

			base.OnPaint(e);

			e.Graphics.SetClip(new Rectangle((int)e.Graphics.ClipBounds.Left, (int)e.Graphics.ClipBounds.Top,
												 ClientRectangle.Width - (VerticalScrollBar.Enabled ? VerticalScrollBar.Width : 0),
												 ClientRectangle.Height - (HorizontalScrollBar.Enabled ? HorizontalScrollBar.Height : 0)), System.Drawing.Drawing2D.CombineMode.Intersect);

			int sectionCounter = sections.Count;

			if(HasArraysSection && ArrayIndicesSection != null)
				sectionCounter--; // save color of array indices if they are the only content of table

			using(SolidBrush contentBackBrush = new SolidBrush(Color.FromArgb(23, Color.LawnGreen)))
			{
				Func<int, int, bool> isCellSelected = selectionManager.IsEmpty ? null : selectionManager.IsCellSelected;
				foreach(ITextViewSection section in sections.Reverse<ITextViewSection>())
				{
					if(section is TextViewArrayIndicesSection)
						section.Paint(e, null, isCellSelected);
					else
						section.Paint(e, sectionCounter-- % 2 == 0 ? contentBackBrush : null, isCellSelected);
				}
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if(ModifierKeys == Keys.Control)
			{
				if(HorizontalScrollBar.Enabled)
					AutoScrollPosition = new Point(AutoScrollPosition.X - e.Delta, AutoScrollPosition.Y);
			}
			else if(VerticalScrollBar.Enabled)
				AutoScrollPosition = new Point(AutoScrollPosition.X, AutoScrollPosition.Y - e.Delta);
			
			base.OnMouseWheel(e);
		}

		#endregion

		#region Cell hit tests

		/// <summary>
		/// Finds the first section covering a global cell by its grid offset and counts.
		/// </summary>
		private ITextViewSection GetCellSection(int column, int row)
		{
			return sections.FirstOrDefault(s => s.Column <= column && column < (s.Column + s.ColumnCount)
									 && s.Row <= row && row < (s.Row + s.RowCount));
		}

		/// <summary>
		/// Finds the section under a client point by its pixel bounds in content coordinates; right
		/// and bottom edges are excluded.
		/// </summary>
		private ITextViewSection GetSection(Point location)
		{
			Point point = location;
			point.Offset(AutoScrollPosition.X, AutoScrollPosition.Y);
			foreach(ITextViewSection section in sections)
			{
				if(point.X >= section.Location.X && point.X < section.Location.X + section.Size.Width)
					if(point.Y >= section.Location.Y && point.Y < section.Location.Y + section.Size.Height)
						return section;
			}
			return null;
		}

		/// <summary>
		/// Turns the section-local cell into a global one; the -1 column of a point past the last
		/// column stays -1 only when the section's Column is 0.
		/// </summary>
		private Cell GetCell(Point location)
		{
			ITextViewSection section = GetSection(location);
			if(section!=null)
			{
				var result = section.GetCell(location);
				result.Column += section.Column;
				result.Row += section.Row;
				return result;
			}
			return Cell.Empty;
		}

		#endregion

		#region Tooltips

		/// <summary>
		/// Nothing to do when no tooltip is pending or shown; otherwise stops the timer and hides
		/// the tooltip.
		/// </summary>
		private void HideTooltip()
		{
			if(currentTipDocument == null && currentToolTipCell.IsEmpty)
				return;

			if(tooltipTimer != null)
				tooltipTimer.Stop();
			if(tooltip != null)
			{
				tooltip.Hide(this);
				tooltip.Active = false;
			}

			currentToolTipCell = Cell.Empty;
			currentTipDocument = null;
		}

		/// <summary>
		/// Staying on the same cell keeps the tooltip. A new cell hides the current one and starts
		/// a 200 ms timer before the tooltip document is built.
		/// </summary>
		private void SetToolTip(ITextViewPortsSection section, Cell cell)
		{
			if(currentTipSection == section && currentToolTipCell == cell)
				return;

			HideTooltip();

			if(cell.IsEmpty || section == null)
				return;
			currentToolTipCell = cell;
			currentTipSection = section;

			// restart the mouse hovering event
			if(tooltipTimer == null)
			{
				tooltipTimer = new Timer()
				{
					Enabled = false,
					Interval = 200
				};
				tooltipTimer.Tick += tooltipTimer_Tick;
			}

			tooltipTimer.Start();			
		}

		void tooltipTimer_Tick(object sender, EventArgs e)
		{
			tooltipTimer.Stop();
			if(currentTipSection == null || currentToolTipCell.IsEmpty)
				return;
			// The section builds the document; cells without a tooltip stop here.
			currentTipDocument = currentTipSection.GetToolTip(currentToolTipCell);
			if(currentTipDocument == null)
				return;
			// The tooltip is created lazily and drawn by the view itself, so the rich document can
			// be rendered.
			if(tooltip == null)
			{
				tooltip = new ToolTip();
				tooltip.OwnerDraw = true;
				tooltip.Draw += Tooltip_Draw;
				tooltip.Popup += Tooltip_Popup;
				tooltip.AutoPopDelay = 0;
				tooltip.AutomaticDelay = 0;
				tooltip.ReshowDelay = 0;
			}
			// The tooltip cell is section-local, so it is turned into a global cell for the lookup.
			ITextViewSection targetSection = GetCellSection(currentToolTipCell.Column + currentTipSection.Column, currentToolTipCell.Row + currentTipSection.Row);
			if(targetSection == null)
			{
				HideTooltip();
				return;
			}
			tooltip.Active = true;
			// The section-local cell rectangle is in content coordinates and is moved into client
			// space, so the tooltip appears just below the cell.
			var cellArea = targetSection.GetCellRect(currentToolTipCell.Column, currentToolTipCell.Row);
			cellArea.X -= AutoScrollPosition.X;
			cellArea.Y -= AutoScrollPosition.Y;
			tooltip.Show(currentTipDocument.ToString(), this, cellArea.Left + 6, cellArea.Bottom + 3);
		}

		/// <summary>
		/// Collects the ports whose tag images the tooltip may show. These are the port itself
		/// plus, for filter outputs, the labelled virtual outputs with the same property base name,
		/// or, for variant start ports, the macro's start property ports.
		/// </summary>
		IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> GetToolTipResources()
		{
			var port = currentTipSection.GetPort(currentToolTipCell).OriginalPort;
			var resports = new List<Port>() { port };
			switch(port)
			{
				case FilterInstanceOutput output:
					resports.AddRange(output.ParentFilter.Ports.OfType<FilterInstanceOutput>().Where(output2 => output2.IsVirtual && output2.HasLabel && output2.PropertyBaseName == output.PropertyBaseName));
					break;
				case VariantStartPort variantStartPort:
					resports.AddRange(variantStartPort.ParentMacro.StartPortProperties.Select(p => p.Port));
					break;
			}
			return resports.SelectMany(resPort => ToolTipRenderer.GetTagResources(resPort, DataSourceColorProvider, true));
		}

		/// <summary>
		/// The popup is sized from the same document and resources that Tooltip_Draw later renders.
		/// </summary>
		private void Tooltip_Popup(object sender, PopupEventArgs e)
		{
			if(currentTipDocument == null)
				e.Cancel = true;
			using(Graphics g = Graphics.FromHwnd(IntPtr.Zero))
			{
				e.ToolTipSize = ToolTipRenderer.Measure(g, currentTipDocument, EditorFonts.ToolTip, int.MaxValue, true, GetToolTipResources().ToArray());
			}
		}

		private void Tooltip_Draw(object sender, DrawToolTipEventArgs e)
		{
			ToolTipRenderer.DrawDocument(e, currentTipDocument, GetToolTipResources().ToArray());
		}

		#endregion
	}
}
