using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VideoBoxBase;

namespace HMI.Controls
{
	/// <summary>
	/// Image shown by a VideoBox; the program's image is handed to the box through it.
	/// </summary>
	public class VideoBoxImage
	{
		private readonly global::VideoBoxBase.VideoBoxBase owner;

		internal VideoBoxImage(global::VideoBoxBase.VideoBoxBase owner)
		{
			this.owner = owner;
		}

		public void SetImage(int width, int height, int depth, ImagePixelType type, int pitch, IntPtr data)
		{
			owner.SetImage(width, height, depth, type, pitch, data);
		}

		public void SetImage(int width, int height, int depth, ImagePixelType type, int pitch, byte[] data)
		{
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				owner.SetImage(width, height, depth, type, pitch, handle.AddrOfPinnedObject());
			}
			finally
			{
				handle.Free();
			}
		}
	}

	/// <summary>
	/// Video box of the HMI: shows the program's image and gives out the image-space points of the
	/// mouse clicks, presses, releases and moves (null outside the image).
	/// </summary>
	public class VideoBox : global::VideoBoxBase.VideoBoxBase
	{
		private readonly VideoBoxImage image;
		private Point? leftClick, rightClick, leftMouseDown, rightMouseDown, leftMouseUp, rightMouseUp, mouseMove;

		public VideoBox()
		{
			image = new VideoBoxImage(this);
		}

		[Browsable(false)]
		public VideoBoxImage Image { get { return image; } }

		[Browsable(false)] public Point? LeftClick { get { return leftClick; } }
		[Browsable(false)] public Point? RightClick { get { return rightClick; } }
		[Browsable(false)] public Point? LeftMouseDown { get { return leftMouseDown; } }
		[Browsable(false)] public Point? RightMouseDown { get { return rightMouseDown; } }
		[Browsable(false)] public Point? LeftMouseUp { get { return leftMouseUp; } }
		[Browsable(false)] public Point? RightMouseUp { get { return rightMouseUp; } }
		[Browsable(false)] public new Point? MouseMove { get { return mouseMove; } }

		private Point? ControlToImage(Point point)
		{
			if (!HasImage)
				return null;
			Point p = PointToImageSpace(point);
			if (p.X < 0 || p.Y < 0 || p.X >= ImageWidth || p.Y >= ImageHeight)
				return null;
			return p;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Left)
				leftClick = ControlToImage(e.Location);
			else if (e.Button == MouseButtons.Right)
				rightClick = ControlToImage(e.Location);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				leftMouseDown = ControlToImage(e.Location);
			else if (e.Button == MouseButtons.Right)
				rightMouseDown = ControlToImage(e.Location);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
				leftMouseUp = ControlToImage(e.Location);
			else if (e.Button == MouseButtons.Right)
				rightMouseUp = ControlToImage(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			mouseMove = ControlToImage(e.Location);
		}
	}
}
