/*
 * Shows a list of preview ports as stacked rows, each with a label, a legend swatch, a move
 * handle, an optional array-navigation button, and visibility and remove buttons, with a collapse
 * button at the bottom. Host code adds, removes and updates rows through methods keyed by
 * InstancedPort. User actions become events for the host, such as RemoveRequested and
 * PortMoveRequested; a move is applied locally only if PortMoveRequested is not canceled. The
 * mouse handlers share press, drag and click state in fields and reset it on every new press,
 * release or capture loss. Tooltips wait 500 ms on a timer and are owner-drawn when a tooltip
 * document is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Program;
using TallaRo.Drawing;
using ZENLEVIO.Common;

namespace WelreVio.Data 
{
	

	/// <summary>
	/// Rows are laid out top to bottom in list order. Collapsing hides every row and leaves only
	/// the collapse button visible and hit-testable.
	/// </summary>
	class PortDetails : ViewDetails {
		/// <summary>
		/// Drives LegendItemElement.Paint: None draws no swatch, Solid fills with the row's color,
		/// and Mix draws three fixed-color bands.
		/// </summary>
		public enum LegendColor {
			None,
			Solid,
			Mix
		}

		/// <summary>
		/// List order is the display order and the order used by Bring to Front and Send to Back.
		/// InsertPort refuses a port that is already present, so each port normally has at most one
		/// row.
		/// </summary>
		readonly List<PortRow/*!*/>/*!*/ rows = new List<PortRow/*!*/>();

        /// <summary>
        /// The image is redrawn in place whenever Collapsed changes, so the button keeps the same
        /// Image object while its arrow direction follows the state.
        /// </summary>
        ButtonElement collapseButton;
        Image collapseImage;
        bool collapsed;
        /// <summary>
        /// True while at least one row shows an array button. Every row then reserves that column's
        /// width, so the buttons line up across rows.
        /// </summary>
        bool arrayHandlingColVisible;

        /// <summary>
        /// Non-null means a drag is in progress; this row's Bounds follow the mouse instead of its
        /// slot in the list.
        /// </summary>
        PortRow currentlyMovingRow;
        /// <summary>
        /// The target last passed to MovePortRow, so hovering over the same row does not raise a
        /// new move request on every mouse move.
        /// </summary>
        PortRow lastMovingRowTarget;
        
        /// <summary>
        /// Set when the left button is pressed on a label or legend. On release it becomes a click,
        /// or a drag if the pointer moves more than 3 px and the row is moveable.
        /// </summary>
        PortRow mouseLeftDownRow;
        PortRow mouseRightDownRow;
        /// <summary>
        /// Vertical distance from the row's top to the press point, which keeps the grab point
        /// under the cursor while dragging.
        /// </summary>
        int movingOffset;

        /// <summary>
        /// Together with clickTime, detects a second click on the same row within the system
        /// double-click time.
        /// </summary>
        PortRow clickedRow;
        int clickTime;

        ToolTip toolTip;
        Timer toolTipTimer;

        /// <summary>
        /// The element the pending or shown tooltip belongs to. For the collapse button the row is
        /// null and the element is collapseButton.
        /// </summary>
        PortRow toolTipRow;
        DetailsElement toolTipElement;

        /// <summary>
        /// When non-null the tooltip is owner-drawn from this document; otherwise plain text is
        /// shown.
        /// </summary>
        ToolTipDocument currentToolTipDocument;

        ContextMenuStrip contextMenu;

        /// <summary>
        /// Draws the arrow unflipped because the panel starts expanded.
        /// </summary>
        public PortDetails(DataViewBase parentView)
            : base(parentView) {
				// load resources
            collapseImage = new Bitmap(12, 12, PixelFormat.Format32bppArgb);
            DrawArrowImage(collapseImage, Color.White, false);

            collapseButton = new ButtonElement(this, collapseImage);
            collapseButton.Clicked += collapseButton_Clicked;
        }

		/// <summary>
		/// Rows are disposed before the list is cleared, because each row owns its child buttons.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (contextMenu != null) {
					contextMenu.Dispose();
					contextMenu = null;
				}
                if (toolTipTimer != null) {
                    toolTipTimer.Dispose();
                    toolTipTimer = null;
                }
                if (toolTip != null) {
                    toolTip.Dispose();
                    toolTip = null;
                }
                foreach (PortRow row in rows) {
					if (row != null)
						row.Dispose();
				}
				rows.Clear();

				if (collapseButton != null) {
					collapseButton.Dispose();
					collapseButton = null;
				}
				if (collapseImage != null) {
					collapseImage.Dispose();
					collapseImage = null;
				}
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Row bounds are set to empty on collapse so that each row clears its children's bounds.
		/// LayoutRows restores them the next time OnLayout runs while expanded.
		/// </summary>
		public bool Collapsed {
			get { return collapsed; }
			set {
				if (collapsed != value) {
					collapsed = value;

					if (collapseImage != null)
						DrawArrowImage(collapseImage, Color.White, collapsed);

					if (collapsed) {
						foreach (PortRow row in rows) {
							row.Bounds = Rectangle.Empty;
						}
					}

					OnPreferredSizeChanged();
				}
			}
		}

        /// <summary>
        /// Read by PortRow for its preferred width and for where it places the move button.
        /// </summary>
        public bool ArrayHandlingColVisible {
            get { return arrayHandlingColVisible; }
        }


		void collapseButton_Clicked(object sender, EventArgs e) {
			Collapsed = !Collapsed;
		}


        /// <summary>
        /// Matches rows with the == operator on InstancedPort.
        /// </summary>
        public bool ContainsPort(InstancedPort port) {
            return rows.Any(r => r.Port == port);
        }

        PortRow FindRow(InstancedPort port) {
            return rows.FirstOrDefault(r => r.Port == port);
        }

        /// <summary>
        /// A port that is already listed is ignored. The index is not checked here, so List.Insert
        /// throws if it is outside 0..Count. A new row starts with only the Visible state and no
        /// text.
        /// </summary>
        public void InsertPort(int index, InstancedPort port) {
            if (ContainsPort(port))
                return;

            rows.Insert(index, new PortRow(this, port));
            OnPreferredSizeChanged();
			Invalidate();
        }

        public void AddPort(InstancedPort port) {
            InsertPort(rows.Count, port);
        }

        /// <summary>
        /// Unknown ports are ignored. This overload leaves the row's array-navigation flags
        /// unchanged.
        /// </summary>
        public void SetPortInfo(InstancedPort port, string info, LegendColor colorMode, Color color, bool moveable) {
            PortRow row = FindRow(port);
            if (row != null) {
                row.Text = info;
                row.SetLegendColor(color, colorMode);
                row.PortMoveable = moveable;
            }
        }

        /// <summary>
        /// The array column is recomputed only when this row's array button appears or disappears,
        /// because that is the only change here that can alter the column's visibility.
        /// </summary>
        public void SetPortInfo(InstancedPort port, string info, LegendColor colorMode, Color color, bool moveable, bool arrayHandlingAvailable, bool arrayHandlingEnabled) {
            PortRow row = FindRow(port);
            if (row != null) {
                bool oldArrayHandlingvisible = row.ArrayHandlingVisible;

                row.Text = info;
                row.SetLegendColor(color, colorMode);
                row.PortMoveable = moveable;
                row.SetArrayHandlingOptions(arrayHandlingAvailable, arrayHandlingEnabled);

                if (oldArrayHandlingvisible != row.ArrayHandlingVisible) {
                    UpdateArrayHandlingColumn();
                }
            }
        }

        public void SetPortVisible(InstancedPort port, bool visible) {
            PortRow row = FindRow(port);
            if (row != null) {
                row.PortVisible = visible;
            }
        }

        public void SetPortArrayHandling(InstancedPort port, bool arrayHandlingAvailable, bool arrayHandlingEnabled) {
            PortRow row = FindRow(port);
            if (row != null) {
                bool oldArrayHandlingvisible = row.ArrayHandlingVisible;
                row.SetArrayHandlingOptions(arrayHandlingAvailable, arrayHandlingEnabled);

                if (oldArrayHandlingvisible != row.ArrayHandlingVisible) {
                    UpdateArrayHandlingColumn();
                }
            }
        }

        /// <summary>
        /// Moves an existing row to a position without raising PortMoveRequested. Removal happens
        /// before insertion, so the index refers to the list without the row. Example: [A,B,C] with
        /// SetPortIndex(A,2) gives [B,C] and then [B,C,A]. An out-of-range index or an unknown port
        /// does nothing.
        /// </summary>
        public void SetPortIndex(InstancedPort port, int index) {
            if (port == null || index < 0 || index >= rows.Count)
                return;

            PortRow row = rows[index];
            if (row.Port == port)
                return;

            row = rows.FirstOrDefault(r => r.Port == port);
            if (row == null)
                return;
            rows.Remove(row);
            rows.Insert(index, row);

            if (!collapsed) {
                LayoutRows();
                Invalidate();
            }
        }

        /// <summary>
        /// Selection is exclusive. Passing null clears every row unless a row's port is itself
        /// null. Shown code changes Selected only here.
        /// </summary>
        public void SetSelectedPort(InstancedPort port) {
            foreach (PortRow row in rows) {
                row.Selected = row.Port == port;
            }
        }


        /// <summary>
        /// Nothing moves unless a PortMoveRequested handler is attached and leaves Canceled false.
        /// The target's index is read before removal, so the moving row takes the target's slot in
        /// either direction. [A,B,C,D] moving A onto C gives [B,C,A,D]; moving D onto B gives
        /// [A,D,B,C].
        /// </summary>
        void MovePortRow(PortRow movingRow, PortRow targetRow) {
            if (PortMoveRequested == null || movingRow == null || targetRow == null || movingRow == targetRow)
                return;

            PortMoveEventArgs args = new PortMoveEventArgs(movingRow.Port, targetRow.Port);
            PortMoveRequested(this, args);

            if (args.Canceled)
                return;

            int index = rows.IndexOf(targetRow);
            rows.Remove(movingRow);
            rows.Insert(index, movingRow);

            if (!collapsed) {
                LayoutRows();
                Invalidate();
            }
        }

        /// <summary>
        /// "Front" is the end of the list. The scan runs from the last row down toward this row and
        /// uses the first moveable row it finds as the target. Rows that cannot move keep their
        /// place: [A,B,C] with C fixed, front A moves A onto B and gives [B,A,C].
        /// </summary>
        void MoveRowToFront(PortRow row) {
            if (row == null || rows.Count < 2 || !rows.Contains(row))
                return;

            for (int i = rows.Count - 1; i > 0; i--) {
                if (rows[i] == row)
                    break;
                if (!rows[i].PortMoveable)
                    continue;
                
                MovePortRow(row, rows[i]);
                break;
            }
        }

        /// <summary>
        /// Mirror of MoveRowToFront. The scan runs from index 0 toward this row, so the row takes
        /// the slot of the first moveable row before it.
        /// </summary>
        void MoveRowToBack(PortRow row) {
            if (row == null || rows.Count < 2 || !rows.Contains(row))
                return;

            for (int i = 0; i < rows.Count; i++) {
                if (rows[i] == row)
                    break;
                if (!rows[i].PortMoveable)
                    continue;
                
                MovePortRow(row, rows[i]);
                break;
            }
        }
        
        /// <summary>
        /// Raisers called by PortRow, so that row buttons and menu items report through this
        /// control as sender.
        /// </summary>
        internal void OnRemoveRequested(PortEventArgs e) {
            if (RemoveRequested != null)
                RemoveRequested(this, e);
        }

        internal void OnArrayHandlingClicked(PortEventArgs e) {
            if (ArrayHandlingClicked != null)
                ArrayHandlingClicked(this, e);
        }

        internal void OnVisibilityToggled(PortEventArgs e) {
            if (VisibilityToggled != null)
                VisibilityToggled(this, e);
        }

        internal void OnPortNavigationRequested(InstancedPort port) {
            if (PortNavigationRequested != null)
                PortNavigationRequested(this, new PortEventArgs(port));
        }

        internal void OnPortSelectRequested(InstancedPort port) {
            if (PortSelectRequested != null)
                PortSelectRequested(this, new PortEventArgs(port));
        }


        public event EventHandler<PortEventArgs> RemoveRequested;
        public event EventHandler<PortEventArgs> ArrayHandlingClicked;
        public event EventHandler<PortEventArgs> VisibilityToggled;
        public event EventHandler<PortEventArgs> PortNavigationRequested;
        public event EventHandler<PortEventArgs> PortSelectRequested;
        /// <summary>
        /// Every reorder, whether by drag or by the front/back menu items, passes through this
        /// event. Setting Canceled leaves the order unchanged.
        /// </summary>
        public event EventHandler<PortMoveEventArgs> PortMoveRequested;
        /// <summary>
        /// For elements without a fixed tooltip, such as the label or the swatch, a handler
        /// supplies the text and an optional document. Without a handler, a document is built from
        /// the port.
        /// </summary>
        public event EventHandler<PortToolTipEvenArgs> BeforePortToolTipShown;

        /// <summary>
        /// Removes every row for the port. Press and click references to removed rows are cleared
        /// so that a later release or click does not act on a row that is no longer listed.
        /// </summary>
        public bool RemovePort(InstancedPort port) {
            if (rows.RemoveAll(r => r.Port == port) == 0)
                return false;

            if (clickedRow != null && !rows.Contains(clickedRow))
                clickedRow = null;
            if (mouseLeftDownRow != null && !rows.Contains(mouseLeftDownRow))
                mouseLeftDownRow = null;
            if (mouseRightDownRow != null && !rows.Contains(mouseRightDownRow))
                mouseRightDownRow = null;

            // The removed row may have been the only one showing an array button.
            UpdateArrayHandlingColumn();
            if (!collapsed) {
                OnPreferredSizeChanged();
                Invalidate();
            }

            return true;
        }

        /// <summary>
        /// A change in column visibility changes every row's preferred width and button layout,
        /// which is why the size is recalculated and the control repainted.
        /// </summary>
        void UpdateArrayHandlingColumn() {
            bool newArrayHandlingColVisible = false;
            foreach (var r in rows) {
                if (r.ArrayHandlingVisible) {
                    newArrayHandlingColVisible = true;
                    break;
                }
            }

            if (arrayHandlingColVisible != newArrayHandlingColVisible) {
                arrayHandlingColVisible = newArrayHandlingColVisible;
                
                if (!collapsed) {
                    OnPreferredSizeChanged();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Width is the widest row plus horizontal padding; height is the vertical padding plus all
        /// row heights plus the collapse button height plus 4. Example with 2 px padding on each
        /// side, two rows of 100×20 and a 30×14 button: width max(4, 104, 36) = 104, height 4 + 40
        /// + 4 + 14 = 62.
        /// </summary>
        public override Size GetPreferredSize() {
			if (IsDisposed || Disposing) return Size.Empty;

            Size size = Padding.Size;

            if (!collapsed) {
                int topOffset = Padding.Top;

                foreach (PortRow row in rows) {
                    Size rowSize = row.GetPreferredSize();

                    size.Width = Math.Max(size.Width, rowSize.Width + Padding.Horizontal);
                    size.Height += rowSize.Height;

                    topOffset += rowSize.Height;
                }
            }

            if (collapseButton != null) {
                Size buttonSize = collapseButton.GetPreferredSize();
                size.Width = Math.Max(size.Width, buttonSize.Width + 6);
                size.Height += 4 + buttonSize.Height;
            }
            
            return size;
        }

        /// <summary>
        /// Stacks rows from Padding.Top at full client width minus padding. Each row then places
        /// its own children from these bounds in OnBoundsChanged.
        /// </summary>
        void LayoutRows() {
			if (IsDisposed || Disposing) return;

            int topOffset = Padding.Top;

            foreach (PortRow row in rows) {
                Size rowSize = row.GetPreferredSize();

                row.Bounds = new Rectangle(Padding.Left, topOffset, ClientRectangle.Width - Padding.Horizontal, rowSize.Height);
                topOffset += rowSize.Height;
            }
        }

        /// <summary>
        /// The collapse button is pinned to the bottom edge inside the padding, with a height two
        /// pixels more than its mask.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);

            if (!collapsed) {
                LayoutRows();
            }

            if (collapseButton != null) {
                int buttonHeight = collapseButton.MaskSize.Height + 2;
                collapseButton.Bounds = new Rectangle(ClientRectangle.Left + Padding.Left,
                    ClientRectangle.Bottom - Padding.Bottom - buttonHeight,
                    ClientRectangle.Width - Padding.Horizontal,
                    buttonHeight);
            }
        }

        /// <summary>
        /// Draws two stacked chevrons. Unflipped, the apex Y (0.32h) is above the ends (0.68h), so
        /// they point up; flipped swaps these values. For 12×12: the line width is 12/7 ≈ 1.71, h
        /// becomes 11, the ends sit at 9.68 and 5.28, and the apexes at 5.72 and 1.32.
        /// </summary>
        void DrawArrowImage(Image image, Color color, bool flipped) {
            using (Graphics graphics = Graphics.FromImage(image)) {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.Clear(Color.Transparent);

                int width = image.Width;
                int height = image.Height;

                float lineWidth = height / 7F;
                width--;
                height--;

                float marginX = width * 0.02F;
                float centerX = width * 0.5F;
                float rightX = width * 0.98F;

                float topY = height * 0.68F;
                float bottomY = height * 0.32F;
                float offsetY = height * 0.2F;

                if (flipped) {
                    float swap = topY;
                    topY = bottomY;
                    bottomY = swap;
                }

                using (Pen pen = new Pen(color, lineWidth))
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())  {
                    // The short segments of lineWidth/3 at each end flatten the chevron tips.
                    path.AddLines(new[] { new PointF(marginX, topY + offsetY), new PointF(marginX + lineWidth / 3F, topY + offsetY), new PointF(centerX, bottomY + offsetY), new PointF(rightX - lineWidth / 3F, topY + offsetY), new PointF(rightX, topY + offsetY) });

                    // StartFigure keeps the second chevron from being joined to the first by a
                    // line.
                    path.StartFigure();
                    path.AddLines(new[] { new PointF(marginX, topY - offsetY), new PointF(marginX + lineWidth / 3F, topY - offsetY), new PointF(centerX, bottomY - offsetY), new PointF(rightX - lineWidth / 3F, topY - offsetY), new PointF(rightX, topY - offsetY) });

                    graphics.DrawPath(pen, path);
                    graphics.Flush();
                }
            }
        }

    
		/// <summary>
		/// The Y test is strict on both sides, so the top pixel line and the last pixel line of a
		/// row hit nothing. Once a row matches on Y but not on X, the search ends with null instead
		/// of trying later rows.
		/// </summary>
		PortRow FindRowAt(Point location) {
			if (collapsed) return null;

			for (int i = 0; i < rows.Count; i++) {
				Rectangle bounds = rows[i].Bounds;
				if (location.Y > bounds.Y && location.Y < bounds.Bottom - 1) {
					if (location.X >= bounds.X && location.X < bounds.Right)
						return rows[i];
					else
						return null;
				}
			}
			return null;
		}


        /// <summary>
        /// Relayout snaps the dragged row back from the mouse position into its list slot.
        /// </summary>
        void ReleaseMovingRow() {
            if (currentlyMovingRow != null) {
                currentlyMovingRow.Highlighted = false;
                currentlyMovingRow = null;
                lastMovingRowTarget = null;

                if (!collapsed) {
                    LayoutRows();
                    Invalidate();
                }
            }
        }


		/// <summary>
		/// Clears any earlier press or drag before recording the new one. A left press on the move
		/// handle of a moveable row starts a drag at once. A left press on the label or swatch
		/// waits to become a click or a drag. A right press on the label records the row for the
		/// context menu.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);

            HideToolTip();
            ReleaseMovingRow();

            if (mouseLeftDownRow != null) {
                mouseLeftDownRow.Highlighted = false;
            }
            mouseLeftDownRow = null;
            mouseRightDownRow = null;

            PortRow row = FindRowAt(e.Location);
            if (row != null) {
                if (e.Button == MouseButtons.Left) {
                    if (row.MoveButtonBounds.Contains(e.Location)) {
                        if (row.PortMoveable) {
                            Cursor = Cursors.SizeNS;
                            row.Highlighted = true;
                            currentlyMovingRow = row;

                            movingOffset = e.Location.Y - row.Bounds.Y;
                        }
                    } else if (row.LabelBounds.Contains(e.Location)) {
                        mouseLeftDownRow = row;
                        movingOffset = e.Location.Y - row.Bounds.Y;
                        mouseLeftDownRow.Highlighted = true;
                    }
                } else if (e.Button == MouseButtons.Right) {
                    if (row.LabelBounds.Contains(e.Location)) {
                        mouseRightDownRow = row;
                    }
                }
            }
		}

		/// <summary>
		/// Exactly one outcome per release: end a drag, open the context menu, or register a click.
		/// The right and left cases also require the release to fall inside the label area of the
		/// pressed row; any other release clears the pending click.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
           if (currentlyMovingRow != null) {
                ReleaseMovingRow();
                clickedRow = null;

                PortRow row = FindRowAt(e.Location);
                // The resize cursor is kept only if the release lands on a move handle.
                if (row == null || !row.MoveButtonBounds.Contains(e.Location))
                    Cursor = DefaultCursor;

            } else if (mouseRightDownRow != null && e.Button == MouseButtons.Right && mouseRightDownRow.LabelBounds.Contains(e.Location)) {
				// context menu

                clickedRow = null;

				// The previous menu is disposed before a new one is built, because each menu is
				// created fresh for the clicked row.
				if (contextMenu != null) {
					contextMenu.Dispose();
					contextMenu = null;
				}

				contextMenu = mouseRightDownRow.CreateContextMenu();
				contextMenu.Show(this, e.Location);

            } else if (mouseLeftDownRow != null && e.Button == MouseButtons.Left && mouseLeftDownRow.LabelBounds.Contains(e.Location)) {
                // click
                if (clickedRow != null && clickedRow == mouseLeftDownRow && unchecked((uint)(Environment.TickCount - clickTime)) <= SystemInformation.DoubleClickTime) {
                    OnPortNavigationRequested(clickedRow.Port);
                    clickedRow = null;
                } else {
                    clickedRow = mouseLeftDownRow;
                    clickTime = Environment.TickCount;

                    if (mouseLeftDownRow.Selected) {
                        OnPortSelectRequested(null);
                    } else {
                        OnPortSelectRequested(mouseLeftDownRow.Port);
                    }
                }
            } else
                clickedRow = null;

            if (mouseLeftDownRow != null) {
                mouseLeftDownRow.Highlighted = false;
            }
            mouseLeftDownRow = null;
            mouseRightDownRow = null;

			base.OnMouseUp(e);
        }

        /// <summary>
        /// Losing capture cancels any drag, press and tooltip, so no half-finished gesture remains.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e) {
            HideToolTip();
            ReleaseMovingRow();
            
            if (mouseLeftDownRow != null) {
                mouseLeftDownRow.Highlighted = false;
            }
            mouseLeftDownRow = null;
            mouseRightDownRow = null;

            base.OnMouseCaptureChanged(e);
            Cursor = DefaultCursor;
        }


        /// <summary>
        /// Works in one of three modes: a pending press may turn into a drag, a drag moves its row,
        /// or with no buttons held the tooltip and cursor follow the pointer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            
            if (mouseLeftDownRow != null) {
                if (e.Button == MouseButtons.Left && !collapsed) {
                    // The test compares the row's top with the pointer minus the grab offset.
                    // Example: a row at Y = 100 pressed at 105 (offset 5), with the pointer at
                    // 109, gives |100 − 104| = 4 > 3, so a drag starts. A row that cannot move
                    // stays a pending click.
                    if (Math.Abs(mouseLeftDownRow.Bounds.Y - (e.Location.Y - movingOffset)) > 3) {
                        if (mouseLeftDownRow.PortMoveable) {
                            currentlyMovingRow = mouseLeftDownRow;
                            mouseLeftDownRow = null;

                            Cursor = Cursors.SizeNS;
                            currentlyMovingRow.Highlighted = true;
                        }
                    }
                } else {
                    mouseLeftDownRow.Highlighted = false;
                    mouseLeftDownRow = null;
                }
            }

            if (currentlyMovingRow != null) {

                // The pointer above the top targets the first row, and below the collapse button
                // targets the last row. Otherwise the target is the row under the pointer, other
                // than the moving row itself.
                PortRow targetRow = null;
                int min = 0;
                int max = collapseButton != null ? collapseButton.Bounds.Top : ClientRectangle.Bottom;

                if (e.Location.Y < min) {
                    if (rows.Count > 0 && rows[0] != currentlyMovingRow) {
                        targetRow = rows[0];
                    }
                } else if (e.Location.Y > max) {
                    if (rows.Count > 0 && rows[rows.Count - 1] != currentlyMovingRow) {
                        targetRow = rows[rows.Count - 1];
                    }
                } else {
                    for (int i = 0; i < rows.Count; i++) {
                        if (rows[i] == currentlyMovingRow)
                            continue;

                        if (rows[i].Bounds.Y <= e.Location.Y && rows[i].Bounds.Bottom > e.Location.Y) {
                            targetRow = rows[i];
                            break;
                        }
                    }
                }

                if (targetRow != null && targetRow != lastMovingRowTarget) {
                    MovePortRow(currentlyMovingRow, targetRow);
                }
                lastMovingRowTarget = targetRow;

                // The bounds are read after any move, because MovePortRow relays out and resets
                // the moving row to its new slot. The new top is then clamped between 0 and the
                // collapse button's top.
                Rectangle oldBounds = currentlyMovingRow.Bounds;
                int newY = e.Location.Y - movingOffset;
                if (newY < min) {
                    newY = min;
                } else if (newY + oldBounds.Height > max) {
                    newY = max - oldBounds.Height;
                }

                if (newY != oldBounds.Y) {
                    Rectangle newBounds = new Rectangle(oldBounds.X, newY, oldBounds.Width, oldBounds.Height);
                    currentlyMovingRow.Bounds = newBounds;
                    // Only the old and new areas are repainted, and Update paints them at once so
                    // the row tracks the mouse.
                    Invalidate(Rectangle.Union(oldBounds, newBounds), false);
                    Update();
                }


            } else if (mouseLeftDownRow == null && mouseRightDownRow == null) {
                // Base handling, tooltips and cursor updates run only in this idle branch, with no
                // buttons held.
                if (e.Button == MouseButtons.None) {
                    base.OnMouseMove(e);

                    // Button move preperation
                    Cursor newCursor;

                    PortRow row = FindRowAt(e.Location);
                    if (row != null) {
                        SetToolTip(row, row.GetElementAt(e.Location));
                        newCursor = (row.MoveButtonBounds.Contains(e.Location) && row.PortMoveable) ? Cursors.SizeNS : Cursors.Arrow;
                    } else {
                        if (collapseButton != null && collapseButton.Bounds.Contains(e.Location)) {
                            SetToolTip(null, collapseButton);
                            newCursor = Cursors.Arrow;
                        } else {
                            HideToolTip();
                            newCursor = Cursors.Arrow;
                        }
                    }


                    if (Cursor != newCursor) {
                        Cursor = newCursor;
                    }
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            HideToolTip();
            base.OnMouseLeave(e);
        }

        

        /// <summary>
        /// Rows come first, then the collapse button; rows are left out when collapsed.
        /// </summary>
        protected override IEnumerable<DetailsElement> Elements {
            get {
                if (!collapsed) {
                    for (int i = 0; i < rows.Count; i++)
                        yield return rows[i];
                }
                if (collapseButton != null)
                    yield return collapseButton;
            }
        }

        /// <summary>
        /// While dragging, the moving row is painted first and its bounds are excluded from the
        /// clip, so the other rows cannot draw over it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if (currentlyMovingRow != null && !collapsed) {
                currentlyMovingRow.Paint(e);
                e.Graphics.ExcludeClip(currentlyMovingRow.Bounds);

                foreach (PortRow r in rows) {
                    if (r != currentlyMovingRow)
                        r.Paint(e);
                }
            } else if (!collapsed) {
                foreach (PortRow r in rows) {
                    r.Paint(e);
                }
            }

            if (collapseButton != null) {
                if (collapseButton.IsMouseOverElement) {
                    // A hover highlight at alpha 80 made of a center band plus 1-px side columns
                    // inset by one pixel, which gives the button clipped corners.
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(80, 255, 255, 255))) {
                        Rectangle bounds = collapseButton.Bounds;
                        e.Graphics.FillRectangle(brush, bounds.Left + 1, bounds.Top + 1, 1, bounds.Height - 2);
                        e.Graphics.FillRectangle(brush, bounds.Left + 2, bounds.Top, bounds.Width - 4, bounds.Height);
                        e.Graphics.FillRectangle(brush, bounds.Right - 2, bounds.Top + 1, 1, bounds.Height - 2);
                    }
                }
                collapseButton.Paint(e);
            }
        }

        /// <summary>
        /// One line per row, each followed by a newline; returns an empty string when there are no
        /// rows.
        /// </summary>
        public string Text {
            get {
                StringBuilder total = new StringBuilder();
                foreach (PortRow row in rows) {
                    total.AppendLine(row.Text);
                }
                return total.ToString();
            }
        }


        /// <summary>
        /// Pointing at the same row and element again does not restart the 500 ms delay, so small
        /// moves inside an element keep the pending tooltip. A null element only clears the target.
        /// The timer is created on first use.
        /// </summary>
        void SetToolTip(PortRow row, DetailsElement element) {
            if (toolTipRow == row && toolTipElement == element)
                return;

            // reset
            if (toolTipTimer != null)
                toolTipTimer.Stop();
            
            if (toolTip != null)
                toolTip.Hide(this);

            if (element == null) {
                toolTipRow = null;
                toolTipElement = null;
                return;
            }

            // show
            toolTipRow = row;
            toolTipElement = element;

            if (toolTipTimer == null) {
                toolTipTimer = new Timer();
                toolTipTimer.Tick += toolTipTimer_Tick;
                toolTipTimer.Interval = 500;
            }
            toolTipTimer.Start();
        }

        /// <summary>
        /// Acts only when a tooltip target is set.
        /// </summary>
        void HideToolTip() {
            if (toolTipRow != null || toolTipElement != null) {
                toolTipRow = null;
                toolTipElement = null;

                if (toolTipTimer != null)
                    toolTipTimer.Stop();
                if (toolTip != null)
                    toolTip.Hide(this);
            }
        }

        /// <summary>
        /// The tick is one-shot. The text comes from the row's fixed button text, then from the
        /// BeforePortToolTipShown handler, then from a document built from the port. The collapse
        /// button's text reflects the current state. Any other element hides the tooltip.
        /// </summary>
        void toolTipTimer_Tick(object sender, EventArgs e) {
            toolTipTimer.Stop();
            currentToolTipDocument = null;

            if (toolTipElement == null) {
                HideToolTip();
                return;
            }

            string text;
            if (toolTipRow != null) {
                text = toolTipRow.GetToolTipOf(toolTipElement);
                if (text == null) {
                    if (BeforePortToolTipShown != null) {
                        PortToolTipEvenArgs toolTipEvenArgs = new PortToolTipEvenArgs(toolTipRow.Port);
                        BeforePortToolTipShown(this, toolTipEvenArgs);
                        currentToolTipDocument = toolTipEvenArgs.Document;
                        text = toolTipEvenArgs.ToolTipText;
                    } else {
                        currentToolTipDocument = ToolTipDocumentFactory.CreatePortDocument(
                            toolTipRow.Port.OriginalPort, 
                            ToolTipDocumentFactory.PreviewPortDocumentFormat, 
                            null,
                            _ => toolTipRow.Port);
                        text = currentToolTipDocument.ToString();
                    }
                }
            } else if (toolTipElement == collapseButton) {
                text = collapsed ? Translator.Tr("Expand Port Information") : Translator.Tr("Collapse Port Information");
            } else {
                HideToolTip();
                return;
            }
            
            if (toolTip == null) {
                toolTip = new ToolTip();
                toolTip.AutomaticDelay = 0;
                toolTip.Draw += ToolTip_Draw;
                toolTip.Popup += ToolTip_Popup;
            }

            // Owner drawing is switched on only when a document exists, so that Popup and Draw can
            // measure and render it.
            toolTip.OwnerDraw = currentToolTipDocument != null;

            Cursor cursor = Cursor;
            Point position = PointToClient(Control.MousePosition);
            // The tooltip sits at least 20 px below the pointer and 4 px below the element's
            // bottom.
            position.Y = Math.Max(position.Y + 20, toolTipElement.Bounds.Bottom+4);

            toolTip.Show(text, this, position);
        }

        /// <summary>
        /// Yields nothing when there is no row, port or OriginalPort. Popup and Draw each call it,
        /// so the resources are fetched anew each time.
        /// </summary>
        private IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> GetCurrentTipResources() {
            if (toolTipRow?.Port?.OriginalPort is null)
                yield break;

            var tagResources = ToolTipRenderer.GetTagResources(
                toolTipRow.Port.OriginalPort,
                ParentView.DataSourceColorProvider,
                isPortPreviewed: true);

            foreach (var resource in tagResources)
                yield return resource;
        }

        /// <summary>
        /// Measures the document on a screen device context with no width limit, so the tooltip
        /// window is sized to fit it.
        /// </summary>
        private void ToolTip_Popup(object sender, PopupEventArgs e) {
            if (currentToolTipDocument is null)
                return;

            using (var graphics = Graphics.FromHwnd(IntPtr.Zero)) {
                e.ToolTipSize = ToolTipRenderer.Measure(
                    graphics, 
                    currentToolTipDocument, 
                    EditorFonts.ToolTip, 
                    int.MaxValue, 
                    true, 
                    GetCurrentTipResources().ToArray());
            }
        }

        private void ToolTip_Draw(object sender, DrawToolTipEventArgs e) {
            if (currentToolTipDocument is null)
                return;
            
            ToolTipRenderer.DrawDocument(e, currentToolTipDocument, GetCurrentTipResources());
        }




		// Inner classes
		class PortRow : DetailsElement, IDisposable {
			/// <summary>
			/// Row flags packed into one field. A new row starts with only Visible set, so it is
			/// shown but not moveable, selected or array-capable.
			/// </summary>
			[Flags]
			enum RowState {
				None = 0,
				Visible = 0x01,
				Hovered = 0x02,
				Highlighted = 0x04,
				Selected = 0x08,
                Moveable = 0x10,
                ArrayHandlingAvailable = 0x20,
                ArrayHandlingEnabled = 0x40,
			}

			/// <summary>
			/// Children are created with the PortDetails control as their parent, not the row. The
			/// move button has no click handler because PortDetails handles dragging.
			/// </summary>
			InstancedPort port;
			RowState state = RowState.Visible;

			TextElement label;
            ButtonElement arrayButton;
			ButtonElement moveButton;
			ButtonElement visibilityButton;
			ButtonElement removeButton;
            LegendItemElement legendItem;


			public PortRow(PortDetails parent, InstancedPort port)
				: base(parent) {
				this.port = port;

				label = new TextElement(parent);
				legendItem = new LegendItemElement(parent);
                arrayButton = new ButtonElement(parent, Properties.Resources.ArrayIndexingMask);
                arrayButton.Clicked += EnableArrayHandlingMenuItem_Click;
				moveButton = new ButtonElement(parent, Properties.Resources.MoveHandleMask);

				visibilityButton = new ButtonElement(parent, Properties.Resources.VisibleMask);
				visibilityButton.Clicked += visibilityButton_Clicked;
				
				removeButton = new ButtonElement(parent, Properties.Resources.close);
				removeButton.Clicked += removeButton_Clicked;
			}

			/// <summary>
			/// Disposes the row's four buttons.
			/// </summary>
			public void Dispose() {
                removeButton.Dispose();
                visibilityButton.Dispose();
                moveButton.Dispose();
				arrayButton.Dispose();

                GC.SuppressFinalize(this);
            }


			/// <summary>
			/// True only when every bit in the flag is set.
			/// </summary>
			bool GetState(RowState flag) {
				return flag == (state & flag);
			}

			void SetState(RowState flag, bool value) {
				if (value)
					state |= flag;
				else
					state &= ~flag;
			}

			public new PortDetails Parent {
				get { return (PortDetails)base.Parent; }
			}

			public InstancedPort Port {
				get { return port; }
			}

			/// <summary>
			/// Each state setter refreshes the label color only when its value actually changes.
			/// </summary>
			public bool Hovered {
				get { return GetState(RowState.Hovered); }
				private set {
					if (GetState(RowState.Hovered) != value) {
						SetState(RowState.Hovered, value);
						UpdateLabelForeColor();
					}
				}
			}

			public bool Highlighted {
				get { return GetState(RowState.Highlighted); }
				set {
					if (GetState(RowState.Highlighted) != value) {
						SetState(RowState.Highlighted, value);
						UpdateLabelForeColor();
					}
				}
			}

			public bool Selected {
				get { return GetState(RowState.Selected); }
				set {
					if (GetState(RowState.Selected) != value) {
						SetState(RowState.Selected, value);
						UpdateLabelForeColor();
					}
				}
			}

			/// <summary>
			/// Grays the move, swatch, visibility and remove elements. The array button's gray
			/// state is set separately by SetArrayHandlingOptions.
			/// </summary>
			public bool PortVisible {
				get { return GetState(RowState.Visible); }
				set {
					if (GetState(RowState.Visible) != value) {
						SetState(RowState.Visible, value);

						moveButton.Grayed = !value;
						legendItem.Grayed = !value;
						visibilityButton.Grayed = !value;
						removeButton.Grayed = !value;

						UpdateLabelForeColor();
						Invalidate();
					}
				}
			}

			/// <summary>
			/// Decides whether the move handle is painted, hit-tested and able to start a drag, and
			/// whether Bring to Front and Send to Back are enabled.
			/// </summary>
			public bool PortMoveable {
				get { return GetState(RowState.Moveable); }
				set {
					if(GetState(RowState.Moveable) != value) {
						SetState(RowState.Moveable, value);
						moveButton.Invalidate();
					}
				}
			}

			/// <summary>
			/// True when either array flag is set. Enabled but not available still shows the
			/// button, with a disabled but checked menu item.
			/// </summary>
			public bool ArrayHandlingVisible {
				get { return (state & (RowState.ArrayHandlingAvailable | RowState.ArrayHandlingEnabled)) != 0; }
			}

			public string Text {
				get { return label.Text; }
				set { label.Text = value; }
			}


			/// <summary>
			/// The swatch counts as part of the label for clicks and the context menu.
			/// </summary>
			public Rectangle LabelBounds {
				get { return Rectangle.Union(label.Bounds, legendItem.Bounds); }
			}

			public Rectangle MoveButtonBounds {
				get { return moveButton.Bounds; }
			}


			/// <summary>
			/// The order matters: GetElementAt and mouse dispatch stop at the first match. Hidden
			/// move and array buttons are left out.
			/// </summary>
			protected IEnumerable<DetailsElement> Elements {
				get {
					yield return label;
					yield return legendItem;
					if( PortMoveable )
						yield return moveButton;
                    if (ArrayHandlingVisible)
                        yield return arrayButton;
					yield return visibilityButton;
					yield return removeButton;
				}
			}

            /// <summary>
            /// Returns null for the label and the swatch, which makes PortDetails fall back to the
            /// port tooltip.
            /// </summary>
            public string GetToolTipOf(DetailsElement element) {
                if (PortMoveable && element == moveButton)
                    return Translator.Tr("Move Port Data Layer");
                if (ArrayHandlingVisible && element == arrayButton)
                    return GetState(RowState.ArrayHandlingAvailable) ? Translator.Tr("Toggle Port Data Array Navigation") : Translator.Tr("Port with Array Navigation");
                if (element == visibilityButton)
                    return Translator.Tr("Toggle Port Data Visibility in Preview");
                if (element == removeButton)
					return Translator.Tr("Remove Port Data from Preview");
                return null;
            }


			/// <summary>
			/// Builds a new menu on each call; the caller owns it. The bold Navigate item marks the
			/// default action. DPI scaling sets the image size, for example 16 × 1.5 = 24 px.
			/// </summary>
			internal ContextMenuStrip CreateContextMenu() {
				ToolStripMenuItem navigateMenuItem = new ToolStripMenuItem();
				navigateMenuItem.Text = Translator.Tr("Show Preview Source");
				navigateMenuItem.Click += navigateMenuItem_Click;
                navigateMenuItem.Font = new Font(navigateMenuItem.Font, FontStyle.Bold);

				ToolStripMenuItem selectMenuItem = new ToolStripMenuItem();
				selectMenuItem.Text = Selected ? Translator.Tr("Deselect") : Translator.Tr("Select");
				selectMenuItem.Click += selectMenuItem_Click;

                ToolStripMenuItem enableArrayHandlingMenuItem = null;
                if (ArrayHandlingVisible) {
                    enableArrayHandlingMenuItem = new ToolStripMenuItem();
                    enableArrayHandlingMenuItem.Text = Translator.Tr("Use Array Navigation");
                    enableArrayHandlingMenuItem.Enabled = GetState(RowState.ArrayHandlingAvailable);
                    enableArrayHandlingMenuItem.Checked = GetState(RowState.ArrayHandlingEnabled);
                    enableArrayHandlingMenuItem.Click += EnableArrayHandlingMenuItem_Click;
                }

				ToolStripMenuItem visibilityMenuItem = new ToolStripMenuItem();
                visibilityMenuItem.Text = PortVisible ? Translator.Tr("Hide Layer") : Translator.Tr("Show Layer");
				visibilityMenuItem.Click += visibilityButton_Clicked;

				ToolStripMenuItem selectToFrontMenuItem = new ToolStripMenuItem();
				selectToFrontMenuItem.Text = Translator.Tr("Bring to Front");
				selectToFrontMenuItem.Image = Properties.Resources.BringToFront;
				selectToFrontMenuItem.Enabled = PortMoveable;
				selectToFrontMenuItem.Click += bringToFrontMenuItem_Click;

				ToolStripMenuItem selectToBackMenuItem = new ToolStripMenuItem();
				selectToBackMenuItem.Text = Translator.Tr("Send to Back");
				selectToBackMenuItem.Image = Properties.Resources.SendToBack;
				selectToBackMenuItem.Enabled = PortMoveable;
				selectToBackMenuItem.Click += sendToBackMenuItem_Click;

				ToolStripMenuItem removeMenuItem = new ToolStripMenuItem();
				removeMenuItem.Text = Translator.Tr("Remove from View");
				removeMenuItem.Image = Properties.Resources.Remove;
				removeMenuItem.Click += removeButton_Clicked;

				ContextMenuStrip menu = new ContextMenuStrip();
				menu.ImageScalingSize = new Size((int)(16 * HighDPIHelper.RelativeDPI), (int)(16 * HighDPIHelper.RelativeDPI));
				menu.Items.Add(navigateMenuItem);
				menu.Items.Add(selectMenuItem);
				menu.Items.Add(new ToolStripSeparator());
                if (enableArrayHandlingMenuItem != null)
                    menu.Items.Add(enableArrayHandlingMenuItem);
                menu.Items.Add(visibilityMenuItem);
				menu.Items.Add(selectToFrontMenuItem);
				menu.Items.Add(selectToBackMenuItem);
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(removeMenuItem);
				return menu;
			}

			/// <summary>
			/// The widths are summed plus 9; the height is the larger of the label and remove
			/// button heights plus 1. The move button's width counts even when the row cannot move.
			/// Example: label 80×15, swatch 4, move 10, no array column, visibility 12, remove
			/// 12×12 gives 127×16.
			/// </summary>
			public override Size GetPreferredSize() {
				Size labelSize = label.GetPreferredSize();
                Size moveButtonSize = moveButton.GetPreferredSize();
                Size arrayButtonSize = Parent.ArrayHandlingColVisible ? arrayButton.GetPreferredSize() : Size.Empty;
				Size legendSize = legendItem.GetPreferredSize();
				Size visibilityButtonSize = visibilityButton.GetPreferredSize();
				Size removeButtonSize = removeButton.GetPreferredSize();

                return new Size(labelSize.Width + legendSize.Width + moveButtonSize.Width + arrayButtonSize.Width + visibilityButtonSize.Width + removeButtonSize.Width + 9, Math.Max(labelSize.Height, removeButtonSize.Height) + 1);
			}

			/// <summary>
			/// Checks children in Elements order and returns the first whose bounds contain the
			/// point.
			/// </summary>
			public DetailsElement GetElementAt(Point location) {
				foreach (DetailsElement el in Elements) {
					if (el.Bounds.Contains(location))
						return el;
				}
				return null;
			}
			

			/// <summary>
			/// The array button is grayed when available but not enabled. With neither flag set,
			/// Grayed is left unchanged because the button is not shown.
			/// </summary>
			public void SetArrayHandlingOptions(bool available, bool enabled) {
                SetState(RowState.ArrayHandlingAvailable, available);
                SetState(RowState.ArrayHandlingEnabled, enabled);
                if (ArrayHandlingVisible)
                    arrayButton.Grayed = !GetState(RowState.ArrayHandlingEnabled);
            }

            /// <summary>
            /// Repaints the swatch only when the color or the mode changes.
            /// </summary>
            public void SetLegendColor(Color color, LegendColor type) {
                if (legendItem.Color != color || legendItem.LegendItemType != type) {
                    legendItem.Color = color;
                    legendItem.LegendItemType = type;
                    legendItem.Invalidate();
                }
            }

            

            /// <summary>
            /// Priority order: highlighted or selected gives pale yellow, then hovered white, then
            /// visible light green, otherwise gray.
            /// </summary>
            void UpdateLabelForeColor() {
                if ((state & (RowState.Highlighted | RowState.Selected)) != 0)
                    label.ForeColor = Color.FromArgb(255, 255, 130);
                else if (Hovered)
                    label.ForeColor = Color.White;
                else if (PortVisible)
                    label.ForeColor = Color.LightGreen;
                else
                    label.ForeColor = Color.Gray;
            }




			/// <summary>
			/// Only requests the change; Selected is updated when the host calls SetSelectedPort.
			/// </summary>
			void selectMenuItem_Click(object sender, EventArgs e) {
				Parent.OnPortSelectRequested((Selected) ? null : Port);
			}



            void EnableArrayHandlingMenuItem_Click(object sender, EventArgs e) {
                Parent.OnArrayHandlingClicked(new PortEventArgs(port));
            }


            /// <summary>
            /// Flips the row's state before raising the event, so handlers see the new visibility.
            /// Shared by the button and the menu item.
            /// </summary>
            void visibilityButton_Clicked(object sender, EventArgs e) {
				PortVisible = !PortVisible;
                Parent.OnVisibilityToggled(new PortEventArgs(port));
			}

			/// <summary>
			/// Only requests removal; the row stays until the host calls RemovePort.
			/// </summary>
			void removeButton_Clicked(object sender, EventArgs e) {
				Parent.OnRemoveRequested(new PortEventArgs(port));
			}

            /// <summary>
            /// Reordering goes through the parent, which asks for approval via PortMoveRequested.
            /// </summary>
            void sendToBackMenuItem_Click(object sender, EventArgs e) {
                Parent.MoveRowToBack(this);
            }

            void bringToFrontMenuItem_Click(object sender, EventArgs e) {
                Parent.MoveRowToFront(this);
            }

            void navigateMenuItem_Click(object sender, EventArgs e) {
                OnPortNavigationRequested();
            }

			void OnPortNavigationRequested() {
                Parent.OnPortNavigationRequested(Port);
			}


            /// <summary>
            /// Every child sees the move. Hover then depends on the label's bounds alone, not on
            /// the swatch.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e) {
                foreach (DetailsElement element in Elements) {
                    element.HandleMouseMove(e);
                }

                Hovered = label.Bounds.Contains(e.Location);
				base.OnMouseMove(e);
            }

            /// <summary>
            /// Dispatch stops at the first child that handles the event; the base handler runs only
            /// if none does.
            /// </summary>
            protected override bool OnMouseDown(MouseEventArgs e) {
                foreach (DetailsElement element in Elements) {
                    if (element.HandleMouseDown(e))
                        return true;
                }
                return base.OnMouseDown(e);
            }

            protected override bool OnMouseUp(MouseEventArgs e) {
                foreach (DetailsElement element in Elements) {
                    if (element.HandleMouseUp(e))
                        return true;
                }
                return base.OnMouseUp(e);
            }

            protected override bool OnClicked(MouseEventArgs e) {
                foreach (DetailsElement element in Elements) {
                    if (element.HandleMouseClick(e))
                        return true;
                }
                return base.OnClicked(e);
            }

            protected override bool OnMouseDoubleClick(MouseEventArgs e) {
                foreach (DetailsElement element in Elements) {
                    if (element.HandleMouseDoubleClick(e))
                        return true;
                }
                return base.OnMouseDoubleClick(e);
            }


            /// <summary>
            /// Lays out children from right to left with 3 px gaps, each vertically centered.
            /// Example: a row top of 40, height 16 and a 12-px mask give Y = 40 + 8 − 6 = 42. Empty
            /// bounds zero every child, so collapsed rows cannot be hit.
            /// </summary>
            protected override void OnBoundsChanged() {
				base.OnBoundsChanged();

				Rectangle bounds = Bounds;
				if (bounds.IsEmpty) {
					removeButton.Bounds = Rectangle.Empty;
					visibilityButton.Bounds = Rectangle.Empty;
                    arrayButton.Bounds = Rectangle.Empty;
                    moveButton.Bounds = Rectangle.Empty;
					legendItem.Bounds = Rectangle.Empty;
					label.Bounds = Rectangle.Empty;
				} else {
					removeButton.Bounds = new Rectangle(Bounds.Right - removeButton.MaskSize.Width, Bounds.Top + Bounds.Height / 2 - removeButton.MaskSize.Height / 2, removeButton.MaskSize.Width, removeButton.MaskSize.Height);
					visibilityButton.Bounds = new Rectangle(removeButton.Bounds.Left - visibilityButton.MaskSize.Width - 3, Bounds.Top + Bounds.Height / 2 - visibilityButton.MaskSize.Height / 2, visibilityButton.MaskSize.Width, visibilityButton.MaskSize.Height);

                    int borderBounduaryX;
                    // The column follows the parent flag, not this row, so buttons align even in
                    // rows without an array button.
                    if (Parent.ArrayHandlingColVisible) {
                        arrayButton.Bounds = new Rectangle(visibilityButton.Bounds.Left - arrayButton.MaskSize.Width - 3, Bounds.Top + Bounds.Height / 2 - arrayButton.MaskSize.Height / 2, arrayButton.MaskSize.Width, arrayButton.MaskSize.Height);
                        borderBounduaryX = arrayButton.Bounds.X;
                    } else {
                        arrayButton.Bounds = Rectangle.Empty;
                        borderBounduaryX = visibilityButton.Bounds.X;
                    }

					moveButton.Bounds = new Rectangle(borderBounduaryX - moveButton.MaskSize.Width - 3, Bounds.Top + Bounds.Height / 2 - moveButton.MaskSize.Height / 2, moveButton.MaskSize.Width, moveButton.MaskSize.Height);
					// The swatch is inset 2 px from the top and is 5 px shorter than the row; the
					// label then fills up to 1 px before it.
					legendItem.Bounds = new Rectangle(moveButton.Bounds.Left - LegendItemElement.BoxWidth - 3, Bounds.Top + 2, LegendItemElement.BoxWidth, Bounds.Height - 5);
					label.Bounds = Rectangle.FromLTRB(Bounds.Left, Bounds.Top, legendItem.Bounds.Left - 1, Bounds.Bottom - 1);
				}
            }


			/// <summary>
			/// Rows outside the clip are skipped. A row whose array button is hidden still leaves
			/// its column empty when the parent reserves it.
			/// </summary>
			public override void Paint(PaintEventArgs e) {
				if (!Bounds.IntersectsWith(e.ClipRectangle))
					return;

                label.Paint(e);
				legendItem.Paint(e);
                if (ArrayHandlingVisible)
                    arrayButton.Paint(e);
                if( PortMoveable )
					moveButton.Paint(e);
				visibilityButton.Paint(e);
				removeButton.Paint(e);
			}
		}

		class LegendItemElement : DetailsElement {
            /// <summary>
            /// Scaled with DPI, for example 4 × 1.25 = 5 px; the preferred height follows the
            /// parent font.
            /// </summary>
            public static readonly int BoxWidth = (int)(4 * HighDPIHelper.RelativeDPI);
            
            public Color Color { get; set; } = Color.Black;
            public LegendColor LegendItemType;
            public bool Grayed;


            public LegendItemElement(ViewDetails parent)
                : base(parent) {
            }

            public override Size GetPreferredSize() {
                return new Size(BoxWidth, (int)Parent.Font.GetHeight());
            }

            /// <summary>
            /// None draws nothing, even when grayed. Grayed overrides the color for the other
            /// modes, and a Solid transparent color draws nothing.
            /// </summary>
            public override void Paint(PaintEventArgs e) {
                if (LegendItemType == LegendColor.None)
                    return;

                if (Grayed) {
                    e.Graphics.FillRectangle(Brushes.Gray, Bounds);

                } else if (LegendItemType == LegendColor.Solid) {
                    if (Color != Color.Transparent) {
                        using (SolidBrush brush = new SolidBrush(Color)) {
                            e.Graphics.FillRectangle(brush, Bounds);
                        }
                    }

                } else if (LegendItemType == LegendColor.Mix) {
                    // Each band is a third of the height by integer division; a height of 12 gives
                    // bands at 0, 4 and 8, each 4 px tall.
                    e.Graphics.FillRectangle(Brushes.CadetBlue, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height / 3);
                    e.Graphics.FillRectangle(Brushes.Orange, Bounds.X, Bounds.Y + Bounds.Height / 3, Bounds.Width, Bounds.Height / 3);
                    e.Graphics.FillRectangle(Brushes.DarkGreen, Bounds.X, Bounds.Y + 2 * Bounds.Height / 3, Bounds.Width, Bounds.Height / 3);

                }
            }
        }
	}
}
