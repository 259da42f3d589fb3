using ZENLEVIO.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WelreVio.Program
{
	/// <summary>
	/// Filter data type conversions provider common for all design time macrofilter states.
	/// </summary>
	public class DataTypeConversionsProvider
	{
		internal const string ConversionsRepositoryCategory = "Conversions";

		/// <summary>
		/// One registered conversion from a source type: its target type and the repository item
		/// that does it.
		/// </summary>
		private struct ConversionItem
		{
			public PinDataType destinationType;
			public WelreVio.Repository.IRepoItem converter;
		}

		/// <summary>
		/// Gets all loaded conversion instances.
		/// </summary>
		internal IEnumerable<WelreVio.Repository.IRepoItem> Converters
		{
			get
			{
				foreach(var convList in conversions.Values)
				{
					foreach(var conv in convList)
						yield return conv.converter;
				}
			}
		}

		/// <summary>
		/// Reloads filters from specified repository.
		/// </summary>
		/// <param name="repo">Repository to load filters from.</param>
		internal void ReloadConversions(WelreVio.Repository.IRepository repo)
		{
			// The new table is built apart and only then swapped in, so a failure during the scan
			// leaves the old conversions in place.
			var newConversions = new Dictionary<PinDataType, List<ConversionItem>>();
			foreach(var taskItem in repo.Items)
			{
				if(taskItem.Category != ConversionsRepositoryCategory)
					continue;
				// Only items with exactly one input and one output are conversions; others in the
				// category are skipped silently.
				if(taskItem.Inputs.Count != 1 || taskItem.Outputs.Count != 1)
					continue;
				var sourceType = taskItem.Inputs[0].Type;
				var destType = taskItem.Outputs[0].Type;
				if(!sourceType.IsBasicType || !destType.IsBasicType)
				{
					var rejectMessage = $"Conversion repository item \"{taskItem.Name}\" rejected because its port types are not basic types.";
					Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, rejectMessage, null);
					continue;
				}
				// The name must be source type then "To" then destination type; for Integer to
				// Real that is "IntegerToReal".
				var correctName = $"{sourceType.GetTypeName()}To{destType.GetTypeName()}";
				if(taskItem.Name != correctName)
				{
					var rejectMessage = $"Conversion repository item \"{taskItem.Name}\" rejected because it has invalid name (expected \"{correctName}\").";
					Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, rejectMessage, null);
					continue;
				}
				List<ConversionItem> destConversionsList;
				if(!newConversions.TryGetValue(sourceType, out destConversionsList))
				{
					destConversionsList = new List<ConversionItem>();
					newConversions.Add(sourceType, destConversionsList);
				}
				// For a repeated source and destination pair the first item found wins; later ones
				// are logged and skipped.
				if(destConversionsList.Exists(i => i.destinationType == destType))
				{
					var rejectMessage = $"Conversion repository item \"{taskItem.Name}\" rejected because provided conversion of types \"{sourceType.GetTypeName()}\" to \"{destType.GetTypeName()}\" already exists.";
					Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, rejectMessage, null);
					continue;
				}
				destConversionsList.Add(new ConversionItem { destinationType = destType, converter = taskItem });
			}
			conversions.Clear();
			foreach(var item in newConversions)
				conversions.Add(item.Key, item.Value.AsReadOnly());
		}

		private Dictionary<PinDataType, IList<ConversionItem>> conversions = new Dictionary<PinDataType, IList<ConversionItem>>();

		/// <summary>
		/// Checks if there exists type conversion between two types.
		/// </summary>
		/// <param name="sourceType">Type conversion source type.</param>
		/// <param name="destType">Type conversion destination type.</param>
		/// <returns>True if type conversion exists, false otherwise.</returns>
		public bool HasConversion(PinDataType sourceType, PinDataType destType)
		{
			IList<ConversionItem> destConversionsList;
			if(!conversions.TryGetValue(sourceType, out destConversionsList))
				return false;
			// Returns false for unknown source types; no chained conversions are tried, only
			// direct ones.
			return destConversionsList.Any(item => item.destinationType == destType);
		}

		/// <summary>
		/// Gets filter implementing type conversion between to types.
		/// </summary>
		/// <param name="sourceType">Type conversion source type.</param>
		/// <param name="destType">Type conversion destination type.</param>
		/// <returns>Filter object representing required conversion or null.</returns>
		public WelreVio.Repository.IRepoItem GetConverter(PinDataType sourceType, PinDataType destType)
		{
			IList<ConversionItem> destConversionsList;
			if(!conversions.TryGetValue(sourceType, out destConversionsList))
				return null;
			foreach(var conversion in destConversionsList)
			{
				if(conversion.destinationType == destType)
					return conversion.converter;
			}
			return null;
		}
	}
}
