/*
 * Supplies the images the program editor draws for blocks. Filter icons come from the repository
 * item at the pixel size chosen by the canvas settings. Macrofilter and input/output block images
 * come from a fixed table keyed by size, type and public flag. Data-source icons are painted into
 * fresh bitmaps. BlockIconSize and IconSize read Canvas.Settings on every call, so the chosen size
 * follows setting changes without rebuilding the provider. Lookups build new MacrofilterIcon
 * values that match the static keys by value, and Dispose releases the table images and the
 * half-alpha ImageAttributes the provider owns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using TallaRo.Controls;
using TallaRo.ProgramEditor.Drawing;
using WelreVio;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Resources;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace WelreVio.Controls.ProgramEditor
{
    using ProgramEditorImages = WelreVio.Resources.ProgramEditor;

    public class IconProvider : IDisposable
    {
        /// <summary>
        /// Set on the first disposing call so that a second Dispose does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Pixel edge lengths for the four icon sizes, from the base values 48, 32, 24 and 16
        /// passed through HighDPIHelper.Rescale once at type initialisation; GetFilterInstanceIcon
        /// compares BlockIconSize.Width against them to pick an icon.
        /// </summary>
        public static readonly int LargeIconSize = HighDPIHelper.Rescale(48);
        public static readonly int MediumIconSize = HighDPIHelper.Rescale(32);
        public static readonly int SmallIconSize = HighDPIHelper.Rescale(24);
        public static readonly int TinyIconSize = HighDPIHelper.Rescale(16);

        /// <summary>
        /// Attributes whose colour matrix halves alpha, for drawing an image at half opacity; null
        /// after Dispose.
        /// </summary>
        public ImageAttributes BlendedImageAttributes { get; private set; }

        internal IProgramCanvas Canvas { get; }

        /// <summary>
        /// Square pixel size of block icons. The Full view uses one step smaller than the setting:
        /// Small gives TinyIconSize, Large gives MediumIconSize and any other value gives
        /// SmallIconSize. Other views give SmallIconSize, LargeIconSize or MediumIconSize for the
        /// same three cases. For example, a Medium setting yields 24 unscaled pixels in Full view
        /// and 32 otherwise.
        /// </summary>
        public Size BlockIconSize
        {
            get
            {
                if (Canvas.Settings.EditorViewType == EditorViewType.Full)
                {
                    switch (Canvas.Settings.FilterIconSize)
                    {
                        case FilterIconSize.Small:
                            return new Size(TinyIconSize, TinyIconSize);
                        case FilterIconSize.Large:
                            return new Size(MediumIconSize, MediumIconSize);
                        // Any setting other than Small or Large lands here, Medium and Tiny
                        // included.
                        default:
                            return new Size(SmallIconSize, SmallIconSize);
                    }
                }
                switch (Canvas.Settings.FilterIconSize)
                {
                    case FilterIconSize.Small:
                        return new Size(SmallIconSize, SmallIconSize);
                    case FilterIconSize.Large:
                        return new Size(LargeIconSize, LargeIconSize);
                    default:
                        return new Size(MediumIconSize, MediumIconSize);
                }
            }
        }

        /// <summary>
        /// Same size choice as BlockIconSize but expressed as a FilterIconSize, used to build
        /// MacrofilterIcon keys. In Full view, Small, Large and anything else become Tiny, Medium
        /// and Small.
        /// </summary>
        private FilterIconSize IconSize
        {
            get
            {
                if (Canvas.Settings.EditorViewType == EditorViewType.Full)
                {
                    switch (Canvas.Settings.FilterIconSize)
                    {
                        case FilterIconSize.Small:
                            return FilterIconSize.Tiny;
                        case FilterIconSize.Large:
                            return FilterIconSize.Medium;
                        default:
                            return FilterIconSize.Small;
                    }
                }
                // Outside Full view the setting itself is the key size, so a Tiny setting gives
                // Tiny keys here.
                return Canvas.Settings.FilterIconSize;
            }
        }

        /// <summary>
        /// Keeps the canvas whose settings drive every size lookup; Dispose releases the attributes
        /// and table images created with the provider.
        /// </summary>
        internal IconProvider(IProgramCanvas canvas)
        {
            Canvas = canvas;
            BlendedImageAttributes = new ImageAttributes();
            // A new ColorMatrix is the identity, so setting only Matrix33 scales alpha by 0.5 and
            // leaves the colour channels unchanged.
            BlendedImageAttributes.SetColorMatrix(new ColorMatrix {Matrix33 = 0.5f});
        }

        /// <summary>
        /// Image for a macrofilter input/output block at the current IconSize. Previous and next
        /// registers map to the RegisterInputs and RegisterOutputs icon types. Keys built here take
        /// the constructor's default public flag of true, matching the public table entries.
        /// </summary>
        internal Image GetMacrofilterIOBlockIcon(MacrofilterBlockType type)
        {
            switch (type)
            {
                case MacrofilterBlockType.StartPorts:
                    return GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.StartPorts));
                case MacrofilterBlockType.EndPorts:
                    return GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.EndPorts));
                case MacrofilterBlockType.Inputs:
                    return GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.Inputs));
                case MacrofilterBlockType.PrevRegisters:
                    return GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.RegisterInputs));
                case MacrofilterBlockType.NextRegisters:
                    return GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.RegisterOutputs));
                case MacrofilterBlockType.Outputs:
                    return GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.Outputs));
                // Block types without a case get the generic arrow image instead of a table
                // lookup.
                default:
                    return ProgramEditorImages.arrow_filter;
            }
        }

        #region Icon definitions

        /// <summary>
        /// Static keys for the image table, one per size for each icon type: the suffixes 16, 24,
        /// 32 and 48 pair with Tiny, Small, Medium and Large. Because these are structs compared by
        /// value, any equal MacrofilterIcon built elsewhere finds the same entry.
        /// </summary>
        public static MacrofilterIcon Task16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Task, true);

        public static MacrofilterIcon Task24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Task, true);

        public static MacrofilterIcon Task32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Task, true);

        public static MacrofilterIcon Task48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Task, true);


        public static MacrofilterIcon BackgroundTask16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.BackgroundTask, true);

        public static MacrofilterIcon BackgroundTask24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.BackgroundTask, true);

        public static MacrofilterIcon BackgroundTask32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.BackgroundTask, true);

        public static MacrofilterIcon BackgroundTask48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.BackgroundTask, true);


        public static MacrofilterIcon Step16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Step, true);

        public static MacrofilterIcon Step24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Step, true);

        public static MacrofilterIcon Step32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Step, true);

        public static MacrofilterIcon Step48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Step, true);


        public static MacrofilterIcon Variant16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Variant, true);

        public static MacrofilterIcon Variant24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Variant, true);

        public static MacrofilterIcon Variant32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Variant, true);

        public static MacrofilterIcon Variant48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Variant, true);


        /// <summary>
        /// Task, background task, step and variant keys with the public flag false; the table maps
        /// them to the locked images.
        /// </summary>
        public static MacrofilterIcon TaskPrivate16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Task, false);

        public static MacrofilterIcon TaskPrivate24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Task, false);

        public static MacrofilterIcon TaskPrivate32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Task, false);

        public static MacrofilterIcon TaskPrivate48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Task, false);


        public static MacrofilterIcon BackgroundTaskPrivate16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.BackgroundTask, false);

        public static MacrofilterIcon BackgroundTaskPrivate24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.BackgroundTask, false);

        public static MacrofilterIcon BackgroundTaskPrivate32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.BackgroundTask, false);

        public static MacrofilterIcon BackgroundTaskPrivate48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.BackgroundTask, false);


        public static MacrofilterIcon StepPrivate16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Step, false);

        public static MacrofilterIcon StepPrivate24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Step, false);

        public static MacrofilterIcon StepPrivate32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Step, false);

        public static MacrofilterIcon StepPrivate48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Step, false);


        public static MacrofilterIcon VariantPrivate16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Variant, false);

        public static MacrofilterIcon VariantPrivate24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Variant, false);

        public static MacrofilterIcon VariantPrivate32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Variant, false);

        public static MacrofilterIcon VariantPrivate48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Variant, false);


        /// <summary>
        /// Input, output and register keys exist only in public form, so a non-public key of these
        /// types has no table entry and resolves to the unknown-filter image.
        /// </summary>
        public static MacrofilterIcon Inputs16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Inputs, true);

        public static MacrofilterIcon Inputs24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Inputs, true);

        public static MacrofilterIcon Inputs32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Inputs, true);

        public static MacrofilterIcon Inputs48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Inputs, true);


        public static MacrofilterIcon Outputs16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.Outputs, true);

        public static MacrofilterIcon Outputs24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.Outputs, true);

        public static MacrofilterIcon Outputs32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.Outputs, true);

        public static MacrofilterIcon Outputs48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.Outputs, true);


        public static MacrofilterIcon RegisterInputs16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.RegisterInputs, true);

        public static MacrofilterIcon RegisterInputs24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.RegisterInputs, true);

        public static MacrofilterIcon RegisterInputs32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.RegisterInputs, true);

        public static MacrofilterIcon RegisterInputs48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.RegisterInputs, true);


        public static MacrofilterIcon RegisterOutputs16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.RegisterOutputs, true);

        public static MacrofilterIcon RegisterOutputs24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.RegisterOutputs, true);

        public static MacrofilterIcon RegisterOutputs32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.RegisterOutputs, true);

        public static MacrofilterIcon RegisterOutputs48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.RegisterOutputs, true);


        public static MacrofilterIcon StartPorts16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.StartPorts, true);

        public static MacrofilterIcon StartPorts24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.StartPorts, true);

        public static MacrofilterIcon StartPorts32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.StartPorts, true);

        public static MacrofilterIcon StartPorts48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.StartPorts, true);


        public static MacrofilterIcon EndPorts16
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Tiny, MacrofilterIconType.EndPorts, true);

        public static MacrofilterIcon EndPorts24
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Small, MacrofilterIconType.EndPorts, true);

        public static MacrofilterIcon EndPorts32
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Medium, MacrofilterIconType.EndPorts, true);

        public static MacrofilterIcon EndPorts48
        {
            get;

        } = new MacrofilterIcon(FilterIconSize.Large, MacrofilterIconType.EndPorts, true);

        #endregion

        /// <summary>
        /// Per-instance table from key to image, filled from the resources. It has 48 entries: 32
        /// for the four macrofilter types in public and private form, and 16 for the four
        /// input/output block types. StartPorts and EndPorts keys have no entry, so they resolve to
        /// the unknown-filter image.
        /// </summary>
        private readonly Dictionary<MacrofilterIcon, Image> macrofilterIcons = new Dictionary<MacrofilterIcon, Image>
        {
            { Task16, ProgramEditorImages.macro_task_16px},
            { Task24, ProgramEditorImages.macro_task_24px},
            { Task32, ProgramEditorImages.macro_task_32px},
            { Task48, ProgramEditorImages.macro_task_48px},
            { BackgroundTask16, ProgramEditorImages.macro_background_task_16px },
            { BackgroundTask24, ProgramEditorImages.macro_background_task_24px },
            { BackgroundTask32, ProgramEditorImages.macro_background_task_32px },
            { BackgroundTask48, ProgramEditorImages.macro_background_task_48px },
            { Step16, ProgramEditorImages.macro_step_16px},
            { Step24, ProgramEditorImages.macro_step_24px},
            { Step32, ProgramEditorImages.macro_step_32px},
            { Step48, ProgramEditorImages.macro_step_48px},
            { Variant16, ProgramEditorImages.macro_variant_16px},
            { Variant24, ProgramEditorImages.macro_variant_24px},
            { Variant32, ProgramEditorImages.macro_variant_32px},
            { Variant48, ProgramEditorImages.macro_variant_48px},

            { TaskPrivate16, ProgramEditorImages.macro_task_locked_16px},
            { TaskPrivate24, ProgramEditorImages.macro_task_locked_24px},
            { TaskPrivate32, ProgramEditorImages.macro_task_locked_32px},
            { TaskPrivate48, ProgramEditorImages.macro_task_locked_48px},
            { BackgroundTaskPrivate16, ProgramEditorImages.macro_background_task_locked_16px },
            { BackgroundTaskPrivate24, ProgramEditorImages.macro_background_task_locked_24px },
            { BackgroundTaskPrivate32, ProgramEditorImages.macro_background_task_locked_32px },
            { BackgroundTaskPrivate48, ProgramEditorImages.macro_background_task_locked_48px },
            { StepPrivate16, ProgramEditorImages.macro_step_locked_16px},
            { StepPrivate24, ProgramEditorImages.macro_step_locked_24px},
            { StepPrivate32, ProgramEditorImages.macro_step_locked_32px},
            { StepPrivate48, ProgramEditorImages.macro_step_locked_48px},
            { VariantPrivate16, ProgramEditorImages.macro_variant_locked_16px},
            { VariantPrivate24, ProgramEditorImages.macro_variant_locked_24px},
            { VariantPrivate32, ProgramEditorImages.macro_variant_locked_32px},
            { VariantPrivate48, ProgramEditorImages.macro_variant_locked_48px},

            { Inputs16, ProgramEditorImages.macrofilter_inputs_16px },
            { Inputs24, ProgramEditorImages.macrofilter_inputs_24px },
            { Inputs32, ProgramEditorImages.macrofilter_inputs_32px },
            { Inputs48, ProgramEditorImages.macrofilter_inputs_48px },
            { Outputs16, ProgramEditorImages.macrofilter_outputs_16px },
            { Outputs24, ProgramEditorImages.macrofilter_outputs_24px },
            { Outputs32, ProgramEditorImages.macrofilter_outputs_32px },
            { Outputs48, ProgramEditorImages.macrofilter_outputs_48px },
            { RegisterInputs16, ProgramEditorImages.prev_registers_16px },
            { RegisterInputs24, ProgramEditorImages.prev_registers_24px },
            { RegisterInputs32, ProgramEditorImages.prev_registers_32px },
            { RegisterInputs48, ProgramEditorImages.prev_registers_48px },
            { RegisterOutputs16, ProgramEditorImages.next_registers_16px },
            { RegisterOutputs24, ProgramEditorImages.next_registers_24px },
            { RegisterOutputs32, ProgramEditorImages.next_registers_32px },
            { RegisterOutputs48, ProgramEditorImages.next_registers_48px }
        };

        /// <summary>
        /// Resolves the icon through the instance's FilterType, so filterInstance must not be null.
        /// </summary>
        public Image GetFilterInstanceIcon(FilterInstance filterInstance)
        {
            return GetFilterInstanceIcon(filterInstance.FilterType);
        }

        /// <summary>
        /// Picks the repository item's own icon for the current block size, otherwise a default
        /// chosen by filter kind. Only the icon matching BlockIconSize.Width is tried: with width
        /// 24 and a null Icon24, the method goes to the defaults even when Icon16 or Icon32 is set.
        /// </summary>
        public Image GetFilterInstanceIcon(IRepoItem filterType)
        {
            if (BlockIconSize.Width == TinyIconSize)
            {
                if (filterType.Icon16 != null)
                {
                    return filterType.Icon16;
                }
            }
            else if (BlockIconSize.Width == SmallIconSize)
            {
                if (filterType.Icon24 != null)
                {
                    return filterType.Icon24;
                }
            }
            else if (BlockIconSize.Width == MediumIconSize)
            {
                if (filterType.Icon32 != null)
                {
                    return filterType.Icon32;
                }
            }
            else if (filterType.Icon48 != null)
            {
                return filterType.Icon48;
            }
            // The default stays null for any path below that assigns nothing, and the final check
            // turns that into the unknown-filter image.
            Image defaultFilterIcon = null;
            switch (filterType.FilterKind)
            {
                case FilterKind.MacroFilter:
                    // A MacroFilter kind whose item is not a Macrofilter leaves the default null.
                    var macrofilter = filterType as Macrofilter;
                    if (macrofilter != null)
                    {
                        switch (macrofilter.Structure)
                        {
                            case MacroStructure.Step:
                                defaultFilterIcon = GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.Step));
                                break;
                            case MacroStructure.Task:
                                // Tasks with IsWorkerTask set use the background-task image. These
                                // keys take the default public flag, so this path picks only the
                                // unlocked images.
                                defaultFilterIcon = macrofilter.IsWorkerTask ?
                                    GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.BackgroundTask)) :
                                    GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.Task));
                                break;
                            case MacroStructure.VariantStep:
                                defaultFilterIcon = GetMacrofilterIcon(new MacrofilterIcon(IconSize, MacrofilterIconType.Variant));
                                break;
                        }
                    }
                    break;
                // Native, unknown and queue-access kinds share the arrow image; any other kind
                // falls through to the unknown-filter image.
                case FilterKind.NativeFilter:
                case FilterKind.UnknownFilter:
                case FilterKind.QueueAccessBlock:
                    defaultFilterIcon = ProgramEditorImages.arrow_filter;
                    break;
            }
            if (defaultFilterIcon == null)
            {
                defaultFilterIcon = ProgramEditorImages.unknown_filter;
            }
            return defaultFilterIcon;
        }

        /// <summary>
        /// Returns the table image for an equal key, or the unknown-filter image when none exists.
        /// After Dispose every key misses, because the table has been cleared. The returned image
        /// belongs to the provider, which disposes it in Dispose.
        /// </summary>
        public Image GetMacrofilterIcon(MacrofilterIcon icon)
        {
            if (macrofilterIcons.ContainsKey(icon))
            {
                return macrofilterIcons[icon];
            }
            return ProgramEditorImages.unknown_filter;
        }

        /// <summary>
        /// Paints a data-source marker, coloured by colorProvider for the port, into a new
        /// transparent bitmap the size of iconRect; the caller owns the returned bitmap.
        /// </summary>
        public static Image GetDataSourceIcon(ILabelablePort labelablePort, Rectangle iconRect, DataSourceColorProvider colorProvider)
        {
            var b = new Bitmap(iconRect.Width, iconRect.Height);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Transparent);

                // Shrinks the painting area by a quarter of each dimension on every side, leaving
                // the middle half: a 32×32 rectangle at the origin becomes 16×16 at (8, 8).
                // Rectangle is a value type, so the caller's rectangle is not changed.
                iconRect.Inflate(-iconRect.Width / 4, -iconRect.Height / 4);
                PortPainter.PaintDataSourceIcon(labelablePort, iconRect, g, colorProvider.GetLabelColor(labelablePort), HighDPIHelper.Rescale(8));
            }
            return b;
        }

        #region IDisposable Members

        /// <summary>
        /// Entry point of the dispose pattern; repeated calls do nothing after the first because of
        /// the disposed flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        private void Dispose(bool disposing)
        {
            // Only the disposing path releases anything, and the flag is set first so that later
            // calls skip the body.
            if (disposing && !disposed)
            {
                disposed = true;

                if (BlendedImageAttributes != null)
                {
                    BlendedImageAttributes.Dispose();
                }
                BlendedImageAttributes = null;

                // Every table image is disposed, so images handed out earlier by
                // GetMacrofilterIcon, GetMacrofilterIOBlockIcon or GetFilterInstanceIcon become
                // unusable. Clearing the table then makes later lookups return the unknown-filter
                // image.
                foreach (var normalImage in macrofilterIcons)
                {
                    normalImage.Value.Dispose();
                }
                macrofilterIcons.Clear();
            }
        }
        #endregion
    }
    /// <summary>
    /// Value key for the macrofilter image table, made of size, icon type and public flag.
    /// </summary>
    public struct MacrofilterIcon : IEquatable<MacrofilterIcon>
    {
        public FilterIconSize Size { get; }

        public MacrofilterIconType Type { get; }

        public bool Public { get; }

        /// <summary>
        /// Keys are equal only when all three parts match, so public and private Task keys at Tiny
        /// are separate entries.
        /// </summary>
        public bool Equals(MacrofilterIcon other)
        {
            return Size == other.Size && Type == other.Type && Public == other.Public;
        }

        public override bool Equals(object obj)
        {
            if (obj is MacrofilterIcon)
            {
                MacrofilterIcon icon = (MacrofilterIcon)obj;
                return Equals(icon);
            }
            return false;
        }

        /// <summary>
        /// Hashes the type alone, which agrees with Equals because equal keys share a type; entries
        /// of one type share a hash and are told apart by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }

        /// <summary>
        /// Same text for every key; it carries no size or type.
        /// </summary>
        public override string ToString()
        {
            return "MacrofilterIcon";
        }

        /// <summary>
        /// Chains to the parameterless struct constructor so every field starts at its default
        /// before the auto-properties are assigned. The public flag defaults to true, which is what
        /// lookups built without it rely on.
        /// </summary>
        public MacrofilterIcon(FilterIconSize size, MacrofilterIconType type, bool @public = true) : this()
        {
            Size = size;
            Type = type;
            Public = @public;
        }
    }
}
