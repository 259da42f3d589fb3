/*
 * Exposes an image view's index-display flag as an on/off option tool. GetValue reads
 * IsIndexingEnabled from the view, and SetValue writes it but does nothing when the view is not an
 * ImageView.
 */
using System;
using System.Drawing;
using ZENLEVIO.Common;

using WelreVio.Data.Properties;

namespace WelreVio.Data.ImageViewTools
{
	class IndexesOptionTool: OptionToolBase
	{
		public override Image Icon
		{
			get { return Properties.Resources.view_indexes_22px; }
		}

		public override String Tip
		{
			get { return Translator.Tr("Toggles displaying indexes next to the image arrayed elements."); }
		}

		public override Boolean GetValue(IDataView view)
		{
			return (view as ImageView).IsIndexingEnabled;
		}

		public override void SetValue(Boolean value, IDataView view)
		{
			ImageView imageView = view as ImageView;
			if (imageView == null)
				return;
			imageView.IsIndexingEnabled = value;
		}
	}
}
