/*
 * Puts a split toolbar button around the post-processing choices: the drop-down lists every method
 * with its icon, and pressing the main part of the button steps on to the next method. The item at
 * each index stands for the enum value with that number, which holds because the items are added
 * in the order of the tip dictionary. Every path that changes the choice goes through
 * SetCurrentMethod, and the event is raised only when the value really changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace ZENLEVIO.Controls
{
    public class PostProcessingMethodSelectorToolStripButton : ToolStripSplitButton, ITranslatableControl
    {
        /// <summary>
        /// Both fields start as references to the helper's shared dictionaries; Retranslate later
        /// points tipDictionary at the rebuilt one.
        /// </summary>
        Dictionary<PostProcessingMethod, string> tipDictionary = PostProcessingHelper.PostProcessingTipDictionary;
        Dictionary<PostProcessingMethod, Bitmap> imageDictionary = PostProcessingHelper.PostProcessingImageDictionary;

        public event Action SelectedMethodChanged;

        public PostProcessingMethod SelectedMethod { get; private set; }
        public string SelectedMethodTip => tipDictionary[SelectedMethod];
        public Bitmap SelectedMethodImage => imageDictionary[SelectedMethod];

        /// <summary>
        /// Retranslate must run before InitializeDropDown so that the item texts come from the
        /// current translation.
        /// </summary>
        public PostProcessingMethodSelectorToolStripButton()
        {
            InitializeComponents();
            Retranslate();
            InitializeDropDown();
        }

        public PostProcessingMethodSelectorToolStripButton(PostProcessingMethod initialMethod)
            : this()
        {
            SetCurrentMethod(initialMethod);
        }

        public void Retranslate()
        {
            PostProcessingHelper.Retranslate();
            Text = PostProcessingHelper.PostProcessingTip;
            tipDictionary = PostProcessingHelper.PostProcessingTipDictionary;
        }

        void InitializeComponents()
        {
            DisplayStyle = ToolStripItemDisplayStyle.Image;
            Image = imageDictionary[PostProcessingMethod.None];
            Click += (s, e) =>
            {
                // A press on the arrow only opens the list and must not also move the selection.
                if (DropDownButtonPressed) return;

                ToolStripMenuItem checkedItem = DropDownItems
                    .OfType<ToolStripMenuItem>()
                    .FirstOrDefault(p => p.Checked);
                if (checkedItem == null) return;

                // Steps on to the next item and wraps around; with eight items, a checked item at
                // index 7 gives 8, which equals the item count and so becomes 0 (None).
                int index = DropDownItems.IndexOf(checkedItem) + 1;
                if (index == DropDownItems.Count) index = 0;

                SetCurrentMethod((PostProcessingMethod)index);
            };
            ZENLEVIO.Common.Translator.RegisterTranslation(this);
        }

        void InitializeDropDown()
        {
            foreach (var pair in tipDictionary)
            {
                var item = new ToolStripMenuItem
                {
                    Text = pair.Value,
                    Image = imageDictionary[pair.Key],
                    Checked = (pair.Key == SelectedMethod),
                    Tag = pair.Key
                };
                item.Click += (sender, args) =>
                {
                    object tag = (sender as ToolStripMenuItem)?.Tag;
                    if(tag != null)
                        SetCurrentMethod((PostProcessingMethod)tag);
                };
                DropDownItems.Add(item);
            }
            // SelectedMethod is still None (0) at this point, so this sets the icon and checks the
            // first item without raising the event.
            SetCurrentMethod(SelectedMethod);
        }

        public void SetCurrentMethod(PostProcessingMethod method)
        {
            // A value at or past the item count, or any call made before the list is built, is
            // silently ignored.
            if (DropDownItems.Count > 0 && (int)method < DropDownItems.Count)
            {
                Image = imageDictionary[method];
                if (SelectedMethod != method)
                {
                    SelectedMethod = method;
                    SelectedMethodChanged?.Invoke();
                }

                // Every item is unchecked before the chosen one is checked, so only one item shows
                // a tick, even when the method did not change.
                foreach (ToolStripMenuItem item in DropDownItems.OfType<ToolStripMenuItem>())
                    item.Checked = false;
                if (DropDownItems[(int)method] is ToolStripMenuItem selectedItem)
                    selectedItem.Checked = true;
            }
        }
    }
}
