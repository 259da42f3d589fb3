/*
 * Holds one named, colored curve of RocPoint values, which ROCGraph stores, draws and hit-tests.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public class RocSeries
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public List<TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint> Points { get; set; }
    }
}
