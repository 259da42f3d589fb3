using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// Video box showing an image and up to sixteen primitives (shapes) drawn over it.
	/// </summary>
	[HMITranslatedDescription("Displays dynamically generated image and a set of 2D primitives.")]
	public class View2DBox : BaseView2DBox
	{
		protected override View2DBoxPrimitive CreateFixedPrimitive(int index)
		{
			return new View2DBoxPrimitive(this, index);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 11)]
		[HMITranslatedDescription("1st primitive shown over the image.")]
		public View2DBoxPrimitive Primitive1 { get { return GetFixedPrimitive(0); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 21)]
		[HMITranslatedDescription("2nd primitive shown over the image.")]
		public View2DBoxPrimitive Primitive2 { get { return GetFixedPrimitive(1); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 31)]
		[HMITranslatedDescription("3rd primitive shown over the image.")]
		public View2DBoxPrimitive Primitive3 { get { return GetFixedPrimitive(2); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 41)]
		[HMITranslatedDescription("4th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive4 { get { return GetFixedPrimitive(3); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 51)]
		[HMITranslatedDescription("5th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive5 { get { return GetFixedPrimitive(4); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 61)]
		[HMITranslatedDescription("6th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive6 { get { return GetFixedPrimitive(5); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 71)]
		[HMITranslatedDescription("7th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive7 { get { return GetFixedPrimitive(6); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 81)]
		[HMITranslatedDescription("8th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive8 { get { return GetFixedPrimitive(7); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 91)]
		[HMITranslatedDescription("9th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive9 { get { return GetFixedPrimitive(8); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 101)]
		[HMITranslatedDescription("10th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive10 { get { return GetFixedPrimitive(9); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 111)]
		[HMITranslatedDescription("11th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive11 { get { return GetFixedPrimitive(10); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 121)]
		[HMITranslatedDescription("12th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive12 { get { return GetFixedPrimitive(11); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 131)]
		[HMITranslatedDescription("13th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive13 { get { return GetFixedPrimitive(12); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 141)]
		[HMITranslatedDescription("14th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive14 { get { return GetFixedPrimitive(13); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 151)]
		[HMITranslatedDescription("15th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive15 { get { return GetFixedPrimitive(14); } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Input, SortingOrder = 161)]
		[HMITranslatedDescription("16th primitive shown over the image.")]
		public View2DBoxPrimitive Primitive16 { get { return GetFixedPrimitive(15); } }
	}
}
