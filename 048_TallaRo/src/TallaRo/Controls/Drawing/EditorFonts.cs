/*
 * Creates the fonts the program editor draws with, sized from the zoom percentage and view type in
 * the shared settings. The static constructor builds all of them on first use of the class, and
 * ResetFonts can be called again to rebuild them. Each private setter disposes the Font it
 * replaces, so callers should read a property when they draw rather than keep the returned object.
 * Only the Expression setter raises an event, ExpressionChanged, which tells listeners that the
 * expression font was replaced.
 */
using System;
using System.Drawing;

namespace TallaRo.Controls.Drawing
{
    public sealed class EditorFonts
    {
        /// <summary>
        /// Base sizes in points at 100 percent zoom; GetFontSize multiplies each by the zoom
        /// factor.
        /// </summary>
        private const float BaseBlockTypeFontSize = 9f;
        private const float BaseBlockPortFontSize = 7.27f;
        private const float BaseCommentFontSize = 7.27f;
        private const float BaseExpressionFontSize = 8.25f;
        private const float BaseConnectionInfoFontSize = 8f;
        private const float BaseVariantLabelFontSize = 8.5f;
        
        /// <summary>
        /// Raised with a null sender each time Expression is replaced, which happens on every
        /// ResetFonts call.
        /// </summary>
        public static event EventHandler ExpressionChanged;
        /// <summary>
        /// Read from SystemFonts on each access rather than stored here; DefaultMenu builds its
        /// bold copy from this value.
        /// </summary>
        public static Font Menu { get { return SystemFonts.MenuFont; } }

        /// <summary>
        /// Scales a base size by the zoom factor and never returns less than 7.25. Example: 9 at
        /// zoom 0.5 gives 4.5, which is raised to 7.25, while 9 at zoom 1.5 gives 13.5.
        /// </summary>
        private static float GetFontSize(float baseSize, float factor)
        {
            return Math.Max(7.25f, baseSize * factor);
        }

        private static Font defaultMenu;
        public static Font DefaultMenu
        {
            get
            {
                return defaultMenu;
            }
            private set
            {
                // Font defines no equality operator, so this compares references. Each ResetFonts
                // call passes a new Font, so the old one is always disposed.
                if (defaultMenu != value)
                {
                    // The first assignment comes from the static constructor while the field is
                    // still null, so nothing is disposed then.
                    if (defaultMenu != null)
                        defaultMenu.Dispose();
                    defaultMenu = value;
                }
            }
        }

        private static Font disabledBlockType;
        public static Font DisabledBlockType
        {
            get
            {
                return disabledBlockType;
            }
            private set
            {
                if (disabledBlockType != value)
                {
                    if (disabledBlockType != null)
                        disabledBlockType.Dispose();
                    disabledBlockType = value;
                }
            }
        }

        private static Font blockType;
        public static Font BlockType
        {
            get
            {
                return blockType;
            }
            private set
            {
                if (blockType != value)
                {
                    if (blockType != null)
                        blockType.Dispose();
                    blockType = value;
                }
            }
        }
        
        private static Font variantLabel;
        public static Font VariantLabel
        {
            get
            {
                return variantLabel;
            }
            private set
            {
                if (variantLabel != value)
                {
                    if (variantLabel != null)
                        variantLabel.Dispose();
                    variantLabel = value;
                }
            }
        }

        private static Font blockPort;
        public static Font BlockPort
        {
            get
            {
                return blockPort;
            }
            private set
            {
                if (blockPort != value)
                {
                    if (blockPort != null)
                        blockPort.Dispose();
                    blockPort = value;
                }
            }
        }

        private static Font blockLink;
        public static Font BlockLink
        {
            get
            {
                return blockLink;
            }
            private set
            {
                if (blockLink != value)
                {
                    if (blockLink != null)
                        blockLink.Dispose();
                    blockLink = value;
                }
            }
        }

        private static Font link;
        public static Font Link
        {
            get
            {
                return link;
            }
            private set
            {
                if (link != value)
                {
                    if (link != null)
                        link.Dispose();
                    link = value;
                }
            }
        }

        private static Font comment;
        public static Font Comment
        {
            get
            {
                return comment;
            }
            private set
            {
                if (comment != value)
                {
                    if (comment != null)
                        comment.Dispose();
                    comment = value;
                }
            }
        }

        private static Font commentItalic;
        public static Font CommentItalic
        {
            get
            {
                return commentItalic;
            }
            private set
            {
                if(commentItalic != value)
                {
                    if(commentItalic != null)
                        commentItalic.Dispose();
                    commentItalic = value;
                }
            }
        }

        private static Font regionTitle;
        public static Font RegionTitle
        {
            get
            {
                return regionTitle;
            }
            private set
            {
                if(regionTitle != value)
                {
                    if(regionTitle != null)
                        regionTitle.Dispose();
                    regionTitle = value;
                }
            }
        }

        private static Font connectionInfo;
        public static Font ConnectionInfo
        {
            get
            {
                return connectionInfo;
            }
            private set
            {
                if (connectionInfo != value)
                {
                    if (connectionInfo != null)
                        connectionInfo.Dispose();
                    connectionInfo = value;
                }
            }
        }
        
