/*
 * Keeps four shared pens built from EditorColors and the editor settings. The static constructor
 * builds them and then subscribes to EditorColors.Changed, so every color change reruns ResetPens.
 * ResetPens rebuilds only the pens whose color no longer matches, disposing each pen it replaces.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TallaRo.Controls.Drawing
{
    public sealed class EditorPens
    {
        public static Pen BlockLines
        {
            get;
            private set;
        }

        public static Pen EditedBlockBorder
        {
            get;
            private set;
        }

        public static Pen ConnectionLineShadow
        {
            get;
            private set;
        }

        public static Pen DataSourceConnection
        {
            get;
            private set;
        }

        static EditorPens()
        {
            ResetPens();
            EditorColors.Changed += (s, e) => ResetPens();
        }

        /// <summary>
        /// Besides the color, this also compares the width against twice the configured connection
        /// line width, so calling it after that setting changes swaps the pen. For example, a
        /// setting of 3 gives a shadow of width 6.
        /// </summary>
        public static void ResetConnectionShadowPen()
        {
            if(ConnectionLineShadow == null || ConnectionLineShadow.Color != EditorColors.ConnectionLineShadow || ConnectionLineShadow.Width != WelreVio.DRAMEVANSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth * 2)
            {
                ConnectionLineShadow?.Dispose();
                ConnectionLineShadow = new Pen(EditorColors.ConnectionLineShadow)
                {
                    Width = WelreVio.DRAMEVANSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth * 2
                };
            }
        }

        private static void ResetPens()
        {
            // Only color is compared, so these pens keep the width and dash style set when they
            // were created.
            if (BlockLines == null || BlockLines.Color != EditorColors.BlockLines)
            {
                BlockLines?.Dispose();
                BlockLines = new Pen(EditorColors.BlockLines);
            }
            if (EditedBlockBorder == null || EditedBlockBorder.Color != EditorColors.EditedBlockBorder)
            {
                EditedBlockBorder?.Dispose();
                EditedBlockBorder = new Pen(EditorColors.EditedBlockBorder)
                {
                    Width = 1.5f,
                    DashStyle = DashStyle.Dash
                };
            }
            ResetConnectionShadowPen();
            if (DataSourceConnection == null || DataSourceConnection.Color != EditorColors.Connection)
            {
                DataSourceConnection?.Dispose();
                DataSourceConnection = new Pen(EditorColors.Connection)
                {
                    Width = HighDPIHelper.Rescale(2),
                    DashStyle = DashStyle.Dash
                };
            }
        }
    }
}
