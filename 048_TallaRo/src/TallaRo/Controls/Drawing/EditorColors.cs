/*
 * Holds the editor's shared palette as static Color values, most of them behind properties. The
 * hand-written setters store a new value only when it differs from the current one, and then raise
 * the static Changed event with a null sender and empty arguments. EditorPens listens to that
 * event and rebuilds any pen whose color has moved. Auto-properties with setters never raise
 * Changed, and neither do getter-only properties, so code that draws with them has to read the
 * current value each time it uses it. Color is a value type, so every getter hands out a copy and
 * no caller can alter the stored color through it.
 */
using System;
using System.Drawing;

namespace TallaRo.Controls.Drawing
{
    public sealed class EditorColors
    {
        /// <summary>
        /// Raised after any hand-written setter stores a different color; the sender is always null
        /// because the properties are static. Because the event is static, it holds its subscribers
        /// until they unsubscribe.
        /// </summary>
        public static event EventHandler Changed;

        /// <summary>
        /// DarkLink and Link have no setter, so these two colors stay fixed for the life of the
        /// process.
        /// </summary>
        public static Color DarkLink { get; } = Color.FromArgb(0, 70, 150);
        public static Color Link { get; } = Color.DodgerBlue;
        /// <summary>
        /// Any caller can reassign these auto-properties, but assignment only stores the value and
        /// raises no Changed event, so nothing listening to that event is told.
        /// </summary>
        public static Color Type { get; set; } = Color.FromArgb(43, 145, 175);
        public static Color Invalid { get; set; } = Color.Red;
        public static Color Warning { get; set; } = Color.FromArgb(196, 147, 13);

        /// <summary>
        /// Both block back colors follow the same rule: a new value takes effect only for code that
        /// reads it afterwards.
        /// </summary>
        public static Color BlockWarningBackColor { get; set; } = Color.FromArgb(255, 255, 220);
        public static Color BlockErrorBackColor { get; set; } = Color.FromArgb(255, 240, 240);

