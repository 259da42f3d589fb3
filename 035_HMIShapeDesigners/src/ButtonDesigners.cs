using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data.Dialogs;
using WelreVio.Data;
using WelreVio.Imaging;

namespace HMI.ShapeDesigners
{
	/// <summary>
	/// HMI button that opens the data editor of its value type; the value edited there becomes the
	/// control's value. While the editor is open, values written to the control are ignored.
	/// </summary>
	public class ButtonDesinger<T> : Button where T : BasicGarmetraType, new()
	{
		private readonly string typeName;
		private readonly string windowTitle;
		private T value = new T();
		private bool isEditorOpened;

		public ButtonDesinger(string typeName, string windowTitle, string iconName)
		{
			this.typeName = typeName;
			this.windowTitle = windowTitle;
			Text = windowTitle;
			Image = LoadIcon(iconName);
			TextImageRelation = TextImageRelation.ImageBeforeText;
		}

		/// <summary>
		/// Icons of the editors are embedded beside this class; a missing one gives a blank image.
		/// </summary>
		private static Image LoadIcon(string iconName)
		{
			var stream = typeof(ButtonDesinger<T>).Assembly.GetManifestResourceStream(typeof(ButtonDesinger<T>).Namespace + "." + iconName);
			return stream != null ? Image.FromStream(stream) : new Bitmap(16, 16);
		}

		[HMIStatePort()]
		[Browsable(false)]
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Out)]
		public T Value
		{
			get { return value; }
			set
			{
				if (IsEditorOpened) return;
				this.value = value ?? new T();
			}
		}

		[Browsable(false)]
		public bool IsEditorOpened
		{
			get { return isEditorOpened; }
		}

		/// <summary>
		/// Resources the editor gets besides the value (images, regions, alignments).
		/// </summary>
		protected virtual void FillAdditionalResources(List<IDataResource> resources)
		{
		}

		/// <summary>
		/// Attributes sent to an editor that takes them (an IAttributeContainer) before it opens.
		/// </summary>
		protected virtual void FillAdditionalAttributes(IAttributeContainer container)
		{
		}

		/// <summary>
		/// Called with the editor's attributes after it was closed with OK.
		/// </summary>
		protected virtual void ReadAdditionalAttributes(IAttributeContainer container)
		{
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (DesignMode || isEditorOpened)
				return;
			using (IDataDialog dialog = DataHandlerManager.Instance.GetDialogEditor(typeName))
			{
				if (dialog == null)
					return;
				isEditorOpened = true;
				try
				{
					var resources = new List<IDataResource>();
					FillAdditionalResources(resources);
					dialog.SetResources(resources);
					var container = dialog as IAttributeContainer;
					if (container != null)
						FillAdditionalAttributes(container);
					dialog.SetData(value.GarmetraValue.Clone(), windowTitle);
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return;
					var result = new T();
					result.GarmetraValue = (Garmetra.Data)dialog.GetData();
					value = result;
					if (container != null)
						ReadAdditionalAttributes(container);
				}
				finally
				{
					isEditorOpened = false;
				}
			}
		}
	}

	/// <summary>
	/// Editor button with an alignment input: the shapes are edited in the coordinate system given
	/// to Alignment.
	/// </summary>
	public class ButtonDesignerWithAligment<T> : ButtonDesinger<T> where T : BasicGarmetraType, new()
	{
		private GarmetraCoordinateSystem2D alignment = new GarmetraCoordinateSystem2D();

		public ButtonDesignerWithAligment(string typeName, string windowTitle, string iconName)
			: base(typeName, windowTitle, iconName)
		{
		}

		[Browsable(false)]
		[HMIBrowsable(false)]
		[HMIPortProperty(HMIPortDirection.In)]
		public GarmetraCoordinateSystem2D Alignment
		{
			get { return alignment; }
			set
			{
				if (IsEditorOpened) return;
				alignment = value ?? new GarmetraCoordinateSystem2D();
			}
		}

		protected override void FillAdditionalResources(List<IDataResource> resources)
		{
			base.FillAdditionalResources(resources);
			CoordinateSystemResource absoluteCoordinateSystemResource = CoordinateSystemResource.GetAbsoluteSystem();
			resources.Add(absoluteCoordinateSystemResource);
			if (alignment.IsDefault())
			{
				absoluteCoordinateSystemResource.IsDefault = true;
			}
			else
			{
				var resource = new CoordinateSystemResource();
				resource.Transform = alignment.GarmetraValue.CloneDepth().asStruct();
				resource.Caption = "inAlignment";
				resource.IsDefault = true;
				resources.Add(resource);
			}
		}
	}

	/// <summary>
	/// Editor button that keeps the editor's own settings (its attributes) from one opening to the
	/// next.
	/// </summary>
	public class ButtonDesignerWithPluginConfiguration<T> : ButtonDesinger<T> where T : BasicGarmetraType, new()
	{
		private readonly List<Tuple<string, string, byte[]>> pluginConfiguration = new List<Tuple<string, string, byte[]>>();

		public ButtonDesignerWithPluginConfiguration(string typeName, string windowTitle, string iconName)
			: base(typeName, windowTitle, iconName)
		{
		}

		protected override void FillAdditionalAttributes(IAttributeContainer container)
		{
			base.FillAdditionalAttributes(container);
			foreach (var attribute in pluginConfiguration)
				container.SetAttribute(attribute.Item1, attribute.Item2, attribute.Item3);
		}

		protected override void ReadAdditionalAttributes(IAttributeContainer container)
		{
			base.ReadAdditionalAttributes(container);
			var attributes = container.Attributes();
			if (attributes == null)
				return;
			pluginConfiguration.Clear();
			pluginConfiguration.AddRange(attributes);
		}
	}
}
