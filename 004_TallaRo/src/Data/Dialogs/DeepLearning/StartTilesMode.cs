using System.Xml.Serialization;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Windows;

namespace TallaRo.Data.Dialogs.DeepLearning
{
}
