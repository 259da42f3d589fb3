using System;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.TrainingEditorBase;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	/// <summary>
	/// Dialog that is used to edit parameters of calibration v2.
	/// </summary>
	class Plugin : TrainingEditorPluginBase<PluginForm>
	{
		/// <summary>
		/// Type names this editor handles; DataTypes and IsTypeSupported both read this array, so a
		/// new type only needs adding here.
		/// </summary>
		public static readonly string[] AcceptedTypes = new[] { "AnyCameraModel", "RectificationTransform", "RectificationMap" };

		public override string[] DataTypes
		{
			get { return AcceptedTypes; }
		}

		public static bool IsTypeSupported(string typeName)
		{
			// Exact, case-sensitive comparison; null or unknown names give false.
			return Array.Exists(AcceptedTypes, it => it == typeName);
		}
	}
}
