using System;
using System.Windows.Forms;

using ZENLEVIO.Common;


namespace WelreVio.Data
{
	/// <summary>
	/// UserControl for visualization settings of profile 2D view.
	/// </summary>
	public partial class Profile2DVisualizationSettingsControl : UserControl, ITranslatableControl
	{
		#region Constructor.

		/// <summary>
		/// Constructor.
		/// </summary>
		public Profile2DVisualizationSettingsControl()
		{
			InitializeComponent();

			// Registers this control with the translator, which is what later drives Retranslate;
			// registration happens after InitializeComponent so the labels being retranslated
			// already exist.
			Translator.RegisterTranslation(this);
		}

        /// <summary>
        /// Retranslate the user control.
        /// </summary>
        public void Retranslate()
        {
            labelChannel.Text = Translator.Tr("Channel:");

            radioButtonColorFromImage.Text = Translator.Tr("Colors from image");
            radioButtonColorPredefined.Text = Translator.Tr("Predefined colors");

            labelTransparency.Text = Translator.Tr("Transparency:");
            checkBoxUseNagatedImage.Text = Translator.Tr("Use negated image");
            labelRotation.Text = Translator.Tr("Rotation:");

            // The channel items are translated strings, so the list is rebuilt; the current index
            // is kept if still in range, which raises SelectedChannelChanged.
            RefillComboBoxChannel();
        }

		#endregion // Constructor.
		

		#region Properties for changing sliders.

		#region Rotation.
		/// <summary>
		/// Get or set "Rotation" value.
		/// </summary>
		/// <remarks> It leads calling value changed event. </remarks>
		public int Rotation
		{
			get
			{
				return trackBarRotation.Value;
			}
			set
			{
				// TrackBar throws ArgumentOutOfRangeException outside 0..90; setting Value in code
				// raises neither Scroll nor MouseUp, so RotationValueChanged does not fire here.
				trackBarRotation.Value = value;
			}
		}
		
		/// <summary>
		/// Event for changing "Rotation" value.
		/// </summary>
		public event EventHandler<MouseButtonInfoEventArgs> RotationValueChanged;

		/// <summary>
		/// Event arguments with additional field about mouse button information.
		/// </summary>
		public class MouseButtonInfoEventArgs : EventArgs
		{
			/// <summary>
			/// True while the left button is still held during a drag, so listeners can defer
			/// expensive work until the final event from MouseUp, which always sends false.
			/// </summary>
			public bool MouseButtonIsDown;
		}

        /// <summary>
        /// Property to set and get value of UseNegatedImage checkbox.
        /// Is equal to chceckbox checked property.
        /// </summary>
        public bool UseNegatedImage
        {
            get 
            {
                return this.checkBoxUseNagatedImage.Checked;
            }
            set 
            {
                this.checkBoxUseNagatedImage.Checked = value;
            }
        }

        public event EventHandler UseNegatedImageValueChanged;

        /// <summary>
        /// Value pf property UseColorsFromImage is equal to value of radio button on the left from UI.
        /// </summary>
        public bool UseColorsFromImage
        {
            get 
            {
                return this.radioButtonColorFromImage.Checked;
            }
            set 
            {
                // Setting false only unchecks this button; the sibling in panelColors is not
                // checked automatically, so both can end up unchecked.
                this.radioButtonColorFromImage.Checked = value;
            }
        }

        public event EventHandler UseColorsFromImageValueChanged;

        private void radioButtonColorFromImage_CheckedChanged(object sender, EventArgs e)
        {
            // Fires for both the uncheck and the check of this radio button, so one user switch
            // can raise the event once; the predefined button has no handler.
            if (this.UseColorsFromImageValueChanged != null)
                this.UseColorsFromImageValueChanged(this, e);
        }
		#endregion // Rotation.
		

		#region Channel.
		/// <summary>
		/// Get or set "Channels count" value.
		/// </summary>
		/// <remarks> It leads to clearing current selected channel value. </remarks>
		public int ChannelsCount
		{
			get
			{
				return channelsCount;
			}
			set
			{
				// No range check: zero or negative leaves an empty list, and the index-0 selection
				// that follows then throws.
				channelsCount = value;
				RefillComboBoxChannel();
			}
		}
		/// <summary>
		/// With the default of one channel the list holds only "Channel 1"; "Average" at index 0
		/// appears only for two or more channels.
		/// </summary>
		int channelsCount = 1;

