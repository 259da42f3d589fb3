using System.ComponentModel;

namespace HMI.Controls
{
	/// <summary>
	/// Video box the user zooms and moves (see ZoomingVideoBoxBase); shows the program's image.
	/// </summary>
	[HMITranslatedDescription("Displays an image the user can zoom and move.")]
	public class ZoomingVideoBox : global::VideoBoxBase.ZoomingVideoBoxBase
	{
		private readonly VideoBoxImage image;

		public ZoomingVideoBox()
		{
			image = new VideoBoxImage(this);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input)]
		[HMITranslatedDescription("Image displayed in box.")]
		public VideoBoxImage Image { get { return image; } }
	}
}
