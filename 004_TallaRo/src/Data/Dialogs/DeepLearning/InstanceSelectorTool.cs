/*
 * Turns mouse input on a view panel into instance selection, editing and context-menu events. The
 * subscriber to GetObjectUnderCursor hit-tests each point and returns the objects found there.
 * Hovering over an object shows a hand cursor. Releasing the left or right button selects the
 * first hit, and a right release also refills a reused context menu through subscribers before
 * showing it. A left double-click records the hit object, and the following mouse-up raises the
 * edit event for it.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Studio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning {
	internal class InstanceSelectorTool : ToolBase {
		public delegate List<TrainingObjectWrapper> GetObjectUnderCursorDelegate(Int32 x, Int32 y);
		public event GetObjectUnderCursorDelegate GetObjectUnderCursor;
		public event Action<TrainingObjectWrapper> InstanceSelected;
		public event Action<TrainingObjectWrapper> InstanceEdited;
		public event Action<TrainingObjectWrapper, ContextMenuStrip, Point> ContextMenuOpenedOnInstance;

		public InstanceSelectorTool(ViewPanel viewPanel) : base(viewPanel) { }

		#region Inherited

		public override string Description {
			get { return Translator.Tr("Selection: Selects object's instances."); }
		}
		protected override void Dispose(Boolean disposing) {
			menu?.Dispose();
		}
		public override Boolean OnMouseMove(MouseEventArgs e) {
			// With no subscriber the result is null, so the move is reported as unhandled.
			var objects = GetObjectUnderCursor?.Invoke(e.X, e.Y);
			if (objects == null) return false;

			if (objects.Any()) {
				SetCursor(TallaRo.Studio.Cursors.Hand);
				return true;
			}
			// The cursor is reset only when it differs from the default.
			if (Cursor != DefaultCursor) SetCursor(DefaultCursor);

			return base.OnMouseMove(e);
		}
		public override Boolean OnMouseUp(MouseEventArgs e) {
			var objects = GetObjectUnderCursor?.Invoke(e.X, e.Y);
			if (objects == null) return false;
			if (objects.Any()) {
				if (e.Button == MouseButtons.Left) {
					InstanceSelected?.Invoke(objects.First());
				} else if (e.Button == MouseButtons.Right) {
					InstanceSelected?.Invoke(objects.First());

					// The same menu is reused on every right-click, so old items are removed
					// before subscribers add new ones for this instance.
					foreach (MenuItem item in menu.Items.OfType<MenuItem>()) {
						item.Dispose();
					}
					menu.Items.Clear();
					ContextMenuOpenedOnInstance?.Invoke(objects.First(), menu, e.Location);
					menu.Show(viewPanel, e.Location);
				}
			} 
			// A double-click only stores its object, and the edit fires on the mouse-up that
			// follows it, after any selection above.
			if (objectUnderdoubleClick != null) {
				InstanceEdited?.Invoke(objectUnderdoubleClick);
				objectUnderdoubleClick = null;
				return true;
			}
			return base.OnMouseUp(e);
		}
		public override Boolean OnMouseDoubleClick(MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				var objects = GetObjectUnderCursor?.Invoke(e.X, e.Y);
				if (objects != null && objects.Any()) {
					// When several objects overlap, the first returned one is taken.
					objectUnderdoubleClick = objects.First();
					return true;
				}
			}
			return base.OnMouseDoubleClick(e);
		}
		#endregion

		private ContextMenuStrip menu = new ContextMenuStrip();
		private TrainingObjectWrapper objectUnderdoubleClick;
	}
}
