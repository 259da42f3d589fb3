using System;
using System.Windows.Forms;
using View3D;
using ZENLEVIO.Common;
using WelreVio.Data;

namespace WelreVio.Data.View3D
{
	/// <summary>
	/// Represents a tool displayed in preview's toolbox.
	/// </summary>
	class View3DToolboxTool : IDataViewSelectableTool
	{
		/// <summary>
		/// Tool selectable in the toolbox. View3DToolMenuItem picks the first toolset entry with a
		/// matching ToolType, so a second tool of the same type can never be chosen from the
		/// context menu.
		/// </summary>
		System.Drawing.Image icon;
		View3D.ToolType toolType;
		string tip;

		/// <summary>
		/// Initializes a new instance of <see cref="View3DToolboxTool"/> class.
		/// </summary>
		/// <param name="icon">Icon of the tool to display in the tool strip.</param>
		/// <param name="tip">Tip displayed when mouse hovers the tool.</param>
		/// <param name="type">Type of the tool.</param>
		public View3DToolboxTool(System.Drawing.Image icon, string tip, View3D.ToolType type)
		{
			this.icon = icon;
			this.tip = tip;
			this.toolType = type;
		}

		/// <summary>
		/// Gets the icon of the tool in the tool strip.
		/// </summary>
		public System.Drawing.Image Icon
		{
			get
			{
				return this.icon;
			}
		}

		/// <summary>
		/// Gets the tip of the tool displayed when mouse hovers the tool.
		/// </summary>
		public string Tip
		{
			get
			{
				return this.tip;
			}
		}

		/// <summary>
      /// Gets tool type.
      /// </summary>
      public View3D.ToolType ToolType
      {
         get
         {
            return this.toolType;
         }
      }
   }


   class View3DResetViewTool : IDataViewCommandTool
	{
		/// <summary>
		/// Executes the tool action.
		/// </summary>
		/// <param name="view">View on which the tool was executed.</param>
		public void Command(IDataView view)
		{
			// Views that are not View3D are ignored without error.
			View3D view3D = view as View3D;
			if (view3D != null)
			{
				view3D.ResetView();
			}
		}

		/// <summary>
		/// Gets the icon of the tool in the tool strip.
		/// </summary>
		public System.Drawing.Image Icon
		{
			get
			{
				return Properties.Resources.view_adjust_to_window_22px;
			}
		}

		/// <summary>
		/// Gets the tip of the tool in the tool strip.
		/// </summary>
		public string Tip
		{
			get
			{
				return Translator.Tr("Reset View");
			}
		}
	}

	class View3DShowIndicesTool : IDataViewOptionTool
	{
		/// <summary>
		/// Checks whether the tool action is in ON state in the specified view.
		/// </summary>
		/// <param name="view">View in which the check is to be performed.</param>
      /// <returns>True if the action is ON for that view, false if OFF.</returns>
      public bool GetValue(IDataView view)
		{
			// Direct cast: a view other than View3D throws InvalidCastException. A null view
			// passes the cast and then throws on property access. The same holds for the option
			// tools below.
			View3D view3D = (View3D)view;
			return view3D.ShowArrayIndices;
		}

		/// <summary>
		/// Toggles the tool value to the specified value.
		/// </summary>
      /// <param name="value">True to turn on, false to turn off.</param>
      /// <param name="view">View for which the agent value is to be set.</param>
		public void SetValue(bool value, IDataView view)
		{
			View3D view3D = (View3D)view;
			view3D.ShowArrayIndices = value;
		}

		/// <summary>
		/// Gets the icon of the tool in the tool strip.
		/// </summary>
		public System.Drawing.Image Icon
		{
			get
			{
				return Properties.Resources.view_indexes_22px;
			}
		}

		/// <summary>
		/// Gets the tip of the tool in the tool strip.
		/// </summary>
		public string Tip
		{
			get
			{
				return Translator.Tr("Toggles displaying indexes next to the arrayed primitives.");
			}
		}
	}

   class View3DPointProbeTool : IDataViewOptionTool
   {
      /// <summary>
      /// Checks whether the tool action is in ON state in the specified view.
      /// </summary>
      /// <param name="view">View in which the check is to be performed.</param>
      /// <returns>True if the action is ON for that view, false if OFF.</returns>
      public bool GetValue(IDataView view)
      {
         View3D view3D = (View3D)view;
         return view3D.ProbeActive;
      }

      /// <summary>
      /// Toggles the tool value to the specified value.
      /// </summary>
      /// <param name="value">True to turn on, false to turn off.</param>
      /// <param name="view">View for which the agent value is to be set.</param>
      public void SetValue(bool value, IDataView view)
      {
         View3D view3D = (View3D)view;
         view3D.ProbeActive = value;
      }

