/*
 * Turns Garmetra data values into short display strings. GetDisplayText branches on TypeKind and
 * recurses into conditional, optional and struct-field values. Fields pairs each struct field's
 * name with its value for point-like structs. GarmetraDisplaySettings decides whether structs are
 * expanded, shown as an ellipsis or left empty. Kinds without their own case fall back to
 * data.ToString().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garmetra;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Data.GarmetraLinq;

public static partial class GarmetraDrawingExtensions
{
    /// <summary>
    /// This is an iterator, so the null check runs only when enumeration starts; a null struct
    /// gives an empty sequence. Pairs come in field-index order.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, Garmetra.Data>> Fields(this Struct structure)
    {
        if (structure == null)
            yield break;

        for (int i = 0; i < structure.FieldCount; i++)
            yield return new KeyValuePair<string, Garmetra.Data>(structure.GetFieldName(i), structure[i]);
    }

    public static string GetDisplayText(this Garmetra.Data data, GarmetraDisplaySettings settings = GarmetraDisplaySettings.ExpandStructs)
    {
        // Null data and TypeKind.NULL give the same translated text.
        if (data == null) return Tr("No data");

        var type = data.TypeKind;

        switch (type)
        {
            case TypeKind.NULL:
                return Tr("No data");
            // Nested values are rendered with the default settings (ExpandStructs), not the
            // caller's settings.
            case TypeKind.CONDITIONAL:
                return data.IsNil ? "Nil" : data.asConditional().Value.GetDisplayText();
            case TypeKind.OPTIONAL:
                return data.IsNil ? "Auto" : data.asOptional().Value.GetDisplayText();
            case TypeKind.STRING:
                string str = data.asString().Value;
                // A string with no control characters is returned as is, which skips the array
                // copy.
                if (string.IsNullOrEmpty(str) || !str.Any(c => char.IsControl(c))) return str;

                var chs = str.ToCharArray();
                for (int i = 0; i < chs.Length; i++)
                {
                    char c = chs[i];
                    // Tabs, LF and a CR followed by LF are kept, and every other control character
                    // becomes □. For example, "a\r\nb" stays the same, while "a\rb" becomes "a□b".
                    if (char.IsControl(c) && c != '\t')
                    {
                        // Check for CRLF
                        if (c == '\r' && i + 1 < chs.Length && chs[i+1] == '\n') continue;
                        if (c == '\n') continue;
                        chs[i] = '□';
                    }
                }
                return new string(chs);
            case TypeKind.STRUCT:
                var structure = data.asStruct();
                switch (structure.TypeName)
                {
                    // A Width of 640, Height of 480 and Depth of 3 render as "640x480 3x" followed
                    // by the selected enum identifier.
                    case "Image": // as a shortcut for image uses short string
                        var width = structure["Width"].asInt().Value;
                        var height = structure["Height"].asInt().Value;
                        var depth = structure["Depth"].asInt().Value;
                        var imageType = structure["Type"].asEnum().SelectedIdent;
                        return $"{width}x{height} {depth}x{imageType}";
                    case "Point2D":
                    case "Point3D":
                    case "Location":
                        // The default ExpandStructs contains this bit, so point-like structs
                        // expand under the default too. Their fields always use ExpandStructs and
                        // are joined with ";".
                        if (settings.HasFlag(GarmetraDisplaySettings.ExpandSimpleStructs))
                        {
                            return "{" + Fields(structure).Select(
                                       field => field.Value.GetDisplayText(
                                           GarmetraDisplaySettings.ExpandStructs)).Aggregate((text, current) => text + ";" + current) +
                                   "}";
                        }
                        if (settings.HasFlag(GarmetraDisplaySettings.EllipseStructs))
                        {
                            return "{...}";
                        }
                        // With neither flag set, for example None, point-like structs render as an
                        // empty string.
                        return string.Empty;
                    default:
                        var sb = new StringBuilder();
                        // This test needs both bits 1 and 2, so ExpandSimpleStructs alone does not
                        // pass it.
                        if (settings.HasFlag(GarmetraDisplaySettings.ExpandStructs))
                        {
                            sb.Append("{");
                            for (int i = 0, j = 0; i < structure.FieldCount; i++)
                            {
                                // Fields for which DropNil<Blob> returns non-null are skipped.
                                // Because j counts only appended fields, ";" goes only between
                                // shown ones.
                                if (DropNil<Blob>(data.asStruct()[i]) != null) continue;
                                if (j++ > 0) sb.Append(";");
                                sb.Append(structure[i].GetDisplayText(settings));
                            }
                            sb.Append("}");
                        }
                        else if (settings.HasFlag(GarmetraDisplaySettings.EllipseStructs))
                        {
                            sb.Append("{...}");
                        }
                        return sb.ToString();
                }
            case TypeKind.LIST:
                // Elements are never rendered; a three-element list shows the translated "Size:
                // 3".
                if (data.asList().Count == 0)
                    return Tr("Empty Array");
                return $"{Tr("Size")}: {data.asList().Count}";
        }

        return data.ToString();
    }
}

[Flags]
public enum GarmetraDisplaySettings
{
    None = 0,
    ExpandSimpleStructs = 1,
    /// <summary>
    /// The value is 3, so ExpandStructs also implies ExpandSimpleStructs. When EllipseStructs is
    /// combined with it, the expand checks win because they run first.
    /// </summary>
    ExpandStructs = 1 << 1 | ExpandSimpleStructs,
    EllipseStructs = 1 << 2
}
