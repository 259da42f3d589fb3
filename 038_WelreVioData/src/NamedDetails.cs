/*
 * Adds a caption text in front of the inherited value label and the copy and remove buttons. The
 * caption is yielded first in Elements, so ValueDetails.OnLayout places it at the left edge.
 * GetPreferredSize widens the base size by the caption's measured width.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Data
{
    internal class NamedDetails : ValueDetails
    {
        #region Constructors

        public NamedDetails(DataViewBase parentView)
            : base(parentView)
        {
            captionElement = new TextElement(this);
        }

        #endregion Constructors

        #region Properties

        public string Caption
        {
            get { return captionElement.Text; }
            set { captionElement.Text = value; }
        }

        protected override IEnumerable<DetailsElement> Elements
        {
            get
            {
                yield return captionElement;
                foreach (var e in base.Elements)
                {
                    yield return e;
                }
            }
        }

        #endregion Properties

        #region Methods

        public override Size GetPreferredSize()
        {
            if (IsDisposed || Disposing)
            {
                return Size.Empty;
            }
            
            Size size = base.GetPreferredSize();
            var captionSize = captionElement.GetPreferredSize();
            size.Width += captionSize.Width;
            // The base height already includes padding, so the caption height gets
            // Padding.Vertical added before the comparison. For example, a base of 20 and a
            // caption of 15 with padding 2 gives 19, so 20 is kept.
            size.Height = System.Math.Max(size.Height, captionSize.Height + Padding.Vertical);
            return size;
        }

        #endregion Methods

        #region Fields

        private TextElement captionElement;

        #endregion Fields
    }
}
