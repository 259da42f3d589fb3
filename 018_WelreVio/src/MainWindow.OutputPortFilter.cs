namespace WelreVio
{
	public partial class MainWindow
	{
		/// <summary>
		/// The results settings the output filter reads, taken when the filter is made.
		/// </summary>
		private sealed partial class OutputPortFilter
		{
			private readonly bool flatList = DRAMEVANSettings.Instance.Options.ResultsSettings.FlatList;
			private readonly bool showOnlyVisible = DRAMEVANSettings.Instance.Options.ResultsSettings.ShowOnlyVisible;
			private readonly bool showOnlyChecked = DRAMEVANSettings.Instance.Options.ResultsSettings.ShowOnlyChecked;
			private readonly bool showOnlyLabeled = DRAMEVANSettings.Instance.Options.ResultsSettings.ShowOnlyLabeled;
			private readonly bool showOnlyTextual = DRAMEVANSettings.Instance.Options.ResultsSettings.ShowOnlyTextual;
		}
	}
}
