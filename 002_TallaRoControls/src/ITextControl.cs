/*
 * Declares a disposable text-control contract exposing text, font, selection, the hosted Control,
 * its parent and an IIntellisense.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
	public interface ITextControl : IDisposable
	{
		string Text { get; set; }
		void SetFont(Font font);
		void SelectText(int start, int length);
		Control TextBox { get; }
		Control Parent { get; set; }

		IIntellisense Intellisense { get; }
	}
}