      /// <summary>
      /// Gets the icon of the tool in the tool strip.
      /// </summary>
      public System.Drawing.Image Icon
      {
         get
         {
            return Properties.Resources.PickerIcon;
         }
      }

      /// <summary>
      /// Gets the tip of the tool in the tool strip.
      /// </summary>
      public string Tip
      {
         get
         {
            return Translator.Tr("Probe Point Coordinates");
         }
      }
   }


   class View3DShowBBoxTool : IDataViewOptionTool
	{
		/// <summary>
		/// Checks whether the tool action is in ON state in the specified view.
		/// </summary>
		/// <param name="view">View in which the check is to be performed.</param>
      /// <returns>True if the action is ON for that view, false if OFF.</returns>
      public bool GetValue(IDataView view)
		{
			View3D view3D = (View3D)view;
			return view3D.ShowBoundingBoxes;
		}

		/// <summary>
		/// Toggles the tool value to the specified value.
		/// </summary>
      /// <param name="value">True to turn on, false to turn off.</param>
      /// <param name="view">View for which the agent value is to be set.</param>
		public void SetValue(bool value, IDataView view)
		{
			View3D view3D = (View3D)view;
			view3D.ShowBoundingBoxes = value;
		}

		/// <summary>
		/// Gets the icon of the tool in the tool strip.
		/// </summary>
		public System.Drawing.Image Icon
		{
			get
			{
				return Properties.Resources.BBox;
			}
		}

		/// <summary>
		/// Gets the tip of the tool in the tool strip.
		/// </summary>
		public string Tip
		{
			get
			{
				return Translator.Tr("Show Bounding Boxes");
			}
		}
	}

	class View3DColorModeTool : IDataViewMultipleCommandTool
	{
		/// <summary>
		/// Gets number of tool commands.
		/// </summary>
		public int CommandCount
		{
			// Command ids are View3DColoringMode values cast to int. This count and the ids 0–3
			// match the four modes only while those modes are numbered 0 to 3.
			get { return 4; }
		}

		/// <summary>
		/// Gets the name of a command,
		/// which can be displayed in a list of available commands.
		/// </summary>
		public string CommandName(int i)
		{
			switch ((View3DColoringMode)i)
			{
				case View3DColoringMode.Solid: return Translator.Tr("Solid");
				case View3DColoringMode.ColoringX: return Translator.Tr("Along X Axis");
				case View3DColoringMode.ColoringY: return Translator.Tr("Along Y Axis");
				case View3DColoringMode.ColoringZ: return Translator.Tr("Along Z Axis");
				// Unknown ids fall back to Solid's name, and CommandIcon below falls back to
				// Solid's icon, so an out-of-range id looks like Solid.
				default: return Translator.Tr("Solid");
			}
		}

		/// <summary>
		/// Gets icon of a command.
		/// </summary>
		/// <param name="i">Number of the command.</param>
		public System.Drawing.Image CommandIcon(int i)
		{
			switch ((View3DColoringMode)i)
			{
				case View3DColoringMode.Solid: return Properties.Resources.ColoringNone;
				case View3DColoringMode.ColoringX: return Properties.Resources.ColoringX;
				case View3DColoringMode.ColoringY: return Properties.Resources.ColoringY;
				case View3DColoringMode.ColoringZ: return Properties.Resources.ColoringZ;
				default: return Properties.Resources.ColoringNone;
			}
		}

		/// <summary>
		/// Executes a tool command.
		/// </summary>
		/// <param name="id">Number of the command.</param>
		/// <param name="view">Context of this operation.</param>
		public void Command(int id, IDataView view)
		{
			View3D view3d = (View3D)view;
			// No range check. C# allows casting any int to an enum, so an out-of-range id is
			// stored as an undefined mode value.
			view3d.ColoringMode = (View3DColoringMode)id;
		}

		/// <summary>
		/// Gets number of the current command.
		/// </summary>
		/// <param name="view">Context of this operation.</param>
		public int CurrentSelection(IDataView view)
		{
			View3D view3d = (View3D)view;
			// Uses the same numbering as Command, so the returned value can be passed back to
			// Command or CommandName.
			return (int)view3d.ColoringMode;
		}

		/// <summary>
		/// Called when translations are updated.
		/// </summary>
		public void Retranslate()
		{
		}

		/// <summary>
		/// Gets the icon of the tool in the tool strip.
		/// </summary>
		public System.Drawing.Image Icon
		{
			// The tool itself has no icon; images exist only per command through CommandIcon.
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the tip of the tool in the tool strip.
		/// </summary>
		public string Tip
		{
			get
			{
				return Translator.Tr("Coloring Mode");
			}
		}
	}
}
