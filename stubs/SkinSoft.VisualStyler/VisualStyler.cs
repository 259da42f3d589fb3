// Stand-in for the SkinSoft.VisualStyler skinning library, which is not served here. Skins
// change nothing: the styler keeps its settings, loading or removing a skin does nothing, and the
// application keeps the system look. The studio's own skin parts are read by ZENLEVIO.Common.GlobalVisualThemesHelper.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace SkinSoft.VisualStyler
{
    public enum TargetControls
    {
        None = 0,
        All = 1
    }

    public class VisualStyler : Component, ISupportInitialize
    {
        public VisualStyler(IContainer container)
        {
            container?.Add(this);
        }

        public Licensing.VisualStylerLicense License { get; set; }
        public Form HostForm { get; set; }
        public TargetControls TargetControls { get; set; }
        public bool CustomBackgroundPaint { get; set; }
        public bool HookSystemColors { get; set; }
        public bool HookVisualStyles { get; set; }
        public bool HookSystemDrawing { get; set; }
        public bool SkinFlatStyles { get; set; }
        public bool SkinCommonDialogs { get; set; }
        public bool EnableAeroOptimizations { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void LoadVisualStyle(Stream stream)
        {
        }

        public static void RemoveApplicationSkin()
        {
        }

        public static void RestoreApplicationSkin()
        {
        }
    }

    public class VisualStylesExtender : Component
    {
    }
}

namespace SkinSoft.VisualStyler.Licensing
{
    public class VisualStylerLicense
    {
    }
}

namespace SkinSoft.VisualStyler.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class EnableVisualStylesInitializationAttribute : Attribute
    {
    }
}
