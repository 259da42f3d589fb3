// Stand-in for the native DirectX 3D preview renderer, which cannot run here. It keeps the state
// the preview sets (view modes, camera, primitives, legend rows) and answers from it; it reads no
// geometry from the data streams and draws no scene: Draw only clears the window.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace View3D
{
    public sealed class DirectX3DView : IDisposable
    {
        private class Primitive
        {
            public Primitive3DType Type;
            public bool Visible = true;
            public bool HasData;
            public int Color;
        }

        private static readonly int[] palette =
        {
            Color.Lime.ToArgb(), Color.Red.ToArgb(), Color.Cyan.ToArgb(), Color.Yellow.ToArgb(),
            Color.Magenta.ToArgb(), Color.Orange.ToArgb(), Color.DodgerBlue.ToArgb(), Color.White.ToArgb()
        };

        private readonly Dictionary<int, Primitive> primitives = new Dictionary<int, Primitive>();
        private readonly List<int> order = new List<int>();
        private int nextId;
        private IntPtr window;
        private int width, height;
        private float yaw, pitch, distance;
        private float centerX, centerY, centerZ;
        private bool probeShown;

        public DirectX3DView()
        {
            Legend = new Legend3D();
            PointDisplaySize = 2f;
        }

        public Legend3D Legend { get; private set; }
        public bool AntialiasingEnabled { get; set; }
        public bool FastMode { get; set; }
        public bool ShowArrayIndices { get; set; }
        public bool ShowBoundingBoxes { get; set; }
        public float PointDisplaySize { get; set; }
        public View3DGridDisplayMode GridMode { get; set; }
        public View3DWorldOrientation OrientationMode { get; set; }
        public View3DProjectionMode ViewProjectionMode { get; set; }
        public View3DColoringMode PointsColoringMode { get; set; }

        public void Init(IntPtr handle) { window = handle; }
        public void Cleanup() { window = IntPtr.Zero; }
        public void Dispose() { Cleanup(); }
        public void SetWindowSize(int width, int height) { this.width = width; this.height = height; }

        public void Draw()
        {
            if (window == IntPtr.Zero || width <= 0 || height <= 0)
                return;
            using (var g = Graphics.FromHwnd(window))
                g.Clear(Color.Black);
        }

        public void SetViewEyePos(float yaw, float pitch, float distance)
        {
            this.yaw = yaw;
            this.pitch = pitch;
            this.distance = distance;
        }

        public void SetViewTranslation(float x, float y, float z)
        {
            centerX = x;
            centerY = y;
            centerZ = z;
        }

        /// <summary>Turns a camera-space move into a world-space one: pitch about X, then yaw about Z.</summary>
        public void ApplyViewRotation(ref float x, ref float y, ref float z)
        {
            double cp = Math.Cos(pitch), sp = Math.Sin(pitch), cy = Math.Cos(yaw), sy = Math.Sin(yaw);
            double y1 = y * cp - z * sp, z1 = y * sp + z * cp;
            double x2 = x * cy - y1 * sy, y2 = x * sy + y1 * cy;
            x = (float)x2;
            y = (float)y2;
            z = (float)z1;
        }

        /// <summary>No geometry is read here, so the scene has no extent: centre 0, distance 0.</summary>
        public void GetAutoViewPos(ref float x, ref float y, ref float z, ref float distance)
        {
            x = y = z = 0f;
            distance = 0f;
        }

        public float GetAutoPointSize() { return 0f; }
        public float GetSceneSize() { return 1f; }
        public bool IsSceneMeasurable() { return false; }
        public Rectangle GetScaleLegendRect() { return Rectangle.Empty; }

        public void SetProbe(int x, int y) { probeShown = true; }

        public bool HideProbe()
        {
            bool shown = probeShown;
            probeShown = false;
            return shown;
        }

        public int AddPrimitive(Primitive3DType type)
        {
            int id = nextId++;
            primitives[id] = new Primitive { Type = type };
            order.Add(id);
            return id;
        }

        public void RemovePrimitive(int id)
        {
            primitives.Remove(id);
            order.Remove(id);
        }

        public void RemoveAll()
        {
            primitives.Clear();
            order.Clear();
        }

        public void ResetPrimitive(int id)
        {
            Primitive p;
            if (primitives.TryGetValue(id, out p))
                p.HasData = false;
        }

        public unsafe void SetPrimitiveArrayStream(int id, void* data, string itemTypeName, bool itemsConditional)
        {
            SetData(id, data != null);
        }

        public unsafe void SetPrimitiveStructStream(int id, void* data, string typeName)
        {
            SetData(id, data != null);
        }

        private void SetData(int id, bool hasData)
        {
            Primitive p;
            if (primitives.TryGetValue(id, out p))
                p.HasData = hasData;
        }

        public Primitive3DType GetPrimitiveType(int id)
        {
            Primitive p;
            return primitives.TryGetValue(id, out p) ? p.Type : Primitive3DType.None;
        }

        public bool IsPrimitiveEmpty(int id)
        {
            Primitive p;
            return !primitives.TryGetValue(id, out p) || !p.HasData;
        }

        public string GetPrimitiveInfo(int id) { return null; }

        public void SetPrimitiveVisible(int id, bool visible)
        {
            Primitive p;
            if (primitives.TryGetValue(id, out p))
                p.Visible = visible;
        }

        /// <summary>Gives the primitives the palette colours in the order they were added.</summary>
        public void AutoSetupPrimitiveColors()
        {
            for (int i = 0; i < order.Count; i++)
                primitives[order[i]].Color = palette[i % palette.Length];
        }

        public int GetPrimitiveColor(int id)
        {
            Primitive p;
            return primitives.TryGetValue(id, out p) ? p.Color : 0;
        }
    }

    /// <summary>
    /// The legend rows of the 3D preview. Nothing is drawn here, so the legend covers no area and
    /// no point hits a row.
    /// </summary>
    public sealed class Legend3D
    {
        private class Item
        {
            public string Text;
            public int Color;
            public bool Hidden;
        }

        private readonly List<Item> items = new List<Item>();

        public Legend3D()
        {
            Visible = true;
            HighlightedItem = -1;
        }

        public bool Visible { get; set; }
        public int HighlightedItem { get; set; }
        public Rectangle Bounds { get { return Rectangle.Empty; } }

        public int ItemHitTest(Point location) { return -1; }

        public void InsertItem(int index)
        {
            items.Insert(Math.Max(0, Math.Min(index, items.Count)), new Item());
        }

        public void RemoveItem(int index)
        {
            if (index >= 0 && index < items.Count)
                items.RemoveAt(index);
        }

        public void UpdateItem(int index, string text, int color, bool hidden)
        {
            if (index < 0 || index >= items.Count)
                return;
            items[index].Text = text;
            items[index].Color = color;
            items[index].Hidden = hidden;
        }
    }
}