        /// <summary>
        /// Backing field of Workspace. Its starting value is also copied into connectionLineShadow
        /// further down, which works only because this declaration comes first and static field
        /// initializers run in textual order.
        /// </summary>
        private static Color workspace = SystemColors.AppWorkspace;
        public static Color Workspace
        {
            get
            {
                return workspace;
            }
            set
            {
                // Color equality compares the ARGB value together with the known-color and name
                // state. Assigning Color.Red where FromArgb(255, 0, 0) is stored therefore counts
                // as a change and raises Changed, even though the pixels match.
                if (workspace != value)
                {
                    // The field is written before the event fires, so handlers that read Workspace
                    // see the new color.
                    workspace = value;
                    // With no subscribers the event field is null, and this test keeps the call
                    // from throwing.
                    if(Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Behaves like Workspace: a different value raises Changed, and assigning the current
        /// color again does not.
        /// </summary>
        private static Color commentBackground = Color.FromArgb(255, 255, 200);
        public static Color CommentBackground
        {
            get
            {
                return commentBackground;
            }
            set
            {
                if (commentBackground != value)
                {
                    commentBackground = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// From here on, a property with only a getter exposes a color set by its field
        /// initializer; only code inside this class could change the private field, and none here
        /// does.
        /// </summary>
        private static Color blockBackground = Color.FromArgb(251, 255, 251);
        public static Color BlockBackground
        {
            get
            {
                return blockBackground;
            }
        }

        private static Color inactiveBlockBackground = Color.FromArgb(226, 224, 222);
        public static Color InactiveBlockBackground
        {
            get
            {
                return inactiveBlockBackground;
            }
        }

        private static Color blockGhostBackground = Color.FromArgb(242, 238, 255);
        public static Color GhostBlockBackground
        {
            get
            {
                return blockGhostBackground;
            }
        }

        private static Color inactiveReadonlyBlockBackground = Color.FromArgb(217, 215, 213);
        public static Color InactiveReadonlyBlockBackground
        {
            get
            {
                return inactiveReadonlyBlockBackground;
            }
        }

        /// <summary>
        /// The four-argument overload takes alpha first, so 255 makes this color fully opaque.
        /// </summary>
        private static Color erroneousBlockBackground = Color.FromArgb(255, 255, 200, 200);
        public static Color ErroneousBlockBackground
        {
            get
            {
                return erroneousBlockBackground;
            }
        }

        private static Color editedBlockBorder = Color.FromArgb(140, 140, 140);
        public static Color EditedBlockBorder
        {
            get
            {
                return editedBlockBorder;
            }
            set
            {
                if (editedBlockBorder != value)
                {
                    editedBlockBorder = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// FromArgb(alpha, baseColor) keeps the RGB of WhiteSmoke and replaces its alpha with 200,
        /// so whatever was painted underneath partly shows through.
        /// </summary>
        private static Color blockIconBackground = Color.FromArgb(200, Color.WhiteSmoke);
        public static Color BlockIconBackground
        {
            get
            {
                return blockIconBackground;
            }
        }

        private static Color blockSelection = Color.FromArgb(245, 121, 0);
        public static Color BlockSelection
        {
            get
            {
                return blockSelection;
            }
        }

        /// <summary>
        /// Same RGB as BlockSelection but at alpha 128, which makes it a half-transparent version
        /// of the focused selection color.
        /// </summary>
        private static Color blockUnfocusedSelection = Color.FromArgb(128, 245, 121, 0);
        public static Color BlockUnfocusedSelection
        {
            get
            {
                return blockUnfocusedSelection;
            }
        }

        private static Color erroneousBlockSelection = Color.Red;
        public static Color ErroneousBlockSelection
        {
            get
            {
                return erroneousBlockSelection;
            }
        }

        /// <summary>
        /// Both macrofilter backgrounds use the four-argument overload with alpha 255, so they are
        /// opaque.
        /// </summary>
        private static Color macrofilterInputsBackground = Color.FromArgb(255, 242, 252, 255);
        public static Color MacrofilterInputsBackground
        {
            get
            {
                return macrofilterInputsBackground;
            }
        }

        private static Color macrofilterOutputsBackground = Color.FromArgb(255, 250, 250, 250);
        public static Color MacrofilterOutputsBackground
        {
            get
            {
                return macrofilterOutputsBackground;
            }
        }

        private static Color diagnosticOutputBackground = Color.FromArgb(255, 255, 255, 200);
        public static Color DiagnosticOutputBackground
        {
            get
            {
                return diagnosticOutputBackground;
            }
        }

        /// <summary>
        /// Same RGB as DiagnosticOutputBackground, with alpha lowered from 255 to 100, so the
        /// inactive variant is mostly see-through.
        /// </summary>
        private static Color inactiveDiagnosticOutputBackground = Color.FromArgb(100, 255, 255, 200);
        public static Color InactiveDiagnosticOutputBackground
        {
            get
            {
                return inactiveDiagnosticOutputBackground;
            }
        }

        /// <summary>
        /// Both port backgrounds take a named color and set its alpha to 128, about half opacity.
        /// </summary>
        private static Color inputBackground = Color.FromArgb(128, Color.LightBlue);
        public static Color InputBackground
        {
            get
            {
                return inputBackground;
            }
        }

        private static Color outputBackground = Color.FromArgb(128, Color.Lavender);
        public static Color OutputBackground
        {
            get
            {
                return outputBackground;
            }
        }

        /// <summary>
        /// Its setter follows the Workspace pattern. EditorPens.BlockLines is built from this color
        /// and is rebuilt when Changed reports a different value.
        /// </summary>
        private static Color blockLines = Color.FromArgb(180, 180, 180);
        public static Color BlockLines
        {
            get
            {
                return blockLines;
            }
            set
            {
                if (blockLines != value)
                {
                    blockLines = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// EditorPens builds its dashed DataSourceConnection pen from this color, so changing it
        /// through the setter replaces that pen.
        /// </summary>
        private static Color connection = Color.GhostWhite;
        public static Color Connection
        {
            get
            {
                return connection;
            }
            set
            {
                if (connection != value)
                {
                    connection = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        private static Color connectionAntialias = Color.Gray;
        public static Color ConnectionAntialias
        {
            get
            {
                return connectionAntialias;
            }
            set
            {
                if (connectionAntialias != value)
                {
                    connectionAntialias = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Starts as the system highlight color but, unlike the getter-only colors, it can be
        /// overridden and raises Changed when it is.
        /// </summary>
        private static Color connectionSelection = SystemColors.Highlight;
        public static Color ConnectionSelection
        {
            get
            {
                return connectionSelection;
            }
            set
            {
                if (connectionSelection != value)
                {
                    connectionSelection = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        private static Color connectionHover = Color.FromArgb(255, 250, 145);
        public static Color ConnectionHover
        {
            get
            {
                return connectionHover;
            }
            set
            {
                if (connectionHover != value)
                {
                    connectionHover = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        private static Color brokenConnection = Color.FromArgb(200, 10, 10);
        public static Color BrokenConnection
        {
            get
            {
                return brokenConnection;
            }
            set
            {
                if (brokenConnection != value)
                {
                    brokenConnection = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        private static Color brokenConnectionSelection = Color.FromArgb(200, 120, 120);
        public static Color BrokenConnectionSelection
        {
            get
            {
                return brokenConnectionSelection;
            }
            set
            {
                if (brokenConnectionSelection != value)
                {
                    brokenConnectionSelection = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the Workspace value at type initialization. Color is a struct, so a later change
        /// to Workspace leaves this shadow color as it was. EditorPens.ConnectionLineShadow takes
        /// its color from this property.
        /// </summary>
        private static Color connectionLineShadow = Workspace;
        public static Color ConnectionLineShadow
        {
            get
            {
                return connectionLineShadow;
            }
            set
            {
                if (connectionLineShadow != value)
                {
                    connectionLineShadow = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        private static Color blockTypeName = Color.White;
        public static Color BlockTypeName
        {
            get
            {
                return blockTypeName;
            }
            set
            {
                if (blockTypeName != value)
                {
                    blockTypeName = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        private static Color blockTypeNameDark = Color.FromArgb(42, 42, 42);
        public static Color BlockTypeNameDark
        {
            get
            {
                return blockTypeNameDark;
            }
            set
            {
                if (blockTypeNameDark != value)
                {
                    blockTypeNameDark = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The inner call reads the int as packed ARGB, and the outer call replaces its alpha with
        /// 255, so the result is opaque whatever the packed alpha byte holds.
        /// </summary>
        private static Color blockErrorType = Color.FromArgb(255, Color.FromArgb(10498610));
        public static Color BlockErrorType
        {
            get
            {
                return blockErrorType;
            }
            set
            {
                if (blockErrorType != value)
                {
                    blockErrorType = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Built the same way as blockErrorType: a packed value with its alpha forced to 255.
        /// </summary>
        private static Color blockErrorTypeDark = Color.FromArgb(255, Color.FromArgb(11534336));
        public static Color BlockErrorTypeDark
        {
            get
            {
                return blockErrorTypeDark;
            }
            set
            {
                if (blockErrorTypeDark != value)
                {
                    blockErrorTypeDark = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Taken from SystemColors and exposed without a setter, so callers cannot override it.
        /// </summary>
        private static Color uninstantiatedBlockType = SystemColors.GradientInactiveCaption;
        public static Color UninstantiatedBlockType
        {
            get
            {
                return uninstantiatedBlockType;
            }
        }
        
        /// <summary>
        /// No setter, so the Changed event never concerns this color.
        /// </summary>
        private static Color executionMarker = Color.FromArgb(140, 220, 15);
        public static Color ExecutionMarker
        {
            get
            {
                return executionMarker;
            }
        }

        /// <summary>
        /// Settable like the connection colors; a change raises Changed, although no pen in
        /// EditorPens uses this color.
        /// </summary>
        private static Color watchText = Color.FromArgb(195, 215, 235);
        public static Color WatchText
        {
            get
            {
                return watchText;
            }
            set
            {
                if (watchText != value)
                {
                    watchText = value;
                    if (Changed != null)
                    {
                        Changed(null, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
