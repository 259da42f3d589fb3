/*
 * Keeps a context menu listing training classes, with the selected one checked, and raises
 * ClassSelected when an entry is clicked. UpdateContent rebuilds the entries each time. It first
 * disposes the images of the old entries, and Dispose does the same for the current ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using WelreVio.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal class ClassesMenu : IDisposable
    {
        public ContextMenuStrip Menu
        { 
            get { return classesMenu; }
        }

        public event Action<TrainingClass> ClassSelected;

        private readonly ContextMenuStrip classesMenu = new ContextMenuStrip();

        public ClassesMenu()
        {
            classesMenu.ShowImageMargin = true;
            classesMenu.ShowCheckMargin = true;
        }

        public void Dispose()
        {
            // Disposes each entry's image and clears the reference so a later pass cannot dispose
            // it twice. The entries stay in the menu.
            foreach(System.Windows.Forms.ToolStripItem item in classesMenu.Items)
            {
                if (item.Image != null)
                    item.Image.Dispose();
                item.Image = null;
            }
        }

        public void UpdateContent(TrainingClass selectedClass, List<TrainingClass> classes)
        {
            // dispose iamges used by classes before we remove the references
            foreach(System.Windows.Forms.ToolStripItem item in classesMenu.Items)
            {
                if (item.Image != null)
                    item.Image.Dispose();
                item.Image = null;
            }
            classesMenu.Items.Clear();

            foreach (var item in classes)
            {
                var newMenuItem = new ClassStripMenuItem(item);
                // Selection is matched by reference, not by name, so an equal-named copy is not
                // checked.
                newMenuItem.Checked = item == selectedClass;
                newMenuItem.Click += OnClassSelected;
                classesMenu.Items.Add(newMenuItem);
            }
        }

        private void OnClassSelected(object sender, EventArgs args)
        {
            // Clicks from anything other than a class entry, or from an entry without a class, are
            // ignored.
            if (!(sender is ClassStripMenuItem item))
                return;

            var @class = item.Class;
            if(@class == null) 
                return;

            ClassSelected?.Invoke(@class);
        }
    }
}
