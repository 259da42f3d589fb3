/*
 * Provides a window for editing a list of user credentials held in a UsersContainer, and for
 * loading and saving that list through file dialogs. Menu and context-menu handlers change the
 * shared users container, then call SetModified and RefreshList so the list view and the asterisk
 * in the title follow the data. Rows in listUsers are rebuilt in the same order as users.Users, so
 * a selected row index also serves as an index into the container. New, Open and closing the
 * window would each drop the current list, so each first goes through VerifySaved, which can save
 * first or cancel the action.
 */
using ZENLEVIO.Common;
using System;
using System.IO;
using System.Windows.Forms;

namespace HMI.Security
{
    public class EditUsersForm : Form
    {
        /// <summary>
        /// InitializeComponent must run first, since the translated texts below overwrite the "#"
        /// placeholders and blank headers it sets.
        /// </summary>
        public EditUsersForm()
        {
            InitializeComponent();

            fileToolStripMenuItem.Text              = Translator.Tr("File");
            newToolStripMenuItem.Text               = Translator.Tr("New");
            openToolStripMenuItem.Text              = Translator.Tr("Open...");
            saveToolStripMenuItem.Text              = Translator.Tr("Save");
            saveAsToolStripMenuItem.Text            = Translator.Tr("Save As...");
            editToolStripMenuItem.Text              = Translator.Tr("Edit");
            addUserToolStripMenuItem.Text           = Translator.Tr("Add User...");
            removeUserToolStripMenuItem.Text        = Translator.Tr("Remove User");
            editUserToolStripMenuItem.Text          = Translator.Tr("Edit User...");
            setUserPasswordToolStripMenuItem.Text   = Translator.Tr("Set User Password...");
            columnUserName.Text                     = Translator.Tr("User Name");
            columnAccessLevel.Text                  = Translator.Tr("Level");
            fileFilter                              = Translator.Tr("User Credential Files|*.avuser|All Files|*.*");

            // Recompute columns width
            int widths = 0;
            // Scales each designer width by its share of the total, so the columns fill the client
            // area less a 6-pixel margin, then subtracts one pixel per column; integer division
            // truncates. For example, with designer widths 40, 350 and 80 (sum 470) and a client
            // width of 470, clientWidth is 464 and the columns become 38, 344 and 77.
            int clientWidth = listUsers.ClientSize.Width - 6;
            for (int i = 0; i < listUsers.Columns.Count; i++)
                widths += listUsers.Columns[i].Width;
            for (int i = 0; i < listUsers.Columns.Count; i++)
                listUsers.Columns[i].Width = clientWidth * listUsers.Columns[i].Width / widths - 1;

            // Before any file is known, the title is only the translated caption.
            RefreshWindowTitle();
        }

        public String LoadedFileName
        {
            get { return loadedFileName; }
        }

        /// <summary>
        /// Rebuilds every row from users.Users, numbering rows from 1 and keeping the container
        /// order, which GetSelectedUser relies on. BeginUpdate and EndUpdate in try/finally hold
        /// back redraws, and EndUpdate still runs if building an item throws.
        /// </summary>
        private void RefreshList()
        {
            listUsers.BeginUpdate();
            try
            {
                // Selection is restored by index, not by user: after the user in row 3 is removed,
                // row 3 is selected again and now shows the next user; if the index is past the
                // end, nothing is selected.
                int oldSelection = (listUsers.SelectedIndices.Count == 1) ? listUsers.SelectedIndices[0] : -1;

                listUsers.Items.Clear();

                int row = 1;
                foreach (User user in users.Users)
                {
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
                    item.Text = $"{row++}.";
                    item.SubItems.Add(user.Name);
                    item.SubItems.Add(user.AccessLevel.ToString());
                    listUsers.Items.Add(item);
                }

                if (oldSelection > -1 && oldSelection < listUsers.Items.Count)
                    listUsers.SelectedIndices.Add(oldSelection);
            }
            finally
            {
                listUsers.EndUpdate();
            }
        }

