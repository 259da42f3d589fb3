// Blank placeholder for the search engine's images, whose art is not in the project:
// each image is an empty 16x16 bitmap made in code.
using System.Drawing;

namespace WelreVio.SearchEngine.Properties
{
	internal static class Resources
	{
		private static Bitmap Blank() => new Bitmap(16, 16);

		internal static Bitmap arrow_next => Blank();

		internal static Bitmap arrow_previous => Blank();

		internal static Bitmap cancel => Blank();

		internal static Bitmap error_handler => Blank();

		internal static Bitmap fiche => Blank();

		internal static Bitmap filter => Blank();

		internal static Bitmap globalparameter => Blank();

		internal static Bitmap macrofilter => Blank();

		internal static Bitmap macrofilter_task => Blank();

		internal static Bitmap macrofilter_variant => Blank();

		internal static Bitmap macrofilter_worker => Blank();

		internal static Bitmap port_diag => Blank();

		internal static Bitmap port_in => Blank();

		internal static Bitmap port_out => Blank();

		internal static Bitmap queueparameter => Blank();

		internal static Bitmap register => Blank();

		internal static Bitmap user_type => Blank();

		internal static Bitmap variant => Blank();

		internal static Bitmap varinat_default => Blank();
	}
}
