/*
 * Holds the settings for one message box dialog in settable properties, with the seven button
 * captions pre-filled by passing English defaults through Tr so callers set only what they need.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace ZENLEVIO.Forms
{
	public class MessageBoxParameters
	{
		public IWin32Window Owner { get; set; }
		public MessageBoxIcon Icon { get; set; }
		public MessageBoxButtons Buttons { get; set; }
		public String Title { get; set; }
		public String Header { get; set; }
		public String Message { get; set; }
		public String Details { get; set; }
		public String InlineDetails { get; set; }
		public String AdditionalDetails { get; set; }
		public String CustomYesText { get; set; }
		public String CustomNoText { get; set; }
		public String CustomOKText { get; set; }
		public String CustomCancelText { get; set; }
		public String CustomAbortText { get; set; }
		public String CustomIgnoreText { get; set; }
		public String CustomRetryText { get; set; }
		public DialogResult AcceptingButton { get; set; }
		public DialogResult CancellingButton { get; set; }
		public String CheckboxText { get; set; }
		public Boolean CheckboxChecked { get; set; }
		public List<MessageBox.Link> Links { get; set; }
		public String InputText { get; set; }

		/// <summary>
		/// Each caption keeps its leading &amp; so WinForms underlines the next letter as the
		/// button's access key; the other properties keep language defaults, such as null strings,
		/// a false checkbox and a null Links list.
		/// </summary>
		public MessageBoxParameters()
		{
			CustomYesText = "&Yes".Tr();
			CustomNoText = "&No".Tr();
			CustomAbortText = "&Abort".Tr();
			CustomRetryText = "&Retry".Tr();
			CustomIgnoreText = "&Ignore".Tr();
			CustomCancelText = "&Cancel".Tr();
			CustomOKText = "&OK".Tr();
		}

		/// <summary>
		/// Shows only Header, so a null Header prints as empty quotes.
		/// </summary>
		public override String ToString()
		{
			return "[MessageBoxParameters] Header: \"" + Header + "\"";
		}
	}
}
