/*
 * Shows one project attachment as a node in the project explorer tree. The icon depends on whether
 * the attachment is a server page, and the text is bold when it is shown on startup. Its context
 * menu offers Open, Edit and Remove, and Edit and Remove are enabled only when the info provider
 * is not read-only. EditProperties reopens a dialog until the input is valid, cancelled or
 * unchanged, then writes the values through the program model and refreshes the node from the
 * item. OpenAttachment hands the item to a runner; if that fails because the file is missing, it
 * offers to remove the attachment.
 */
using TallaRo;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Properties;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace WelreVio
{
    class ProjectExplorerAttachment : ProjectExplorerItem, IMenuItems, IEditable, ISorter
    {
        private readonly Attachment _item;
        private readonly ProgramModel _programModel;

        public ProjectExplorerAttachment(Attachment docFile, ProgramModel programModel, ProjectExplorerTree parent)
            : base(docFile.Name, parent)
        {
            _item = docFile;
            _programModel = programModel;
            Image = docFile.IsServerPage ? Properties.Resources.help_16px : Properties.Resources.just_attachment;
            if (docFile.ShowOnStartup)
                TextStyle = FiltersTreeItem.FontStyle.Bold;
        }

        /// <summary>
        /// Builds a second node for the same attachment. It takes the name, info provider, image
        /// and text style from the given node instead of recomputing them from the item.
        /// </summary>
        public ProjectExplorerAttachment(ProjectExplorerAttachment attachment)
            : base(attachment._item.Name, attachment.InfoProvider)
        {
            _item = attachment._item;
            _programModel = attachment._programModel;
            base.Image = attachment.Image;
            TextStyle = attachment.TextStyle;
        }

        public Attachment Item
        {
            get { return _item; }
        }

        public override string Tip
        {
            get { return RecreateTip(); }
        }

        /// <summary>
        /// Runs on every read of Tip. Server pages get a fixed translated caption and other
        /// attachments get their file name. The result is also stored in the base Tip.
        /// </summary>
        public string RecreateTip()
        {
            if (_item.IsServerPage)
                base.Tip = Translator.Tr("WelreVio documentation.");
            else
                base.Tip = _item.FileName;
            return base.Tip;
        }

        public bool CanAddProgramElements()
        {
            return false;
        }

        public bool CanEdit()
        {
            return !InfoProvider.Readonly;
        }

        public bool CanRemove()
        {
            return CanEdit();
        }

        /// <summary>
        /// Removes through the program model without asking and without checking CanRemove. Callers
        /// such as MenuItemRemoveClick and OpenAttachment ask the user first.
        /// </summary>
        public void Remove()
        {
            _programModel.RemoveAttachment(_item);
        }

        public void EditProperties()
        {
            if (!CanEdit())
                return;

            // The working copies start at the stored values. Each accepted dialog overwrites them,
            // so a rejected entry reopens the dialog prefilled with what was typed. oldName keeps
            // the name from before editing for the duplicate check.
            string oldName = _item.Name;
            string path = _item.FileName;
            AttachmentType type = _item.Type;
            string attachmentName = _item.Name;
            bool showOnStartup = _item.ShowOnStartup;
            // Only ever set to true or false; false means nothing is written after the loop.
            bool? dialogResult = true;
            while(true)
            {
                // Recomputed each round, this tells the dialog whether any attachment in the
                // project is already marked to show on startup.
                bool onStart = _programModel.Attachments.Files.Any(a => a.ShowOnStartup);
                var form = new AddAttachmentForm(attachmentName, SelectingFileForm.OpenFileStrategy.Edit, showOnStartup, type, path, onStart);
                // Cancelling leaves the loop with dialogResult false, so the item is untouched.
                if(form.ShowDialog() == DialogResult.OK)
                {
                    attachmentName = form.AttachmentName;
                    path = form.SelectedPath;
                    type = form.Type;
                    showOnStartup = form.ShowOnStartup;
                }
                else
                {
                    dialogResult = false;
                    break;
                }

                // Accepting the dialog with every value equal to the stored one is treated like
                // cancel, and nothing is written.
                if(attachmentName == _item.Name && path == _item.FileName && type == _item.Type && attachmentName == _item.Name && showOnStartup == _item.ShowOnStartup)
                {
                    dialogResult = false;
                    break;
                }

                if(type == AttachmentType.File)
                {
                    try
                    {
                        // Relative paths resolve against the current directory. GetFullPath throws
                        // on an invalid path, which is caught below. A path ending in a directory
                        // separator has an empty file name and is rejected.
                        path = Path.GetFullPath(path);
                        if(Path.GetFileName(path) == string.Empty)
                        {
                            MessageBox.Show(Translator.Tr("File name is empty"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(Translator.Tr("Invalid attachment file"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    // Each continue shows the message and reopens the dialog with the values just
                    // entered.
                    if(!File.Exists(path))
                    {
                        MessageBox.Show(Translator.Tr("File does not exist"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    // Checks the path as entered, not the resolved one, and only rejects a
                    // duplicate when the name was left unchanged; this attachment's own path is
                    // no duplicate.
                    if(form.SelectedPath != _item.FileName && _programModel.AttachmentExists(InfoProvider.ProgramFilePathProvider.CurrentProgramFilePath, form.SelectedPath) && oldName == form.AttachmentName)
                    {
                        MessageBox.Show(Translator.Tr("File is already added to the project"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }
                    // A valid file leaves the loop with path holding the resolved full path, and
                    // that full path is what gets stored.
                    break;
                }
                else if(form.Type == AttachmentType.Url)
                {
                    // Allows only unreserved and reserved URI characters and the percent sign;
                    // spaces or non-ASCII characters have to be percent-encoded, and the first
                    // offending character is named in the message.
                    if(form.SelectedPath.Any(c => !"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-._~:/?#[]@!$&'()*+,;=%".Contains(c)))
                    {
                        MessageBox.Show(Translator.Tr("Invalid URL"), Translator.Tr("Provided URL contains prohibited character: ") +
                            form.SelectedPath.First(c => !"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-._~:/?#[]@!$&'()*+,;=%".Contains(c)).ToString(),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }
                    // A URL that passes the character check is stored exactly as typed.
                    break;
                }
                else
                    break;
            }
            if(!dialogResult.Value)
                return;

            // The file name is assigned directly on the item, while name, type and startup flag go
            // through ModifyAttachment.
            _item.FileName = path;
            _programModel.ModifyAttachment(_item, attachmentName, type, showOnStartup, "");
            // Text and icon are read back from the item after ModifyAttachment, so the node shows
            // what the model stored.
            Text = _item.Name;
            if(_item.IsServerPage)
                Image = Properties.Resources.help_16px;
            else
                Image = Properties.Resources.just_attachment;

            if(_item.ShowOnStartup)
                TextStyle = FiltersTreeItem.FontStyle.Bold;
        }

        /// <summary>
        /// Any exception from the runner is caught here. If the file no longer exists, the user may
        /// remove the attachment; for any other failure, the exception message is shown.
        /// </summary>
        public void OpenAttachment()
        {
            try
            {
                TallaRoAttachmentRunner.Run(_item);
            }
            catch(Exception ex)
            {
                if(!File.Exists(_item.FileName))
                {
                    if(MessageBox.Show(Translator.Tr("Do you want to remove the attachment from the project?"), Translator.Tr("File {0} does not exist.", _item.FileName),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        Remove();
                }
                else
                    MessageBox.Show(Translator.Tr("Cannot open attachment"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A new list is built on each call. Open is always enabled, while Edit and Remove share
        /// one CanEdit result taken when the menu is built.
        /// </summary>
        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            bool editable = CanEdit();
            var items = new List<ToolStripItem>();

            items.AddRange(new List<ToolStripItem>()
                {
                    new DefaultToolStripMenuItem(Translator.Tr("Open..."), null, MenuItemDisplayClick),
                    new ToolStripSeparator(),
                    new ToolStripMenuItem(Translator.Tr("Edit..."), Properties.Resources.rename, MenuItemEditClick)
                                                    {
                                                        Enabled = editable
                                                    },
                    new ToolStripSeparator(),
                    new ToolStripMenuItem(Translator.Tr("Remove from Project"), Properties.Resources.delete, MenuItemRemoveClick)
                                                    {
                                                       Enabled = editable
                                                    }
                });

            return items;
        }

        private void MenuItemDisplayClick(object sender, EventArgs e)
        {
            OpenAttachment();
        }

        /// <summary>
        /// Asks with an OK/Cancel box owned by the top-level control, with OK relabelled Remove;
        /// only OK removes the attachment.
        /// </summary>
        private void MenuItemRemoveClick(object sender, EventArgs e)
        {
            var dr =
              MessageBox.ShowCustom(new MessageBoxParameters()
              {
                  Owner = GetTopLevelParent().TopLevelControl,
                  Header = Translator.Tr("Do you want to remove the attachment from the project?"),
                  Buttons = MessageBoxButtons.OKCancel,
                  Icon = MessageBoxIcon.Warning,
                  CustomOKText = Translator.Tr("&Remove")
              });
            if(dr == DialogResult.OK)
                this.Remove();
        }

        /// <summary>
        /// Text is set again after EditProperties returns, including after a cancel, where it keeps
        /// the stored name.
        /// </summary>
        private void MenuItemEditClick(object sender, EventArgs e)
        {
            EditProperties();
            Text = _item.Name;
        }

        /// <summary>
        /// Fixed ordering key for explorer items: attachments return 1100, while user type items
        /// return 1030.
        /// </summary>
        public int SortValue
        {
            get { return 1100; }
        }
    }
}
