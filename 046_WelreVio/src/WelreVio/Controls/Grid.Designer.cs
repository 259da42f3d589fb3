using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace WelreVio.Controls
{
public partial class Grid : Control
{
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem cutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem selectAllMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutMenuItem,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.deleteMenuItem,
            this.toolStripSeparator1,
            this.selectAllMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(156, 142);
            // 
            // cutMenuItem
            // 
            this.cutMenuItem.Name = "cutMenuItem";
            this.cutMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.cutMenuItem.Size = new System.Drawing.Size(155, 22);
            this.cutMenuItem.Text = "Cut";
            this.cutMenuItem.Click += new System.EventHandler(this.cutCopyMenuItem_Click);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "copyMenuItem";
            this.copyMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyMenuItem.Size = new System.Drawing.Size(155, 22);
            this.copyMenuItem.Text = "Copy";
            this.copyMenuItem.Click += new System.EventHandler(this.cutCopyMenuItem_Click);
            // 
            // pasteMenuItem
            // 
            this.pasteMenuItem.Name = "pasteMenuItem";
            this.pasteMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteMenuItem.Size = new System.Drawing.Size(155, 22);
            this.pasteMenuItem.Text = "Paste";
            this.pasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(152, 6);
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.Name = "selectAllMenuItem";
            this.selectAllMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.selectAllMenuItem.Size = new System.Drawing.Size(155, 22);
            this.selectAllMenuItem.Text = "Select all";
            this.selectAllMenuItem.Click += new System.EventHandler(this.selectAllMenuItem_Click);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteMenuItem.Size = new System.Drawing.Size(155, 22);
            this.deleteMenuItem.Text = "Delete";
            this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private void selectAllMenuItem_Click(object sender, EventArgs e)
        {
            selection = new Selection { TopLeft = new Point(0,0), BottomRight = new Point(columnCount - 1, rowCount - 1) };
            currentCell = new Point(0, 0);
            Invalidate();
        }

        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            if (!selection.IsEmpty)
            {
                String value;
                if (EmptyValueNeeded != null)
                {
                    EmptyValueNeeded(this, out value);
                }
                else
                value = string.Empty;

                SelectedCellsValueChanged(this, new RangeSelectionChangedEventArgs
                    {
                        TopLeftCell = selection.TopLeft,
                        BottomRightCell = selection.BottomRight,
                        Value = value,
                    });
                Invalidate();
            }
        }

        private void cutCopyMenuItem_Click(object sender, EventArgs e)
        {
            if (!selection.IsEmpty)
            {
                StringBuilder builder = new StringBuilder();
                for (int i = selection.TopLeft.Y; i <= selection.BottomRight.Y; i++)
                {
                    if (i > selection.TopLeft.Y)
                    {
                        builder.AppendLine();
                    }
                    for (int j = selection.TopLeft.X; j <= selection.BottomRight.X; j++)
                    {
                        if (j == selection.TopLeft.X)
                        {
                            builder.Append(GetCellValue(j, i));
                        }
                        else
                        {
                            builder.AppendFormat("\t{0}", GetCellValue(j, i));
                        }
                    }
                }
                try
                {
                    Clipboard.SetText(builder.ToString());
                }
                catch (Exception ex)
                {
                     MessageBox.Show(ex.Message, Translator.Tr("Clipboard operation failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                     return;
                }
                if (sender == cutMenuItem)
                {
                    deleteMenuItem_Click(sender, e);
                }
            }
        }

        private void pasteMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (currentCell.X > -1 && currentCell.Y > -1 && Clipboard.ContainsText())
                {
                    String[] lines = System.Text.RegularExpressions.Regex.Replace(Clipboard.GetText(), "\r\n\\z", "").Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    if (lines.Length != 0)
                    {
                        int row = currentCell.Y;
                        foreach (String line in lines)
                        {
                            if (row >= rowCount)
                            {
                                break;
                            }
                            int column = currentCell.X;
                            foreach (String cell in line.Split('\t'))
                            {
                                if (column >= columnCount)
                                {
                                    break;
                                }
                                ValidationNeededEventArgs args = new ValidationNeededEventArgs 
                                {
                                    Cell = new Point(column, row),
                                    IsValid = true,
                                    Value = cell,
                                };
                                if (ValidationNeeded != null)
                                {
                                    ValidationNeeded(this, args);
                                }
                                String valueToInsert;
                                if (args.IsValid)
                                {
                                    valueToInsert = cell;                            
                                }
                                else if (EmptyValueNeeded != null)
                                {
                                    EmptyValueNeeded(this, out valueToInsert);
                                }
                                else
                                    valueToInsert = string.Empty;
                                
                                SelectedCellsValueChanged(this, new RangeSelectionChangedEventArgs
                                {
                                    TopLeftCell = new Point(column, row),
                                    BottomRightCell = new Point(column, row),
                                    Value = valueToInsert,
                                });
                                column++;
                            }
                            row++;
                        }
                    }

                    Invalidate();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, Translator.Tr("Clipboard operation failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
}
}
