using System.Xml.Serialization;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using static TallaRo.Data.Dialogs.DeepLearning.DLConstants;

namespace TallaRo.Data.Dialogs.DeepLearning
{
}
