/*
 * Edits a "Font" struct value through the standard Windows Forms font picker. SetData keeps the
 * value only when it is a struct named "Font". ShowDialog turns its Name, Size and four style
 * flags into a System.Drawing.Font to preset the picker, and on OK writes the chosen font back
 * into that same struct, which GetData returns. Resources and editor state are not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Data;
using Garmetra;

namespace TallaRo.Data.Dialogs
{
	/// <summary>
	/// Editor of TallaRo Font.
	/// </summary>
	public class PluginDialogFont : IDataDialog, IDisposable
	{
		private static string[] dataTypes = { "Font" };

		public void SetData(object data, string displayName)
		{
			var dataObj = data as Garmetra.Data;
			// A value of any other type leaves data null, so ShowDialog then returns Cancel
			// without opening the picker.
			if (dataObj != null && dataObj.GetRootType().Kind == TypeKind.STRUCT && dataObj.TypeName == "Font")
				this.data = dataObj.asStruct();
			else
				this.data = null;
		}

		public DialogResult ShowDialog(Control owner)
		{
			if (data == null)
				return DialogResult.Cancel;

			// Each true flag adds its bit; for example, Bold and Italic set to true give Bold |
			// Italic.
			FontStyle style = FontStyle.Regular;
			if (data["Bold"].asBool().Value)
				style |= FontStyle.Bold;
			if (data["Italic"].asBool().Value)
				style |= FontStyle.Italic;
			if (data["Underline"].asBool().Value)
				style |= FontStyle.Underline;
			if (data["Strikeout"].asBool().Value)
				style |= FontStyle.Strikeout;

			string name = data["Name"].asString().Value;
			float size = data["Size"].asFloat().Value;

			DialogResult result;
			using (var dlg = new FontDialog())
			{
				dlg.AllowScriptChange = false;
				dlg.AllowVerticalFonts = false;
				dlg.MinSize = 1;
				dlg.ShowColor = false;
				// initialFont is disposed once the picker closes; the chosen values are copied out
				// of dlg.Font before that.
				using (var initialFont = new System.Drawing.Font(name, size, style))
				{
					dlg.Font = initialFont;
					result = dlg.ShowDialog(owner);
					if (result == DialogResult.OK)
					{
						// The writes change the held struct in place; on Cancel nothing is
						// written.
						data["Name"].asString().Value = dlg.Font.Name;
						data["Size"].asFloat().Value = dlg.Font.Size;
						data["Bold"].asBool().Value = dlg.Font.Bold;
						data["Italic"].asBool().Value = dlg.Font.Italic;
						data["Underline"].asBool().Value = dlg.Font.Underline;
						data["Strikeout"].asBool().Value = dlg.Font.Strikeout;
					}
				}
			}
			return result;
		}

		public object GetData()
		{
			return data;
		}

		public IEditorState State
		{
			// State always reads null, and any state assigned to it is dropped.
			get { return null; }
			set { }
		}

		public string[] DataTypes
		{
			get { return dataTypes; }
		}

		public void SetResources(List<IDataResource> resources)
		{ }

		public List<IDataResource> GetResources()
		{
			return null;
		}

		public void Dispose()
		{ }

		public static bool IsTypeSupported(string typeName)
		{
			// Matches the exact name against the single entry "Font".
			return dataTypes.Contains(typeName);
		}

		/// <summary>
		/// Currently edited data.
		/// </summary>
		private Garmetra.Struct data;
	}
}
