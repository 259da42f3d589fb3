/*
 * Shows one repository item as a tile labelled by either its name or its group option text, with a
 * larger layout when description icons are shown. Painting adds a user-level badge for items above
 * the configured level. A left-button drag on a selected tile raises ItemDragStarted once per
 * hover, carrying the item in a DataObject.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelreVio.Repository;
using WelreVio.Properties;

namespace WelreVio.Toolbox
{
    public class FilterOptionListViewElement : ListViewElement
    {
        private readonly IRepoItem item;
        public IRepoItem Item => item;
        /// <summary>
        /// Hides the base member; FilterOptionListView subscribes to this field to relay drags.
        /// </summary>
        public new System.Action<DataObject> ItemDragStarted;

        /// <summary>
        /// The label is item.Name when useNames is true or the option text is empty, otherwise
        /// Group.Option; description selects the 72-pixel layout.
        /// </summary>
        public FilterOptionListViewElement( ListView parent, IRepoItem item, bool useNames, Image img, bool description, bool noLite) :
            base( parent, useNames || string.IsNullOrEmpty( item.Group.Option ) ? item.Name : item.Group.Option, img, noLite )
        {
            if ( description )
            {
                ImageWidth = ImageHeight = 72;
                TextWidth  = 95;
            }
            else
            {
                ImageWidth = ImageHeight = 54;
                TextWidth  = 85;
                TextHeight = 90;
                Padding    = 4;
            }

            this.item = item;
        }

        public override void OnPaint( PaintEventArgs e, Rectangle parentBounds )
        {
            base.OnPaint( e, parentBounds );

            if ( (int)item.UserLevel > (int)AVSSettings.Instance.UserLevel )
            {
                // Advanced items get the user image; any other level above the setting gets
                // user_blue.
                var img = item.UserLevel == UserLevel.Advanced ? Properties.Resources.user : Properties.Resources.user_blue;
                
                // The badge is inset by half the gap between text and image widths, e.g. (95 - 72)
                // / 2 = 11 pixels in the description layout.
                var rect = new Rectangle( Bounds.X + ( TextWidth-ImageWidth ) / 2, Bounds.Y + 2 + Padding, img.Width, img.Height);
                e.Graphics.FillRectangle( new SolidBrush(Color.FromArgb(190,255,255,255)), rect );
                e.Graphics.DrawRectangle( new Pen(Color.FromArgb(128, Color.Black)), rect );
                e.Graphics.DrawImage( img, rect );
            }
        }
        /// <summary>
        /// Limits drag events to one per hover; cleared when the mouse leaves.
        /// </summary>
        bool dragStarted = false;
        public override void OnMouseLeave( MouseEventArgs e )
        {
            dragStarted = false;
            base.OnMouseLeave( e );
        }
        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Selected || e.Button != MouseButtons.Left) return;

            if (dragStarted == false)
            {
                ItemDragStarted?.Invoke( CreateDragAndDropData() );
                dragStarted = true;
            }
        }


        private DataObject CreateDragAndDropData()
        {
            var data = new DataObject();
            // Keyed by the IRepoItem type, so a drop target reads the item back with that type.
            data.SetData( typeof( IRepoItem ), item );
            return data;
        }
    }
}
