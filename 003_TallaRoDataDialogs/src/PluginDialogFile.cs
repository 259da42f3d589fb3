using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using Garmetra;

namespace TallaRo.Data.Dialogs
{
  /// <summary>
  /// Editor of TallaRo File and Directory paths: a file picker for File, a folder picker for Directory.
  /// </summary>
  public class PluginDialogFile : IDataDialog, IDisposable
  {
    private static string[] dataTypes = { "File", "Directory" };

    public void SetData(object data, string displayName)
    {
      this.data = data as Garmetra.Data;
      this.displayName = displayName;
    }

    public DialogResult ShowDialog(Control owner)
    {
      if (data == null)
        return DialogResult.Cancel;

      string path = data.asString().Value;
      DialogResult result;
      if (data.TypeName == "Directory")
      {
        using (var dlg = new FolderBrowserDialog())
        {
          dlg.Description = displayName;
          dlg.SelectedPath = path;
          result = dlg.ShowDialog(owner);
          if (result == DialogResult.OK)
            data.asString().Value = dlg.SelectedPath;
        }
      }
      else
      {
        using (var dlg = new OpenFileDialog())
        {
          dlg.Title = displayName;
          dlg.FileName = path;
          dlg.CheckFileExists = false;
          result = dlg.ShowDialog(owner);
          if (result == DialogResult.OK)
            data.asString().Value = dlg.FileName;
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
      return dataTypes.Contains(typeName);
    }

    private Garmetra.Data data;
    private string displayName;
  }
}
