namespace TallaRo.Data.Dialogs
{
	/// <summary>
	/// Dialog for the standard edge model, not the experimental variant.
	/// </summary>
	internal class PluginDialogEditEdgeModel : PluginDialogEditModel
	{
		/// <summary>
		/// Supported data type.
		/// </summary>
		private const string SupportedType = "EdgeModel";

		/// <summary>
		/// Initialize a new instance of PluginDialogEditEdgeModel.
		/// </summary>
		public PluginDialogEditEdgeModel()
			: base(ModelType.EdgeModel)
		{

		}

		public override string SupportedDataType()
		{
			return SupportedType;
		}

		/// <summary>
		/// Throws if typeName is null; the comparison is ordinal and case-sensitive.
		/// </summary>
		public static bool IsTypeSupported(string typeName)
		{
			return typeName.Equals(SupportedType);
		}
	}
}
