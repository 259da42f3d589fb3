using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// 3D view of point clouds, surfaces and 3D shapes, drawn by the 3D renderer (View3D) as 038's
	/// 3D view draws them: each data item is one primitive of the renderer.
	/// </summary>
	[HMITranslatedDescription("Displays 3D data.")]
	public partial class View3DBox : Control
	{
		private readonly DataItem[] items = new DataItem[4];
		private readonly ViewState viewState = new ViewState();
		private readonly global::View3D.DirectX3DView dx = new global::View3D.DirectX3DView();
		private readonly int[] ids = { -1, -1, -1, -1 };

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
				int index = i;
				items[i] = new DataItem();
				items[i].Changed += (s, e) => UpdatePrimitive(index);
			}
		}

		/// <summary>
		/// Hands an item to the renderer: a primitive of the item's kind (made anew when the kind
		/// changes) given the item's data, or none while the item holds nothing.
		/// </summary>
		private unsafe void UpdatePrimitive(int index)
		{
			DataItem item = items[index];
			if (ids[index] >= 0 && dx.GetPrimitiveType(ids[index]) != item.PrimitiveType)
			{
				dx.RemovePrimitive(ids[index]);
				ids[index] = -1;
			}
			byte[] stream = item.ToStream();
			if (stream != null && item.PrimitiveType != global::View3D.Primitive3DType.None)
			{
				if (ids[index] < 0)
				{
					ids[index] = dx.AddPrimitive(item.PrimitiveType);
					dx.AutoSetupPrimitiveColors();
				}
				fixed (byte* data = stream)
				{
					if (item.ArrayItemsCount < 0)
						dx.SetPrimitiveStructStream(ids[index], data, item.TypeName);
					else
						dx.SetPrimitiveArrayStream(ids[index], data, item.TypeName, false);
				}
			}
			Invalidate();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!DesignMode)
				dx.Init(Handle);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			dx.Cleanup();
			base.OnHandleDestroyed(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			dx.SetWindowSize(Width, Height);
			base.OnSizeChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (DesignMode)
			{
				base.OnPaint(e);
				return;
			}
			dx.GridMode = viewState.GridMode;
			dx.ViewProjectionMode = viewState.ProjectionMode;
			dx.OrientationMode = viewState.Orientation;
			dx.PointsColoringMode = viewState.ColoringMode;
			dx.Draw();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				dx.Dispose();
			base.Dispose(disposing);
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
