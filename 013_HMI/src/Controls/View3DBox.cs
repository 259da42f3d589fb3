using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// 3D view of point clouds, surfaces and 3D shapes. Drawing them is the 3D renderer's work,
	/// which is absent here (the View3D stand-in): the box paints its background only.
	/// </summary>
	[HMITranslatedDescription("Displays 3D data.")]
	public partial class View3DBox : Control
	{
		private readonly DataItem[] items = new DataItem[4];
		private readonly ViewState viewState = new ViewState();

		/// <summary>
		/// How the 3D view is shown: grid, projection, world orientation and colouring.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class ViewState
		{
			[DefaultValue(global::View3D.View3DGridDisplayMode.XY)]
			public global::View3D.View3DGridDisplayMode GridMode { get; set; } = global::View3D.View3DGridDisplayMode.XY;

			[DefaultValue(global::View3D.View3DProjectionMode.Perspective)]
			public global::View3D.View3DProjectionMode ProjectionMode { get; set; }

			[DefaultValue(global::View3D.View3DWorldOrientation.RH_YUp)]
			public global::View3D.View3DWorldOrientation Orientation { get; set; }

			[DefaultValue(global::View3D.View3DColoringMode.Solid)]
			public global::View3D.View3DColoringMode ColoringMode { get; set; }
		}

		[Browsable(true), HMIBrowsable(true), Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[HMITranslatedDescription("How the 3D view is shown.")]
		public ViewState View { get { return viewState; } }

		public View3DBox()
		{
			Size = new Size(240, 180);
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new DataItem();
				items[i].Changed += (s, e) => Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 11)]
		public DataItem Data1 { get { return items[0]; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 21)]
		public DataItem Data2 { get { return items[1]; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 31)]
		public DataItem Data3 { get { return items[2]; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 41)]
		public DataItem Data4 { get { return items[3]; } }
	}
}
