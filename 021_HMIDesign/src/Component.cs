/*
 * Lists designer components in a tool-strip combo box, each drawn with an icon and an indent.
 * ComponentComboItem wraps one sited component with its indent level and loads its icon only on
 * the first read of Image. ComponentsToolStripComboBox switches its inner ComboBox to fixed-height
 * owner drawing. For each ComponentComboItem it paints the background, then the indent, icon and
 * site name, then the focus rectangle.
 */
using System;
using System.Drawing;
using System.Linq;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using HMI.Design.Properties;
using ZENLEVIO.Common;

namespace HMI.Design
{
    internal class ComponentComboItem
    {
        private Component component;
        private Image image;
        private int indentLevel;

        /// <summary>
        /// Both null and unsited components are rejected here, because Name and ToString read
        /// Site.Name without a check.
        /// </summary>
        public ComponentComboItem(Component component, int indentLevel)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            if (component.Site == null)
            {
                throw new ArgumentException("Component not sited.");
            }

            this.component = component;
            image = null;
            this.indentLevel = indentLevel;
        }

         /// <summary>
         /// Looks up the component's ToolboxBitmapAttribute through TypeDescriptor and asks it for
         /// the image. Resources.Delete is the fallback when there is no attribute or it yields no
         /// image. Since image is never null afterwards, the lookup runs once per item.
         /// </summary>
         void InitImage()
        {
            if (image != null)
            {
                return;
            }
            ToolboxBitmapAttribute tba = TypeDescriptor.GetAttributes(component)[typeof(ToolboxBitmapAttribute)] as ToolboxBitmapAttribute;
            if (tba != null)
            {
                image = tba.GetImage(component);
            }
            if (image == null)
            {
                image = Resources.Delete;
            }
        }

        public string Name
        {
            get
            {
                return component.Site.Name;
            }
        }

        public Component Component
        {
            get
            {
                return component;
            }
        }

        public int IndentLevel
        {
            get
            {
                return indentLevel;
            }
        }

        public Image Image
        {
            get
            {
                if (image == null)
                {
                    InitImage();
                }
                return image;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <remarks>
    /// does not actually hook ToolStripComboBox events
    /// </remarks>
    internal class ComponentsToolStripComboBox: ToolStripComboBox
    {
        /// <summary>
        /// ImageSize is 16 scaled by RelativeDPI and truncated, so a factor of 1.5 gives 24 pixels.
        /// </summary>
        private static readonly int IndentSize = TallaRo.Controls.HighDPIHelper.Rescale(8);
        private static readonly int ImageSize = (int)(16 * TallaRo.Controls.HighDPIHelper.RelativeDPI);
        
         public ComponentsToolStripComboBox()
        {
            ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            ComboBox.DrawItem += DrawItem;
        }

        void DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < ComboBox.Items.Count)
            {
                ComponentComboItem item = ComboBox.Items[e.Index] as ComponentComboItem;
                if (item != null)
                {
                    Rectangle rectangle = e.Bounds;
                    // ComboBoxEdit is set when drawing the closed box's edit area. The indent
                    // applies only to rows in the open drop-down list, so the selected item sits
                    // flush in the edit area.
                    if ((e.State & DrawItemState.ComboBoxEdit) == 0)
                    {
                        if (item.IndentLevel > 0)
                        {
                            int indent = IndentSize * item.IndentLevel;
                            rectangle.X += indent;
                            rectangle.Width -= indent;
                        }
                    }
                    // The icon is centred vertically: with bounds 20 high and ImageSize 16 it is
                    // drawn 2 pixels below the top.
                    e.Graphics.DrawImage(item.Image, rectangle.X + 1, rectangle.Y + (rectangle.Height - ImageSize) / 2, ImageSize, ImageSize);
                    // The name starts 2 pixels right of the icon, and the width shrinks by the
                    // same amount.
                    rectangle.X += ImageSize + 2;
                    rectangle.Width -= ImageSize + 2;
                    TextRenderer.DrawText(e.Graphics, item.Name, e.Font, rectangle, e.ForeColor, e.BackColor, TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                }
            }
            e.DrawFocusRectangle();
        }
    }
}
