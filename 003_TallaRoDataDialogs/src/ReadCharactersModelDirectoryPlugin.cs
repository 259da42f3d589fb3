/*
 * Edits a ReadCharactersModelDirectory value as a directory path. SetData stores the value,
 * ShowDialog copies its string into a temporary Directory value shown in a file dialog and writes
 * the chosen path back only on OK, and GetData returns the same stored object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Garmetra;

namespace TallaRo.Data.Dialogs
{
  public class ReadCharactersModelDirectoryPlugin : IDataDialog, IDisposable
  {
    private Garmetra.Data data;

    public static bool IsTypeSupported(string typeName)
    {
      return typeName == "ReadCharactersModelDirectory";
    }

    public DialogResult ShowDialog(Control owner)
    {
      using (var dialog = new PluginDialogFile())
      {
        // Editing a fresh Directory copy means Cancel leaves the stored value untouched.
        var newData = Garmetra.Type.Env.GetType("Directory").NewData();
        newData.asString().Value = data.asString().Value;
        dialog.SetData(newData, string.Empty);

        var result = dialog.ShowDialog(owner);
        if (result == DialogResult.OK)
        {
          var directoryData = (Garmetra.Data)dialog.GetData();
          data.asString().Value = directoryData.asString().Value;
        }
        return result;
      }
    }

    public void SetData(object data, string displayName)
    {
      // A value that is not an Garmetra.Data leaves the field null, and ShowDialog then fails on first
      // access.
      this.data = data as Garmetra.Data;
    }

    public object GetData()
    {
      return data;
    }

    /// <summary>
    /// No editor state or resources are kept: State ignores writes and always reads null, and
    /// GetResources returns null.
    /// </summary>
    public WelreVio.Data.IEditorState State
    {
      get { return null; }
      set { }
    }

    public string[] DataTypes
    {
      get { return new[] {"ReadCharactersModelDirectory"}; }
    }

    public void SetResources(List<WelreVio.Data.IDataResource> resources)
    {
    }

    public List<WelreVio.Data.IDataResource> GetResources()
    {
      return null;
    }

    public void Dispose()
    {
    }
  }
}
