/*
 * Shows a block's comment as a cached bitmap and edits it in place with an AutoTextBox (a
 * Scintilla control) opened as a canvas edit session. The comment text is not stored here: it is
 * read through CommentTextRequested and written through CommentTextChanged. Layout calls GetSize
 * and GetHeight, which measure the text within MaxCommentLineCount lines and
 * MinimalLayoutManager.MaximumBlockWidth; Align then sets Bounds, which marks the bitmap for
 * redraw. While a session is open, sizes come from the editor control, and its resizes trigger
 * relayout. When the session closes, the edited text is written back unless the close is for
 * reloading or disposing.
 */
using System;
using System.Drawing;
using TallaRo.Controls;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using ScintillaNET;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
  internal class InlineCommentEditor : IEditableHotElement, IBlockComponent
  {
    /// <summary>
    /// Caps both the editor's height and the measured text height at this many lines of the comment
    /// font.
    /// </summary>
    public const int MaxCommentLineCount = 20;
    private Bitmap commentImage;

    /// <summary>
    /// The previous bitmap is disposed only when a different one is assigned, so setting the same
    /// image keeps it alive.
    /// </summary>
    private Bitmap CommentImage
    {
      get { return commentImage; }
      set
      {
        if (commentImage != value)
        {
          commentImage?.Dispose();
          commentImage = value;
        }
      }
    }

    public Block ParentBlock { get; set; }


    public event Func<string> CommentTextRequested;
    public event Action<string> CommentTextChanged;

    public bool CanActivate(Point? location, HotElementActivationMethod method)
    {
      // Only programmatic activation and double-click open the editor; other methods such as a
      // single click don't.
      return method == HotElementActivationMethod.Programatic || method == HotElementActivationMethod.DoubleClick;
    }

    public Cursor Cursor
    {
      get { return Cursors.Default; }
    }

    /// <summary>
    /// The padded interior of Bounds, where the edit control is placed.
    /// </summary>
    private Rectangle GetEditorControlBounds()
    {
      return new Rectangle(
          Bounds.X + Padding.Left, Bounds.Y + Padding.Top,
          Bounds.Width - Padding.Horizontal, Bounds.Height - Padding.Vertical);
    }
    private Rectangle bounds;
    public Rectangle Bounds
    {
      get { return bounds; }
      set
      {
        // Only a real change marks the bitmap dirty, so Paint doesn't re-render the text every
        // frame.
        if (bounds != value)
        {
          bounds = value;
          isDirty = true;
        }
      }
    }

    public bool MinimalMode { get; set; } = false;
    public static string EmptyCommentLabel => Tr("Empty comment block");
    public bool Visible { get; set; }
    public bool IsHot { get; set; }
    public bool CanHide { get; set; }
    public int ZIndex { get; set; }
    /// <summary>
    /// With no handler attached, the getter returns null and the setter drops the value.
    /// </summary>
    public string Comment
    {
      get
      {
        return CommentTextRequested?.Invoke();
      }

      set
      {
        CommentTextChanged?.Invoke(value);
      }
    }
    public Padding Padding { get; set; }



    public bool Active
    {
      get {
        // A session exists from Activate until Closed clears it.
        return EditorSession != null;
      }
    }
    IEditorSession IEditableHotElement.EditorSession
    {
      get
      {
        return EditorSession;
      }
    }

    public IValueSession<string> EditorSession { get; private set; }
    private readonly IProgramView view;

    private bool isDirty = true;

    public Color BackColor { get; set; } = TallaRo.Controls.Drawing.EditorColors.CommentBackground;

    public Color ForeColor { get; set; } = SystemColors.ControlText;

    public bool Border { get; set; } = true;

    public InlineCommentEditor(IProgramView view)
    {
      this.view = view;
      Visible = true;
    }


    /// <summary>
    /// Runs as the control-initialisation callback passed to BeginEditSession in Activate.
    /// </summary>
    private void InitTextBox(AutoTextBox box)
    {
      box.SuspendLayout();

      box.WrapMode = WrapMode.Word;
      box.BorderStyle = BorderStyle.None;
      box.EmptyUndoBuffer();
      box.Margins[2].Width = 0;
      box.AutoSize = true;
      box.Text = Comment;

      // StyleResetDefault, then the default style settings, then StyleClearAll copies the default
      // style to every Scintilla style, so all text uses the comment font and colours.
      box.StyleResetDefault();

      box.Styles[Style.Default].Font = EditorFonts.Comment.Name;
      box.Styles[Style.Default].SizeF = EditorFonts.Comment.SizeInPoints;
      box.Styles[Style.Default].ForeColor = ForeColor;
      box.Styles[Style.Default].BackColor = BackColor;

      // Width limits depend on the layout: a fixed range in the minimal view, the block width for
      // a comment block, or the label width otherwise; height ranges from one line to
      // MaxCommentLineCount lines.
      if (view.Canvas.Settings.EditorViewType == EditorViewType.Minimal)
      {
        box.MaximumSize = new Size(MinimalLayoutManager.MaximumBlockWidth, MaxCommentLineCount * EditorFonts.Comment.Height);
        box.MinimumSize = new Size(HighDPIHelper.Rescale(50), EditorFonts.Comment.Height);
      }
      else if (ParentBlock is CommentBlock)
      {
        box.MaximumSize = new Size(ParentBlock.Width - Padding.Horizontal, MaxCommentLineCount * EditorFonts.Comment.Height);
        box.MinimumSize = new Size(ParentBlock.Width - Padding.Horizontal, EditorFonts.Comment.Height);
      }
      else
      {
        box.MaximumSize = new Size(ParentBlock.Label.Bounds.Width - Padding.Horizontal, MaxCommentLineCount * EditorFonts.Comment.Height);
        box.MinimumSize = new Size(ParentBlock.Label.Bounds.Width - Padding.Horizontal, EditorFonts.Comment.Height);
      }

      box.StyleClearAll();

      box.BackColor = box.Styles[Style.Default].BackColor;

      box.ResumeLayout();
      box.SizeChanged += (s, e) =>
      {
        view.ResetLayout();
      };

      // Captured once at init from the Bounds current at that moment, and used as the lower width
      // bound in the minimal view.
      int minimumWidth = Bounds.Width - Padding.Horizontal;

      // Each edit resizes the box to fit its text, first at the label width (unbounded in the
      // minimal view), then again at MaximumSize.Width if the text is wider. Example in minimal
      // view: text measuring 30 wide with minimumWidth 80 gets width 80, which is then capped at
      // MaximumBlockWidth.
      box.TextChanged += (sender, args) =>
      {
        int maxWidth = int.MaxValue;

        if (view.Canvas.Settings.EditorViewType != EditorViewType.Minimal)
        {
          maxWidth = ParentBlock.Label.Bounds.Width;
        }

        var Measure = SciTextRenderer.MeasureText(box.Text, EditorFonts.Comment, new Size(maxWidth, int.MaxValue), Padding.Empty);
        if (Measure.Width > box.MaximumSize.Width)
        {
          Measure = SciTextRenderer.MeasureText(box.Text, EditorFonts.Comment, new Size(box.MaximumSize.Width, int.MaxValue), Padding.Empty);
        }
        if (view.Canvas.Settings.EditorViewType == EditorViewType.Minimal)
        {
          Measure.Width = Math.Min(MinimalLayoutManager.MaximumBlockWidth, Math.Max(Measure.Width, minimumWidth));
        }
        else
        {
          Measure.Width = Measure.Width + 1; //fix for odd behavior with auto text box
        }

        box.Size = Measure;
      };

      // Both SizeChanged handlers fire; this one also lays out the parent block and repaints, but
      // only once the box is parented.
      box.SizeChanged += (s, e) => { if (box.Parent != null) { view.ResetLayout(ParentBlock); view.Invalidate(); } };
    }

    public void Activate(Point? location, IViewController controller, HotElementActivationMethod method)
    {
      // The bounds and font are passed as callbacks, so the session reads them when needed rather
      // than once.
      EditorSession = view.Canvas.BeginEditSession<string, AutoTextBox>(() => GetEditorControlBounds(), () => { return EditorFonts.Comment; }, (AutoTextBox box) => {
        InitTextBox(box);
      });

      EditorSession.AcceptKeys = new Keys[] { Keys.LButton | Keys.MButton | Keys.Back | Keys.Control, Keys.Escape };
      EditorSession.CancelKeys = new Keys[] { Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Shift };

      if ((EditorSession.Control as AutoTextBox) is AutoTextBox tb)
      {
        if (location.HasValue)
        {
          // Converts the click to coordinates relative to Bounds. Example: a click at (120,45)
          // with Bounds at (100,40) becomes (20,5), and the caret goes to the character there.
          Point loc = new Point(location.Value.X - Bounds.X, location.Value.Y - Bounds.Y);
          tb.SetEmptySelection(tb.CharPositionFromPoint(loc.X, loc.Y));
        }
        else
        {
          // Without a click location, as with programmatic activation, the caret goes to the end
          // of the text.
          tb.SetEmptySelection(tb.TextLength);
        }
      }

      EditorSession.Closed += Closed;

      // With an empty comment, layout is redone so it reflects the editor's size rather than the
      // placeholder label.
      if(string.IsNullOrEmpty(Comment))
      {
        view.ResetLayout();
      }
    }

    public bool Close(InlineEditorCloseReason reason, EventArgs requestArgs)
    {
      // With no open session there is nothing to stop, so the close counts as successful.
      return EditorSession?.Close(reason, requestArgs) ?? true;
    }

    private void Closed(InlineEditorCloseReason reason, string newComment)
    {
      // Text from a close caused by reloading or disposing is discarded, not written back.
      if (reason != InlineEditorCloseReason.Reloading && reason != InlineEditorCloseReason.Disposing)
      {
        Comment = newComment;
      }

      EditorSession = null;
      isDirty = true;
      view.ResetLayout();
    }

    public void Paint(PaintEventArgs args)
    {
      // Components outside the clip region skip all drawing, including the background.
      if (args.Graphics.ClipBounds.IntersectsWith(Bounds)) 
      {
        if (Bounds.Size.IsEmpty)
        {
          return;
        }

        Rectangle commentRect = Bounds;

        using (var backgroundBrush = new SolidBrush(BackColor))
        {
          args.Graphics.FillRectangle(backgroundBrush, commentRect);
        }

        // While editing, the live control covers the interior, so only the background is painted.
        if (!Active)
        {
          commentRect.X += Padding.Left;
          commentRect.Width -= Padding.Horizontal;
          commentRect.Y += Padding.Top;
          commentRect.Height -= Padding.Vertical;

          PaintEventHandler paint = null;

          // The bitmap is rebuilt only after Bounds changes or a session closes; other paints
          // reuse the cached image.
          if (isDirty)
          {
            // A padded interior with no positive area yields no bitmap and nothing is drawn.
            if (commentRect.Width <= 0 || commentRect.Height <= 0)
            {
              CommentImage = null;
            }
            else
            {
              CommentImage = new Bitmap(commentRect.Width, commentRect.Height);
              // An empty comment is shown as the italic placeholder label.
              if (string.IsNullOrEmpty(Comment))
              {
                SciTextRenderer.RenderText(CommentImage, ForeColor, BackColor, EmptyCommentLabel, EditorFonts.CommentItalic, new Rectangle(Point.Empty, commentRect.Size), Padding.Empty, paint);
              }
              else
              {
                SciTextRenderer.RenderText(CommentImage, ForeColor, BackColor, Comment, EditorFonts.Comment, new Rectangle(Point.Empty, commentRect.Size), Padding.Empty, paint);
              }
            }
            isDirty = false;
          }
          if (CommentImage != null)
          {
            args.Graphics.DrawImage(CommentImage, commentRect.Location);
          }
        }
      }
    }

    public bool ContainsPoint(Point location)
    {
      var area = Bounds;

      if(MinimalMode)
      {
        // In minimal mode the top strip is left out of hit testing. Example: Padding.Top 4 at 100%
        // scaling crops 6 pixels.
        int cropTop = HighDPIHelper.Rescale(Padding.Top + 2);
        area.Y += cropTop;
        area.Height -= cropTop;
      }

      return area.Contains(location);
    }

    public string Text
    {
      // While editing, this returns the unsaved editor value, not the stored comment.
      get { return EditorSession?.Value ?? Comment; }
    }
    void IBlockComponent.Align(Rectangle rectangle)
    {
      Bounds = rectangle;
    }

    Size IBlockComponent.GetSize(Size preferredSize)
    {
      // An active editor asked with width 0 reports the control's own size plus padding.
      if (Active && preferredSize.Width == 0)
      {
        return new Size(EditorSession.Control.Size.Width + Padding.Horizontal, EditorSession.Control.Size.Height + Padding.Vertical);
      }

      string text = Active ? EditorSession.Value : Comment;

      // Empty text with a bounded, non-empty preferred size keeps that size unchanged.
      if (string.IsNullOrEmpty(text) && !preferredSize.IsEmpty && preferredSize.Width < int.MaxValue && preferredSize.Height < int.MaxValue)
      {
        return preferredSize;
      }

      if (!Active && string.IsNullOrEmpty(Comment))
      {
        text = EmptyCommentLabel;
      }

      // Only a bounded width has padding removed; 0 and int.MaxValue pass through, and Measure
      // treats 0 as unbounded.
      if (preferredSize.Width > 0 && preferredSize.Width < int.MaxValue)
      {
        preferredSize.Width = preferredSize.Width - Padding.Horizontal;

      }

      Size size = Measure(preferredSize.Width, text);
      size.Width = size.Width + Padding.Horizontal;
      size.Height = size.Height + Padding.Vertical;
      
      return size;
    }

    /// <summary>
    /// Compressed layouts give this component no space.
    /// </summary>
    Size IBlockComponent.GetSize(BlockCompression compression)
    {
      return Size.Empty;
    }

    /// <summary>
    /// Clamps the width to MaximumBlockWidth minus padding and measures again if the text is still
    /// too wide. Example: if MaximumBlockWidth were 300 with 10 horizontal padding, a width of 500
    /// becomes 290. Height is capped at MaxCommentLineCount lines, and empty text measures
    /// Size.Empty.
    /// </summary>
    private Size Measure(int width, string text)
    {
      if (!string.IsNullOrEmpty(text))
      {
        if (width <= 0)
        {
          width = int.MaxValue;
        }
        else if (width < int.MaxValue)
        {
          if (width > MinimalLayoutManager.MaximumBlockWidth - Padding.Horizontal)
          {
            width = MinimalLayoutManager.MaximumBlockWidth - Padding.Horizontal;
          }
        }

        Size measure = SciTextRenderer.MeasureText(text, EditorFonts.Comment, new Size(width, int.MaxValue), Padding.Empty);

        if (measure.Width + Padding.Horizontal > MinimalLayoutManager.MaximumBlockWidth)
        {
          width = MinimalLayoutManager.MaximumBlockWidth - Padding.Horizontal;
          measure = SciTextRenderer.MeasureText(text, EditorFonts.Comment, new Size(width, int.MaxValue), Padding.Empty);
        }

        measure.Height = Math.Min(measure.Height, MaxCommentLineCount * EditorFonts.Comment.Height);

        return measure;
      }

      return Size.Empty;
    }

    /// <summary>
    /// An active editor reports the control's height; otherwise the comment, or the placeholder
    /// label, is measured inside the padding.
    /// </summary>
    int IBlockComponent.GetHeight(int width)
    {
      if (Active)
      {
        return EditorSession.Control.Height + Padding.Vertical;
      }

      string text = Comment;
      if (string.IsNullOrEmpty(text))
      {
        text = EmptyCommentLabel;
      }
      return Measure(width - Padding.Horizontal, text).Height + Padding.Vertical;
    }

    void IBlockComponent.Paint(PaintEventArgs e)
    {
      Paint(e);
    }
  }
}
