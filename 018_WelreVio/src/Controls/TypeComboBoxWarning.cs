/*
 * Extender provider that shows a warning image control while any registered TypeComboBox holds
 * visible, non-empty text that is not a valid type. Its tooltip lists each such text against
 * TargetName. Combo boxes join through the HasWarningIcon extender property or the Register and
 * Unregister methods. Each text change recomputes visibility at once and, when the box has a Type,
 * restarts a one-second timer that recomputes it again. The control starts hidden and paints a
 * resource image stretched over its client area.
 */
using ZENLEVIO.Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelreVio.Properties;

namespace WelreVio.Controls
{
    [ProvideProperty("HasWarningIcon", typeof(Control))]
    class TypeComboBoxWarning : Control, IExtenderProvider
    {
        private IContainer components;
        /// <summary>
        /// A set, so each combo box is held once and GetHasWarningIcon is a plain membership test.
        /// </summary>
        private HashSet<TypeComboBox> controls;
        private Timer warningTimer;
        private ToolTip tooltip;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public string TargetName { get; set; }

        public TypeComboBoxWarning()
        {
            components = new System.ComponentModel.Container();
            controls = new HashSet<TypeComboBox>();
            tooltip = new ToolTip(components);

            // The timer and tooltip are created in components, so Dispose releases them together.
            warningTimer = new Timer(components);
            warningTimer.Interval = 1000;
            warningTimer.Tick += warningTimer_Tick;

            SuspendLayout();

            Size = new Size(23, 23);
            Padding = new Padding(0);
            Visible = false;

            ResumeLayout(false);
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // ToArray takes a copy because UnregisterTypeComboBox removes from the set inside
                // the loop. Unhooking TextChanged stops the combo boxes from calling back into
                // this control afterwards.
                foreach (var c in controls.ToArray())
                {
                    this.UnregisterTypeComboBox(c);
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public bool CanExtend(object extendee)
        {
            return extendee is TypeComboBox;
        }

        private void UpdateVisibility()
        {
            // Any pending tick is dropped because the state is being computed now.
            warningTimer.Stop();

            if (controls.Any(c => !c.IsTypeValid && !string.IsNullOrEmpty(c.Text) && c.Visible))
            {
                var sb = new StringBuilder();
                var cnt = 0;
                foreach (var c in controls)
                {
                    // Same test as the Any check above, so every listed line matches a box that
                    // made the control visible.
                    if (c.IsTypeValid || string.IsNullOrEmpty(c.Text) || !c.Visible) continue;
                    // Breaks go only between entries. With two invalid boxes, cnt is 0 and then 1,
                    // so exactly one break is added.
                    if (cnt++ > 0) sb.AppendLine();
                    sb.AppendFormat(Translator.Tr("'{0}' is not a valid type name for {1}."), c.Text, this.TargetName);
                }
                tooltip.SetToolTip(this, sb.ToString());
                this.Visible = true;
            }
            else
            {
                this.Visible = false;
            }
        }

        void warningTimer_Tick(object sender, EventArgs e)
        {
            this.UpdateVisibility();
        }

        public void RegisterTypeComboBox(TypeComboBox control)
        {
            if (control == null)
                return;

            // Skipping boxes already in the set keeps TextChanged from being subscribed twice.
            if (!GetHasWarningIcon(control))
            {
                controls.Add(control);
                control.TextChanged += new System.EventHandler(control_TextChanged);
            }

        }

        public void UnregisterTypeComboBox(TypeComboBox control)
        {
            if (control == null)
                return;

            controls.Remove(control);
            // Removal works with a new delegate because delegates for the same method and target
            // compare equal.
            control.TextChanged -= new System.EventHandler(control_TextChanged);
        }

        public void SetHasWarningIcon(Control control, bool register)
        {
            if (register)
            {
                // The as cast turns a control that is not a TypeComboBox into null, which both
                // methods ignore.
                RegisterTypeComboBox(control as TypeComboBox);
            }
            else
            {
                UnregisterTypeComboBox(control as TypeComboBox);
            }
        }

        public bool GetHasWarningIcon(Control control)
        {
            return controls.Contains<Control>(control);
        }

        void control_TextChanged(object sender, EventArgs e)
        {
            var c = sender as TypeComboBox;

            UpdateVisibility();

            // Reset timer
            if (c.Type != null)
            {
                // Stopping before starting restarts the interval, so each text change pushes the
                // next tick a full second out.
                warningTimer.Stop();
                warningTimer.Start();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(Properties.Resources.warningTransparent, this.ClientRectangle);
            base.OnPaint(e);
        }
    }
}
