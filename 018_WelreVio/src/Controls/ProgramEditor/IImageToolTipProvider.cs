using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Tool tip provider that can draw an image tip, sized and positioned per canvas location.
	/// </summary>
	internal interface IImageToolTipProvider : IToolTipProvider
	{
		/// <summary>
		/// Retrieves the required size of the tool tip.
		/// </summary>
		/// <param name="location">A location of the tip.</param>		
		Size GetSize(Point location);
		/// <summary>
		/// Draws tool tip.
		/// </summary>
		/// <param name="location">A location of the tip.</param>
		/// <param name="args">Parameters of the paint action.</param>
		void Draw(Point location, DrawToolTipEventArgs args);
		/// <summary>
		/// Retrieves the image and text tip to be displayed after delay.
		/// </summary>
		/// <param name="location">The location on canvas.</param>
		/// <param name="imageAlternative">Retrieves an image for the tip or null if no image could be retrieved.</param>
		/// <param name="tipLocation">Retrieves the location at which tip should be displayed.</param>		
		void GetTip(Point location, out string imageAlternative, out Point tipLocation);
	}
}