		/// <summary>
		/// Refill "Channel" combo box.
		/// </summary>
		/// <remarks> It leads calling selected channel value changed event. </remarks>
		void RefillComboBoxChannel()
		{
			// Get index of last selected channel.
			int selectedIndex = comboBoxChannel.SelectedIndex;

			// Remove all items.
			comboBoxChannel.Items.Clear();

			// If there are two or more channels, add item "Average".
			if (channelsCount > 1)
				comboBoxChannel.Items.Add(Translator.Tr("Average"));
			
			// Add the rest of items.
			for (int i = 0; i < channelsCount; ++ i)
				comboBoxChannel.Items.Add(Translator.Tr("Channel") + " " + (i + 1));

			// Update selected channel.
			if (( selectedIndex >= 0 ) && ( selectedIndex < comboBoxChannel.Items.Count ))
				comboBoxChannel.SelectedIndex = selectedIndex;
			// No valid channel was selected, we choose defaultly the first possible channel.
			else 
				comboBoxChannel.SelectedIndex = 0;
		}

		/// <summary>
		/// Event for changing selection in "Channel" combo box.
		/// </summary>
		public event EventHandler SelectedChannelChanged;

		/// <summary>
		/// Get selected channel.
		/// </summary>
		public int SelectedChannel
		{
			get
			{
				return comboBoxChannel.SelectedIndex;
			}
		}
		#endregion // Channel.
		

		#region Transparency.
		/// <summary>
		/// Event for changing transparency value.
		/// </summary>
		public event EventHandler TransparencyChanged;

		/// <summary>
		/// Get or set transparency value.
		/// </summary>
		/// <remarks> It leads calling transparency changed event. </remarks>
		public int Transparency
		{
			get
			{
				return trackBarTransparency.Value;
			}
			set
			{
				// Range is 0..6 with LargeChange 1; the change event is hooked to ValueChanged, so
				// code assignments raise TransparencyChanged too.
				trackBarTransparency.Value = value;
			}
		}
		#endregion // Transparency.

        #endregion // Properties for changing sliders.

        #region Events from UI.


        private void checkBoxUseNagatedImage_CheckedChanged(object sender, EventArgs e)
        {
            if (this.UseNegatedImageValueChanged != null)
                this.UseNegatedImageValueChanged(this, e);
        }
        
        /// <summary>
		/// Track bar "Rotation" value changed.
		/// </summary>
		private void trackBarRotation_Scroll(object sender, EventArgs e)
		{
			// Notify user about this event.
			if ( RotationValueChanged != null )
				RotationValueChanged(this, new MouseButtonInfoEventArgs { MouseButtonIsDown = MouseButtons.HasFlag(MouseButtons.Left) });
		}

		/// <summary>
		/// Combo box "Channel" value changed.
		/// </summary>
		private void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Notify user about this event.
			if ( SelectedChannelChanged != null )
				SelectedChannelChanged(this, e);
		}

		/// <summary>
		/// Track bar "Transparency" value changed.
		/// </summary>
		private void trackBarTransparency_ValueChanged(object sender, EventArgs e)
		{
			// Notify user about this event.
			if ( TransparencyChanged != null )
				TransparencyChanged(this, e);
		}
        
		/// <summary>
		/// On mouse happens after mouse up for mouse button.
        /// On this moment expected changed value on slider position.
		/// </summary>
		private void trackBarRotation_MouseUp(object sender, MouseEventArgs e)
		{
			// Notify user about this event.
			if ( RotationValueChanged != null )
				RotationValueChanged(this, new MouseButtonInfoEventArgs { MouseButtonIsDown = false });
        }


        #endregion // Events from UI.
    }


    #region Class VerticalLabel

    class VerticalLabel : Control
    {
        public VerticalLabel()
        {
            // UserPaint with double buffering means OnPaint draws everything, without flicker.
            SetStyle(
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.DoubleBuffer |
              ControlStyles.UserPaint, true);

            UpdateStyles();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Brush BrushBackground = new System.Drawing.SolidBrush(BackColor);
            System.Drawing.Brush BrushForeground = new System.Drawing.SolidBrush(ForeColor);
            e.Graphics.FillRectangle(BrushBackground, ClientRectangle);

            // Shifts the origin to the right edge and centres the text vertically, since after the
            // 90-degree turn the text width runs along the height. Example: height 100, text width
            // 40 gives offset 30.
            e.Graphics.TranslateTransform(Width, (ClientRectangle.Height - e.Graphics.MeasureString(Text, Font).Width) / 2);
            e.Graphics.RotateTransform(90);
            e.Graphics.DrawString(Text, Font, BrushForeground, 0, 0);
            // Restores the transform so later painting on this Graphics is not rotated.
            e.Graphics.ResetTransform();

            BrushBackground.Dispose();
            BrushForeground.Dispose();
        }

    }

#endregion // Class VerticalLabel.
}

#pragma warning restore 1591
