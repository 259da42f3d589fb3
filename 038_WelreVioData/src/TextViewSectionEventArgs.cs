/*
 * Carries one text view section as event data; handlers can read it but not replace it.
 */
using System;

namespace WelreVio.Data
{
	class TextViewSectionEventArgs : EventArgs
	{
		public TextView.ITextViewSection Section { get; private set; }
		public TextViewSectionEventArgs(TextView.ITextViewSection section)
		{
			Section = section;
		}
	}
}
