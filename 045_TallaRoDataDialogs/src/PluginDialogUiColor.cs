/*
 * Edits a struct-shaped Garmetra.Data value in a colour dialog. The struct holds Red, Green, Blue
 * and Alpha ints and a Name string. SetData stores the value, and ShowDialog checks its shape and
 * builds a Color from the name and channels. It then shows ColorEditDialog and writes the edited
 * colour back into the same struct, which GetData returns. SetData must therefore be called before
 * ShowDialog, and the class keeps no editor state or resources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using WelreVio;
using WelreVio.Data;

using Garmetra;

namespace TallaRo.Data.Dialogs
{
    public class PluginDialogUiColor : IDataDialog, IDisposable
    {
        public void SetData(object data, string displayName)
        {
            // A non-Garmetra.Data argument becomes null here, which ShowDialog treats as unsupported.
            this.data = data as Garmetra.Data;
            this.dataDisplayName = displayName;
        }

        public DialogResult ShowDialog(Control owner)
        {
            // Null data or anything that is not a struct cancels without showing a dialog.
            if (data == null || data.GetRootType().Kind != TypeKind.STRUCT)
            {
                return DialogResult.Cancel;
            }

            var structData = data.asStruct();

            // All five fields must exist with exactly these kinds, so a missing or mistyped field
            // cancels instead of failing on the lookups below.
            if (!structData.HasFieldOfKind("Red", TypeKind.INT)
                || !structData.HasFieldOfKind("Green", TypeKind.INT)
                || !structData.HasFieldOfKind("Blue", TypeKind.INT)
                || !structData.HasFieldOfKind("Alpha", TypeKind.INT)
                || !structData.HasFieldOfKind("Name", TypeKind.STRING))
            {
                return DialogResult.Cancel;
            }

            string colorName = structData["Name"].asString().Value;
            int red = structData["Red"].asInt().Value;
            int green = structData["Green"].asInt().Value;
            int blue = structData["Blue"].asInt().Value;
            int alpha = structData["Alpha"].asInt().Value;

            // Channels are clamped to 0..255, so 300 becomes 255 and -5 becomes 0, because
            // Color.FromArgb rejects values outside that range.
            red = Math.Max(0, Math.Min(255, red));
            green = Math.Max(0, Math.Min(255, green));
            blue = Math.Max(0, Math.Min(255, blue));
            alpha = Math.Max(0, Math.Min(255, alpha));

            Color color;

            // The name is tried first so that a named or empty colour keeps its identity, and an
            // empty name falls back to white.
            if (colorName == "Empty")
            {
                color = Color.Empty;
            }
            else if (!string.IsNullOrEmpty(colorName))
            {
                color = Color.FromName(colorName);
            }
            else
            {
                color = Color.White;
            }

            // When the colour built from the name disagrees with the stored channels, the channels
            // win and the name is lost. For example, Name "Red" with Blue 10 gives an unnamed ARGB
            // colour.
            if (color.R != red || color.G != green || color.B != blue || color.A != alpha)
            {
                color = Color.FromArgb(alpha, red, green, blue);
            }

            using (ColorEditDialog colorDialog = new ColorEditDialog(color))
            {
                DialogResult dialogResult = colorDialog.ShowDialog(owner);

                // Any result other than OK returns before writing, so the struct is left
                // unchanged.
                if (dialogResult != DialogResult.OK)
                {
                    return dialogResult;
                }

                Color editedColor = colorDialog.Value;

                structData["Red"].asInt().Value = editedColor.R;
                structData["Green"].asInt().Value = editedColor.G;
                structData["Blue"].asInt().Value = editedColor.B;
                structData["Alpha"].asInt().Value = editedColor.A;

                // The name written back matches the read path above: "Empty" for Color.Empty, the
                // colour's name for named colours, and an empty string for plain ARGB colours.
                if (editedColor.IsEmpty)
                {
                    structData["Name"].asString().Value = "Empty";
                }
                else if (editedColor.IsNamedColor)
                {
                    structData["Name"].asString().Value = editedColor.Name;
                }
                else
                {
                    structData["Name"].asString().Value = string.Empty;
                }

                return DialogResult.OK;
            }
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
        {
            // nothing to do here
        }

        public List<IDataResource> GetResources()
        {
            return null;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Compares against the static list with default string equality, so matching is
        /// case-sensitive and only "UiColor" is accepted.
        /// </summary>
        public static bool IsTypeSupported(string typeName)
        {
            return dataTypes.Contains(typeName);
        }

        private static readonly string[] dataTypes = new string[] { "UiColor" };

        private Garmetra.Data data;
        private string dataDisplayName;
    }
}
