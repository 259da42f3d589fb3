/*
 * Builds the row enumerator for a set of observers, configured from the results settings. It
 * passes the negated ShowOnlyLabeled option and the FlatList option.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using WelreVio;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Forms;

namespace TallaRo.Controls
{
	class PortRowFactory : ObserverRowFactory
	{
		public override IRowEntryEnumerator GetRowEntryEnumerator(IEnumerable<TallaRo.Results.IObserver> observers)
		{
			return new PortRowEntryEnumerator(observers, !AVSSettings.Instance.Options.ResultsSettings.ShowOnlyLabeled) { FlatList = AVSSettings.Instance.Options.ResultsSettings.FlatList };
		}
	}
}
