/*
 * Shows a "Workflow" label followed by one numbered button per Crumb, with arrow images between
 * them; each button's Tag carries its crumb's Tab. Clicking a button or calling ChangeTab checks
 * the matching buttons, unchecks the others and raises TabChanged. Rebuilding the strip through
 * AddCrumbs or RemoveCrumb selects the first crumb again and raises TabChanged for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.DeepLearning.SampleEditor
{
    public class Crumb
    {
        public Crumb(string name, Image image, Tab tab)
        {
            Name = name;
            Image = image;
            Tab = tab;
        }

        public string Name { get; set; }
        public Image Image { get; set; }

        public Tab Tab { get; set; }
    }

    public class BreadcrumbToolStrip : WelreVio.Controls.ToolStrip
    {
        private readonly List<Crumb> crumbs = new List<Crumb>();
        private ToolStripLabel toolLabel;

        public BreadcrumbToolStrip()
        {
            AutoSize = false;
            Height = 40;
            Stretch = true;
        }

        private void FillStrip()
        {
            Items.Clear();
            // The label is created once and reused across rebuilds after Items.Clear.
            if (toolLabel == null) 
            { 
                toolLabel = new ToolStripLabel();
                toolLabel.Text = Translator.Tr("Workflow");
                toolLabel.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
                toolLabel.AutoSize = false;
                toolLabel.Height = HighDPIHelper.Rescale(35);
                toolLabel.Width = HighDPIHelper.Rescale(80);
                toolLabel.TextAlign = ContentAlignment.MiddleLeft;
            }
            Items.Add(toolLabel);

            for (var j = 0; j < crumbs.Count; j++)
            {
                var crumb = crumbs[j];
                var button = new ToolStripButton();
                button.Image = crumb.Image;
                button.Text = $"{j + 1}. {crumb.Name}";
                button.Click += TabButtonClick;
                button.Tag = crumb.Tab;
                Items.Add(button);

                // Arrows go only between buttons, so n crumbs produce n - 1 arrows.
                if (j != crumbs.Count - 1)
                {
                    Items.Add(new ToolStripLabel
                    {
                        Image = Resources.next
                    });
                }

                //If first tab set it as activity one
                if (j == 0)
                {
                    // The event fires while the strip is still being filled, before the buttons
                    // for later crumbs exist.
                    TabChanged?.Invoke(crumb.Tab);
                    button.Checked = true;
                }
            }
        }

        private void TabButtonClick(object sender, EventArgs e)
        {
            ChangeTab((Tab)((ToolStripButton)sender).Tag);
        }

        public void AddCrumbs(params Crumb[] newCrumbs)
        {
            // Replaces the whole list rather than appending to it.
            crumbs.Clear();
            crumbs.AddRange(newCrumbs);
            FillStrip();
        }

        public void RemoveCrumb(int index)
        {
            // An index outside the list throws. The remaining crumbs are renumbered, and the first
            // one becomes active again.
            crumbs.RemoveAt(index);
            FillStrip();
        }

        public event Action<Tab> TabChanged;

        public void ChangeTab(Tab tab)
        {
            foreach (ToolStripButton button in Items.OfType<ToolStripButton>())
            {
                // Buttons are matched with ==. A tab not present in the strip leaves every button
                // unchecked, but the event is still raised.
                button.Checked = (Tab)button.Tag == tab;
            }

            TabChanged?.Invoke(tab);
        }
    }
}
