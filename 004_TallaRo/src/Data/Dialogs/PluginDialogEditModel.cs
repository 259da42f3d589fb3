using Garmetra;
using WelreVio.Data;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
	/// <summary>
	/// Class that implements the plugin dialog for editing an edge model.
	/// Every data dialog has to implement IDataDialog interface.
	/// </summary>
	internal abstract class PluginDialogEditModel : IAttributeContainer, IDataDialog, IDisposable
	{
		private EditModelWindow _modelWindow;
		
		private readonly ModelType _modelType;
		private readonly bool experimental;
		private string _currentFileName;
		private byte[] _parameters;

		/// <summary>
		/// Specifies which data type this data dialog can operate on.
		/// </summary>
		/// <returns>Name of editable data type.</returns>
		public abstract string SupportedDataType();

		protected DialogResult Result = DialogResult.OK;

		protected PluginDialogEditModel(ModelType modelType)
		{
			_modelType = modelType;
			_modelWindow = new EditModelWindow(_modelType, false);
		}

		protected PluginDialogEditModel(bool isExperimental)
		{
			this.experimental = isExperimental;
			this._modelType = ModelType.EdgeModel;
			_modelWindow = new EditModelWindow(_modelType, this.experimental);
		}

		internal EditModelWindow Window
		{
			get
			{
				if (_modelWindow == null)
				{
					_modelWindow = new EditModelWindow(_modelType, experimental);
				}
				return _modelWindow;
			}
		}

		public bool HideSelectors 
		{
			get
			{
				return _modelWindow.HideSelectors;
			}
			set
			{
				_modelWindow.HideSelectors = value;
			}
		}

		/// <summary>
		/// Set data edited by this data dialog.
		/// </summary>
		/// <param name="data">Data to edit.</param>
		/// <param name="displayName">Name of the data. Can be displayed on the dialog.</param>
		public void SetData(object data, string displayName)
		{
			if (!(data is Garmetra.Data))
				return;
			
			var typeName = (data as Garmetra.Data).TypeName;
			if (!SupportedDataType().Equals(typeName))
				throw(new Exception(string.Format("Type {0} is not supported.", typeName)));

			Window.Text = string.Format(Translator.Tr("{0} - Model Definition"), displayName);
		}

		/// <summary>
		/// Returns data edited by this dialog.
		/// This should be the same data as previously given by SetData method.
		/// </summary>
		/// <returns>Data edited by this dialog.</returns>
		public object GetData()
		{
			return Window.GetData();
		}

		/// <summary>
		/// Gets or sets state of the data dialog.
		/// IDataDialog state is used while reopening the dialog to restore the view of the window.
		/// If reopening is not allowed, the state getter should return null.
		/// </summary>
		public IEditorState State
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Sets resources in the edited document.
		/// </summary>
		/// <param name="resources">Document resources to be used by this dialog.</param>
		public void SetResources(List<IDataResource> resources)
		{
			Window.SetResources(resources);
		}

		/// <summary>
		/// Gets resources in the edited document.
		/// </summary>
		/// <returns>Edited resources.</returns>
		public List<IDataResource> GetResources()
		{
			return null;
		}

		/// <summary>
		/// Shows the data dialog.
		/// </summary>
		/// <param name="owner">Control that can be used as the dialogs owner.</param>
		/// <returns></returns>
		public DialogResult ShowDialog(Control owner)
		{
			Window.BeforeDialogShow();
			Result = Window.ShowDialog(owner);
			return Result;
		}

		/// <summary>
		/// Return a list of types of data that this dialog can edit.
		/// </summary>
		public string[] DataTypes
		{
			get { return new string[] { SupportedDataType() }; }
		}

		/// <summary>
		/// PLUGINCONFIG carries this dialog's own saved settings. An empty or null payload keeps
		/// the previous parameters but still records the file name. All other attributes go to the
		/// window.
		/// </summary>
		public void SetAttribute(string name, string fileName, byte[] data)
		{
			if (name == "PLUGINCONFIG")
			{
				if (data != null && data.Length > 0)
				{
					_parameters = data;
					Window.LoadParameters(_parameters);
				}
				_currentFileName = fileName;
				return;
			}
			Window.SetAttribute(name, fileName, data);
		}
		
		/// <summary>
		/// Generates new plugin configuration file name basing on Guid.
		/// </summary>
		/// <returns>New file name.</returns>
		private string GenerateNewFileName()
		{
			// Produces names like "1a2b3c4d.EdgeModel.avconfig" from the first 8 hex characters of
			// a new Guid.
			return "" + Guid.NewGuid().ToString().Substring(0, 8) + "." + SupportedDataType() + ".avconfig";
		}

		/// <summary>
		/// The name argument is ignored; the same PLUGINCONFIG attribute is always returned.
		/// </summary>
		public Tuple<string, byte[]> GetAttribute(string name)
		{
			return GetModelAttribute();
		}

		/// <summary>
		/// After OK, the window's current settings are saved under an existing or newly generated
		/// name. Otherwise the bytes that were loaded are returned unchanged, which may be null.
		/// </summary>
		private Tuple<string, byte[]> GetModelAttribute()
		{
			byte[] parameters;

			if (Result == DialogResult.OK)
			{
				if (string.IsNullOrEmpty(_currentFileName))
				{
					_currentFileName = GenerateNewFileName();
				}
				parameters = Window.SaveParameters();
			}
			else
			{
				parameters = _parameters;
			}
				
			return new Tuple<string, byte[]>(_currentFileName, parameters);

		}

		public IEnumerable<Tuple<string, string, byte[]>> Attributes()
		{
			var parameters = GetModelAttribute();
			
			// With no parameters, no attribute is emitted at all.
			if (parameters.Item2 == null)
				yield break;
			
			yield return new Tuple<string, string, byte[]>("PLUGINCONFIG", parameters.Item1, parameters.Item2);
		}

		public void Dispose()
		{
			if (Window != null)
			{
				Window.Dispose();
				_modelWindow = null;
			}
		}
	}
}