        private static Font toolTipTitle;
        public static Font ToolTipTitle
        {
            get
            {
                return toolTipTitle;
            }
            private set
            {
                if (toolTipTitle != value)
                {
                    if (toolTipTitle != null)
                        toolTipTitle.Dispose();
                    toolTipTitle = value;
                }
            }
        }

        private static Font toolTip;
        public static Font ToolTip
        {
            get
            {
                return toolTip;
            }
            private set
            {
                if (toolTip != value)
                {
                    if (toolTip != null)
                        toolTip.Dispose();
                    toolTip = value;
                }
            }
        }

        private static Font expression;
        public static Font Expression
        {
            get
            {
                return expression;
            }
            private set
            {
                if (expression != value)
                {
                    // The old font is disposed before the new one is stored and before handlers
                    // run, so handlers never see a disposed Expression.
                    if (expression != null)
                        expression.Dispose();
                    expression = value;
                    // ExpressionChanged fires inside this setter, before ResetFonts rebuilds
                    // ExpressionOutput, so a handler that reads ExpressionOutput still gets the
                    // previous instance.
                    if (ExpressionChanged != null)
                        ExpressionChanged(null, EventArgs.Empty);
                }
            }
        }

        private static Font expressionOutput;
        public static Font ExpressionOutput
        {
            get
            {
                return expressionOutput;
            }
            private set
            {
                if (expressionOutput != value)
                {
                    if (expressionOutput != null)
                        expressionOutput.Dispose();
                    expressionOutput = value;
                }
            }
        }

        private static Font editorInfoFont;
        public static Font EditorInfoFont
        {
            get
            {
                return editorInfoFont;
            }
            // Unlike the other fonts, this setter is public, so outside code may replace the font.
            // The same dispose-on-replace rule applies, and the next ResetFonts call overwrites
            // whatever was set.
            set
            {
                if (editorInfoFont != value)
                {
                    if (editorInfoFont != null)
                        editorInfoFont.Dispose();
                    editorInfoFont = value;
                }
            }
        }

        /// <summary>
        /// Runs once, before the first access to any member, so the settings instance must already
        /// be usable when fonts are first needed.
        /// </summary>
        static EditorFonts()
        {
            ResetFonts();
        }

        public static void ResetFonts()
        {
            // The zoom option is a percentage; for example, 150 becomes a factor of 1.5.
            var zoom = (float)WelreVio.DRAMEVANSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoom / 100F;
            // In Minimal view, block type names take the expression size, 8.25 instead of 9.
            var blockTypeSize = WelreVio.DRAMEVANSettings.Instance.Options.ProgramEditorSettings.EditorViewType == WelreVio.EditorViewType.Minimal
                ? GetFontSize(BaseExpressionFontSize, zoom)
                : GetFontSize(BaseBlockTypeFontSize, zoom);
            
            // BlockType must be built before DisabledBlockType, because the second font copies its
            // family and size from the first.
            BlockType = new Font("Tahoma", blockTypeSize, FontStyle.Bold);
            DisabledBlockType = new Font(BlockType, FontStyle.Bold | FontStyle.Strikeout);
            VariantLabel = new Font("Verdana", GetFontSize(BaseVariantLabelFontSize, zoom), FontStyle.Bold);
            BlockPort = new Font("Microsoft Sans Serif", GetFontSize(BaseBlockPortFontSize, zoom), FontStyle.Regular);
            BlockLink = new Font(SystemFonts.DefaultFont.FontFamily, GetFontSize(BaseBlockPortFontSize, zoom), FontStyle.Regular);
            // Link uses the port base size plus 0.727: at zoom 1.0, 7.27 + 0.727 gives 7.997
            // points.
            Link = new Font(SystemFonts.DefaultFont.FontFamily, GetFontSize(BaseBlockPortFontSize + 0.727f, zoom), FontStyle.Regular);
            Comment = new Font("Verdana", GetFontSize(BaseCommentFontSize, zoom), FontStyle.Regular);
            CommentItalic = new Font("Verdana", GetFontSize(BaseCommentFontSize, zoom), FontStyle.Italic);
            // Derived from Comment, so it keeps Verdana at the comment size and only adds bold; it
            // must therefore come after the Comment assignment.
            RegionTitle = new Font(Comment, FontStyle.Bold);
            ConnectionInfo = new Font("Arial", GetFontSize(BaseConnectionInfoFontSize, zoom), FontStyle.Bold);
            
            ToolTipTitle = new Font("Tahoma", GetFontSize(BaseExpressionFontSize, zoom), FontStyle.Bold);
            ToolTip = new Font("Tahoma", GetFontSize(BaseExpressionFontSize, zoom), FontStyle.Regular);
            
            // Expression is assigned before ExpressionOutput, which copies its family and size in
            // bold.
            Expression = new Font("Consolas", GetFontSize(BaseExpressionFontSize, zoom), FontStyle.Regular);
            ExpressionOutput = new Font(Expression, FontStyle.Bold);
            
            // DefaultMenu and EditorInfoFont copy the size of their prototypes, not the base sizes
            // above. EditorInfoFont therefore scales with zoom through VariantLabel, while
            // DefaultMenu follows the system menu font.
            DefaultMenu = new Font(Menu, FontStyle.Bold);
            EditorInfoFont = new Font(VariantLabel, FontStyle.Regular);
        }
    }
}