        /// <summary>
        /// The title is the translated caption, then the bare file name in brackets when a file is
        /// known, then an asterisk while changes are unsaved, e.g. "Users Credentials Editor
        /// [ops.avuser]*".
        /// </summary>
        private void RefreshWindowTitle()
        {
            string fileNameTag;
            if (String.IsNullOrEmpty(loadedFileName))
            {
                fileNameTag = String.Empty;
            }
            else
            {
                fileNameTag = $"[{Path.GetFileName(loadedFileName)}]";
            }

            this.Text = $"{Translator.Tr("Users Credentials Editor")} {fileNameTag}{(modified ? "*" : "")}";
        }

        /// <summary>
        /// Returns true when the caller may discard the current list: nothing is modified, the user
        /// chose No, or the user chose Yes and the save succeeded. Cancel, dismissing the save
        /// dialog or a failed save return false, and the caller then stops.
        /// </summary>
        private bool VerifySaved()
        {
            if (!modified)
                return true;

            DialogResult answ = MessageBox.Show(this, Translator.Tr("Do you want to save modifications in current users list?"), Translator.Tr("Save"), MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
            if (answ == DialogResult.Yes)
            {
                return Save(false);
            }
            else if (answ == DialogResult.No)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only the first change after a load, save or New rewrites the title; later calls leave
        /// the flag and the title alone.
        /// </summary>
        private void SetModified()
        {
            if (!modified)
            {
                modified = true;
                RefreshWindowTitle();
            }
        }

        /// <summary>
        /// Returns null unless exactly one row is selected and its index lies within users.Users.
        /// Rows map to users by position, so this depends on RefreshList having run after every
        /// change to the container.
        /// </summary>
        private User GetSelectedUser()
        {
            if (listUsers.SelectedIndices.Count != 1)
                return null;

            int index = listUsers.SelectedIndices[0];
            if (index < 0 || index >= users.Users.Count)
                return null;

            return users.Users[index];
        }

        /// <summary>
        /// Escape closes the window only when it is not shown in the taskbar; otherwise the key is
        /// handled as usual.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape && !ShowInTaskbar)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Cancelling the save prompt or a failed save sets e.Cancel and skips the base handler, so
        /// the form stays open with its changes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!VerifySaved())
            {
                e.Cancel = true;
                return;
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Writes to the known file, or asks for a name when askForNewFileName is set or no file is
        /// known yet. The new name is adopted and the modified flag cleared only after a successful
        /// write; on cancel or an exception the previous name and state stay. Returns whether the
        /// list was written.
        /// </summary>
        private bool Save(bool askForNewFileName)
        {
            string curFileName = loadedFileName;
            if (askForNewFileName || String.IsNullOrEmpty(curFileName))
            {
                using (SaveFileDialog d = new SaveFileDialog())
                {
                    d.Filter = this.fileFilter;
                    d.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
                    d.OverwritePrompt = true;
                    if (d.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return false;

                    curFileName = d.FileName;
                }
            }

            try
            {
                users.SaveToFile(curFileName);
            }
            catch (Exception ex)
            {
                // The translated message has a {0} slot for the file name, and the exception text
                // is appended after it.
                MessageBox.Show(this, $"{String.Format(Translator.Tr("Unable to save users credentials to file \"{0}\"."), curFileName)} {ex.Message}", Translator.Tr("Error"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }

            loadedFileName = curFileName;
            modified = false;
            RefreshWindowTitle();

            return true;
        }

        /// <summary>
        /// Loads into a local first, so a failed load leaves the current list, file name and flag
        /// unchanged. It does not ask about unsaved changes; the Open menu handler calls
        /// VerifySaved before calling it.
        /// </summary>
        public bool Open(string fileName)
        {
            UsersContainer users;
            try
            {
                users = UsersContainer.LoadFromFile(fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{String.Format(Translator.Tr("Unable to load file \"{0}\"."), fileName)} {ex.Message}", Translator.Tr("Error"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }

            this.users = users;
            this.loadedFileName = fileName;
            this.modified = false;

            RefreshList();
            RefreshWindowTitle();

            return true;
        }

        /// <summary>
        /// Replaces the list with an empty container and forgets the file name, so the next Save
        /// asks for a file.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!VerifySaved())
                return;

            this.users = new UsersContainer();

            this.loadedFileName = null;
            this.modified = false;

            RefreshList();
            RefreshWindowTitle();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!VerifySaved())
                return;

            string fileName;
            using (var dlg = new OpenFileDialog())
            {
                dlg.Filter = this.fileFilter;
                dlg.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
                dlg.CheckFileExists = true;
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                fileName = dlg.FileName;
            }

            // The result is ignored because Open reports its own failures in a message box.
            this.Open(fileName);
        }

        /// <summary>
        /// Save As always asks for a name; Save asks only when no file is known.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Save(true);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Save(false);
        }

        /// <summary>
        /// Shows the dialog with name and password fields until the user cancels or enters a name
        /// not yet in the list. The User constructor throws on a blank name, a blank password or a
        /// level outside 0..255; those errors and any from AddUser are shown by the catch, and the
        /// list is refreshed afterwards. Cancelling returns from inside the try, so neither
        /// SetModified nor RefreshList runs.
        /// </summary>
        private void addUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                User newUser;

                using (var dlg = new EditUserDialog())
                {
                    dlg.Text = Translator.Tr("Add New User");
                    dlg.NameEditVisible = true;
                    dlg.PasswordEditVisible = true;

                    for (; ;)
                    {
                        if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            return;

                        newUser = new User(dlg.NameValue, dlg.PasswordValue, dlg.AccessLevelValue);

                        // The lookup uses newUser.Name, which the User setter has already trimmed.
                        if (users.FindUser(newUser.Name) == null)
                            break;

                        System.Windows.Forms.MessageBox.Show(this, Translator.Tr("User with specified name already exists."), Translator.Tr("Warning"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }

                    users.AddUser(newUser);
                }

                SetModified();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Translator.Tr("Error"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            RefreshList();
        }

        private void removeUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            User user = GetSelectedUser();
            if (user == null)
                return;

            // Nothing changes unless the user confirms with Yes.
            if (System.Windows.Forms.MessageBox.Show(this, String.Format(Translator.Tr("Are you sure you want to remove user \"{0}\"?"), user.Name), Translator.Tr("Remove user"), MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Yes)
                return;

            users.RemoveUser(user);

            SetModified();
            RefreshList();
        }

        /// <summary>
        /// The dialog is filled with the current name and level and hides the password field. If
        /// both come back unchanged, nothing is marked modified. A new name that another user
        /// already has shows a warning and reopens the dialog. Keeping the same name skips the
        /// duplicate check, so the level alone can be changed.
        /// </summary>
        private void editUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            User user = GetSelectedUser();
            if (user == null)
                return;

            using (var dlg = new EditUserDialog())
            {
                dlg.Text = Translator.Tr("Change User");
                dlg.NameValue = user.Name;
                dlg.AccessLevelValue = user.AccessLevel;
                dlg.PasswordEditVisible = false;

                for (; ;)
                {
                    if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;

                    if (dlg.NameValue == user.Name && dlg.AccessLevelValue == user.AccessLevel)
                        return;

                    if (dlg.NameValue != user.Name && users.FindUser(dlg.NameValue) != null)
                    {
                        MessageBox.Show(this, Translator.Tr("User with specified name already exists."), Translator.Tr("Warning"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        user.Name = dlg.NameValue;
                        user.AccessLevel = dlg.AccessLevelValue;
                        SetModified();
                        break;
                    }
                }
            }

            RefreshList();
        }

        /// <summary>
        /// User.SetPassword makes a fresh salt and hash; the list is not refreshed because it shows
        /// no passwords.
        /// </summary>
        private void setUserPasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            User user = GetSelectedUser();
            if (user == null)
                return;

            using (var dlg = new EditUserDialog())
            {
                dlg.Text = String.Format(Translator.Tr("Set Password of User \"{0}\""), user.Name);
                dlg.NameEditVisible = false;

                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                user.SetPassword(dlg.PasswordValue);

                SetModified();
            }
        }

        /// <summary>
        /// Just before the Edit menu opens, the three per-user items are enabled only when
        /// GetSelectedUser finds a user.
        /// </summary>
        private void editToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            bool itemSelected = GetSelectedUser() != null;

            removeUserToolStripMenuItem.Enabled = itemSelected;
            editUserToolStripMenuItem.Enabled = itemSelected;
            setUserPasswordToolStripMenuItem.Enabled = itemSelected;
        }

        /// <summary>
        /// Each right click builds a new context menu that reuses the Edit items' texts, images and
        /// click handlers, with the same enable rule as the Edit menu.
        /// </summary>
        private void listUsers_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var menu = new System.Windows.Forms.ContextMenuStrip();
                menu.Items.Add(this.addUserToolStripMenuItem.Text, this.addUserToolStripMenuItem.Image, new EventHandler(this.addUserToolStripMenuItem_Click));
                menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
                bool itemSelected = GetSelectedUser() != null;
                menu.Items.Add(removeUserToolStripMenuItem.Text, removeUserToolStripMenuItem.Image, new EventHandler(this.removeUserToolStripMenuItem_Click)).Enabled = itemSelected;
                menu.Items.Add(editUserToolStripMenuItem.Text, editUserToolStripMenuItem.Image, new EventHandler(this.editUserToolStripMenuItem_Click)).Enabled = itemSelected;
                menu.Items.Add(setUserPasswordToolStripMenuItem.Text, setUserPasswordToolStripMenuItem.Image, new EventHandler(this.setUserPasswordToolStripMenuItem_Click)).Enabled = itemSelected;
                // e.Location is in list coordinates, but Show needs screen coordinates.
                var pos = listUsers.PointToScreen(e.Location);
                menu.Show(pos);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the "#" texts and blank column headers here are placeholders that the
        /// constructor replaces, and the column widths 40, 350 and 80 are the proportions it
        /// rescales.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditUsersForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.removeUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setUserPasswordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listUsers = new System.Windows.Forms.ListView();
            this.columnNumber = new System.Windows.Forms.ColumnHeader();
            this.columnUserName = new System.Windows.Forms.ColumnHeader();
            this.columnAccessLevel = new System.Windows.Forms.ColumnHeader();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip
            //
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.editToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(592, 28);
            this.menuStrip.TabIndex = 0;
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.newToolStripMenuItem,
                this.openToolStripMenuItem,
                this.toolStripMenuItem1,
                this.saveToolStripMenuItem,
                this.saveAsToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(30, 24);
            this.fileToolStripMenuItem.Text = "#";
            //
            // newToolStripMenuItem
            //
            this.newToolStripMenuItem.Image = HMI.Properties.Resources.New16;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.newToolStripMenuItem.Text = "#";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            //
            // openToolStripMenuItem
            //
            this.openToolStripMenuItem.Image = HMI.Properties.Resources.Open16;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.openToolStripMenuItem.Text = "#";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            //
            // toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(84, 6);
            //
            // saveToolStripMenuItem
            //
            this.saveToolStripMenuItem.Image = HMI.Properties.Resources.Save16;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.saveToolStripMenuItem.Text = "#";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            //
            // saveAsToolStripMenuItem
            //
            this.saveAsToolStripMenuItem.Image = HMI.Properties.Resources.SaveAs16;
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.saveAsToolStripMenuItem.Text = "#";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            //
            // editToolStripMenuItem
            //
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.addUserToolStripMenuItem,
                this.toolStripMenuItem2,
                this.removeUserToolStripMenuItem,
                this.editUserToolStripMenuItem,
                this.setUserPasswordToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(30, 24);
            this.editToolStripMenuItem.Text = "#";
            this.editToolStripMenuItem.DropDownOpening += new System.EventHandler(this.editToolStripMenuItem_DropDownOpening);
            //
            // addUserToolStripMenuItem
            //
            this.addUserToolStripMenuItem.Image = HMI.Properties.Resources.Add16;
            this.addUserToolStripMenuItem.Name = "addUserToolStripMenuItem";
            this.addUserToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.addUserToolStripMenuItem.Text = "#";
            this.addUserToolStripMenuItem.Click += new System.EventHandler(this.addUserToolStripMenuItem_Click);
            //
            // toolStripMenuItem2
            //
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(84, 6);
            //
            // removeUserToolStripMenuItem
            //
            this.removeUserToolStripMenuItem.Image = HMI.Properties.Resources.Delete16;
            this.removeUserToolStripMenuItem.Name = "removeUserToolStripMenuItem";
            this.removeUserToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.removeUserToolStripMenuItem.Text = "#";
            this.removeUserToolStripMenuItem.Click += new System.EventHandler(this.removeUserToolStripMenuItem_Click);
            //
            // editUserToolStripMenuItem
            //
            this.editUserToolStripMenuItem.Image = HMI.Properties.Resources.Edit16;
            this.editUserToolStripMenuItem.Name = "editUserToolStripMenuItem";
            this.editUserToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.editUserToolStripMenuItem.Text = "#";
            this.editUserToolStripMenuItem.Click += new System.EventHandler(this.editUserToolStripMenuItem_Click);
            //
            // setUserPasswordToolStripMenuItem
            //
            this.setUserPasswordToolStripMenuItem.Image = HMI.Properties.Resources.Edit16;
            this.setUserPasswordToolStripMenuItem.Name = "setUserPasswordToolStripMenuItem";
            this.setUserPasswordToolStripMenuItem.Size = new System.Drawing.Size(87, 24);
            this.setUserPasswordToolStripMenuItem.Text = "#";
            this.setUserPasswordToolStripMenuItem.Click += new System.EventHandler(this.setUserPasswordToolStripMenuItem_Click);
            //
            // listUsers
            //
            this.listUsers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnNumber,
                this.columnUserName,
                this.columnAccessLevel});
            this.listUsers.FullRowSelect = true;
            this.listUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listUsers.HideSelection = false;
            this.listUsers.Location = new System.Drawing.Point(12, 31);
            this.listUsers.MultiSelect = false;
            this.listUsers.Name = "listUsers";
            this.listUsers.ShowGroups = false;
            this.listUsers.Size = new System.Drawing.Size(568, 355);
            this.listUsers.TabIndex = 1;
            this.listUsers.UseCompatibleStateImageBehavior = false;
            this.listUsers.View = System.Windows.Forms.View.Details;
            this.listUsers.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listUsers_MouseUp);
            //
            // columnNumber
            //
            this.columnNumber.Text = "";
            this.columnNumber.Width = 40;
            //
            // columnUserName
            //
            this.columnUserName.Text = "";
            this.columnUserName.Width = 350;
            //
            // columnAccessLevel
            //
            this.columnAccessLevel.Text = "";
            this.columnAccessLevel.Width = 80;
            //
            // EditUsersForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 398);
            this.Controls.Add(this.listUsers);
            this.Controls.Add(this.menuStrip);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = this.menuStrip;
            this.Name = "EditUsersForm";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The list being edited; rows in listUsers mirror its order.
        /// </summary>
        private UsersContainer users = new UsersContainer();
        private string loadedFileName;
        /// <summary>
        /// Set by SetModified and cleared by a successful Save, Open or New; it drives the title
        /// asterisk and the VerifySaved prompt.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Dialog filter shared by Open and Save As, set once in the constructor.
        /// </summary>
        private readonly string fileFilter;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem removeUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setUserPasswordToolStripMenuItem;
        private System.Windows.Forms.ListView listUsers;
        private System.Windows.Forms.ColumnHeader columnNumber;
        private System.Windows.Forms.ColumnHeader columnUserName;
        private System.Windows.Forms.ColumnHeader columnAccessLevel;
    }
}
