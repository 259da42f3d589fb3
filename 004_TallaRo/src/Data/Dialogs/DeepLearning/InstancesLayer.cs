/*
 * Paints the masks of training instances onto one transparent bitmap layer, each in its class
 * colour, then refreshes the mip map.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning {
	internal class InstancesLayer : RegionShape {
		public InstancesLayer() : base(1, 1) {
		}

		public override void Clear() {
			base.Clear();
			using (var g = Graphics.FromImage(Bitmap)) {
				g.Clear(Color.Transparent);
			}
			UpdateMipMap();
		}

		internal void ImportInstances(IEnumerable<TrainingObjectWrapper> enumerable) {
			Clear();
			// Empty input leaves the freshly cleared layer.
			if (!enumerable.Any()) return;
			var masks = enumerable.Select(e => e.Object as ObjectMask);
			// The layer takes the largest frame width and height, e.g. frames 100x50 and 80x120
			// give 100x120.
			var maxWidth = masks.Max(o => o.Mask.Region.FrameWidth);
			var maxHeight = masks.Max(o => o.Mask.Region.FrameHeight);
			Size = new Size(maxWidth, maxHeight);
			foreach (var mask in masks) {
				DrawRegion(Bitmap, mask.Mask.Region, mask.Class.AsColor);
			}
			UpdateMipMap();
		}
	}
}
