/*
 * Describes one column of a detailed list view: its name, width and text alignment. A new column
 * defaults to "Column Name", a width of 100 and left alignment.
 */
using System.ComponentModel;
using System.Windows.Forms;
using HMI;

namespace HMI.Controls
{
	public class DetailedListViewColumn
	{
		string name;
		int width;
		HorizontalAlignment textAlignment;

		public DetailedListViewColumn()
		{
			name = "Column Name";
			width = 100;
			textAlignment = HorizontalAlignment.Left;
		}

		public DetailedListViewColumn(string name, int width, HorizontalAlignment textAlignment)
		{
			this.name = name;
			this.width = width;
			this.textAlignment = textAlignment;
		}

		[Browsable(true)]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// A null name is stored as an empty string.
				name = value ?? string.Empty;
			}
		}

		[Browsable(true)]
		[DefaultValue(100)]
		[GarmetraType("Integer", Min = 5.0, Max = 16000.0)]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				// Out-of-range widths are clamped rather than rejected: -5 becomes 0 and 20000
				// becomes 16000.
				if (value < 0)
				{
					width = 0;
				}
				else if (value > 16000)
				{
					width = 16000;
				}
				else
				{
					width = value;
				}
			}
		}

		[Browsable(true)]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlignment
		{
			get
			{
				return textAlignment;
			}
			set
			{
				textAlignment = value;
			}
		}
	}
}
