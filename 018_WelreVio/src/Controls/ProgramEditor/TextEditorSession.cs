/*
 * Wraps a text control as an inline editor session. Create builds the control, applies the font
 * and an optional initializer, then wraps it. PreviewKeyDown turns cancel and accept keys into
 * Close calls. If a Closing handler cancels the close, the following KeyDown for that key is
 * suppressed. Close raises Closing (not for Reloading), then Closed with the current text, and
 * disposes the session. Dispose closes with the Disposing reason, detaches the control from its
 * host and disposes both, and drops the zoom subscription that re-applies the font.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using TallaRo.Controls;

namespace WelreVio.Controls.ProgramEditor
{
  internal class TextEditorSession : IValueSession<string>, IEditorSession, IDisposable
  {
    /// <summary>
    /// Set during PreviewKeyDown and read by the KeyDown of the same keystroke; it is reset at
    /// every preview.
    /// </summary>
    private bool closeCanceled = false;

    public event Action<InlineEditorCloseReason, string> Closed;

    public event Action<InlineEditorCloseReason, EditorClosingEventArgs> Closing;

    private Func<Rectangle> BoundsGetter { get; set; }

    private Func<Font> Font { get; set; }

    private bool IsClosing { get; set; }

    public bool IsDisposed { get; private set; }

    public bool IsDisposing { get; private set; }

    public string Value { get { return Control.Text; } set { Control.Text = value; } }

    Control IEditorSession.Control { get { return Control as Control; } }

    public ITextControl Control { get; private set; }

    /// <summary>
    /// Matched against KeyData, so modifiers must match exactly; Shift+Return does not accept.
    /// </summary>
    public Keys[] AcceptKeys { get; set; } = new Keys[] { Keys.Return };

    public Keys[] CancelKeys { get; set; } = new Keys[] { Keys.Escape };

    private TextEditorSession(ITextControl control, Func<Rectangle> boundsGetter, Func<Font> font)
    {
      this.Control = control;
      this.Control.TextBox.KeyDown += this.Control_KeyDown;
      this.Control.TextBox.PreviewKeyDown += this.TextBox_PreviewKeyDown;
      this.BoundsGetter = boundsGetter ?? throw new ArgumentNullException("boundsGetter");
      this.Font = font;

      // Subscribes to a settings-wide event; Dispose(true) removes this handler.
      AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoomChanged += this.ProgramEditorSettings_ProgramEditorZoomChanged;
    }

    private void TextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      closeCanceled = false;
      if (IsDisposed || IsDisposing)
        return;
      if (CancelKeys.Contains(e.KeyData))
      {
        closeCanceled = !Close(InlineEditorCloseReason.Reverted, e);
        // Marks the key as input so it still reaches the text box's KeyDown handler.
        e.IsInputKey = true;
        return;
      }
      if (AcceptKeys.Contains(e.KeyData))
      {
        closeCanceled = !Close(InlineEditorCloseReason.Accepted, e);
        e.IsInputKey = true;
        return;
      }
    }

    private void ProgramEditorSettings_ProgramEditorZoomChanged(object sender, EventArgs e)
    {
      // Evaluates the font callback again so the editor follows the new zoom.
      Control.SetFont(Font.Invoke());
    }

    public static TextEditorSession Create<TControl>(Func<Rectangle> boundsGetter, Func<Font> font, Action<TControl> controlInit) where TControl : ITextControl, new()
    {
      TControl control = new TControl();
      control.TextBox.Tag = "XC";
      control.TextBox.Margin = Padding.Empty;
      // The font callback runs once here, and controlInit runs after it, so the initializer can
      // override font or margin.
      control.SetFont(font());
      if (controlInit != null)
        controlInit(control);
      return new TextEditorSession(control, boundsGetter, font);
    }

    public Rectangle GetBounds()
    {
      return BoundsGetter();
    }

    private void Control_KeyDown(object sender, KeyEventArgs args)
    {
      if (args.Handled || IsDisposed || IsDisposing)
        return;
      // After a vetoed close, the key press is swallowed so the text box does not process Return
      // or Escape.
      if (closeCanceled)
      {
        args.SuppressKeyPress = true;
        args.Handled = true;
      }
    }

    private bool OnClosing(InlineEditorCloseReason reason, EventArgs requestArgs)
    {
      // Reloading skips the Closing handlers, so it cannot be cancelled. With no handlers the
      // close always proceeds.
      if (reason != InlineEditorCloseReason.Reloading && Closing != null)
      {
        EditorClosingEventArgs args = new EditorClosingEventArgs(requestArgs, false);
        Closing.Invoke(reason, args);
        return !args.Cancel;
      }
      return true;
    }

    public bool Close(InlineEditorCloseReason reason, EventArgs requesetArgs)
    {
      // Re-entrancy guard: calls made while already closing or after disposal report success
      // without doing anything.
      if (IsDisposed || IsClosing)
        return true;
      IsClosing = true;
      try
      {
        if (OnClosing(reason, requesetArgs))
        {
          // Value is read before Closed fires, while the control is still alive. Disposing closes
          // skip Dispose because Dispose is the caller.
          string value = Value;
          Closed?.Invoke(reason, value);
          if (reason != InlineEditorCloseReason.Disposing)
            Dispose();
          return true;
        }
        // After a vetoed close, focus returns to the text box unless disposal is under way.
        if (!IsDisposed && !IsDisposing)
          Control?.TextBox?.Focus();
        return false;
      }
      finally
      {
        // Cleared in finally so an exception from a handler does not block later closes.
        IsClosing = false;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (IsDisposed || IsDisposing)
        return;
      // IsDisposing is set first so Close skips refocusing and the key handlers ignore input. If a
      // Closing handler vetoes this close, Closed is not raised but disposal still continues.
      IsDisposing = true;
      Close(InlineEditorCloseReason.Disposing, EventArgs.Empty);
      IsDisposed = true;
      if (disposing)
      {
        // The control is detached from its SessionControlHost before that host is detached and
        // disposed.
        var host = Control.Parent as SessionControlHost;
        Control.Parent = null;
        if (host != null)
        {
          host.Parent = null;
          host.Dispose();
        }
        Control.Dispose();
        AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoomChanged -= this.ProgramEditorSettings_ProgramEditorZoomChanged;
      }
    }
  }
}
