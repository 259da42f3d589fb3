/*
 * Keeps an in-memory catalogue of native filters that follows the filter library loader's events.
 * InitRepository creates the single instance and subscribes it. LibraryLoaded reads a library's
 * custom types and filter descriptions from binary buffers and turns them into items with cached
 * images. BeforeLibraryUnload removes that library's items and types. Every change to the list
 * goes through OnItemsChanged, which marks the list unsorted and drops the cached port types, so
 * lookups sort lazily and GetPossiblePortTypes rebuilds on next use.
 */
using Garmetra;
using TallaRo;
using ZENLEVIO.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace WelreVio.Repository
{
	public class NativeFiltersRepository : IRepository
	{
		private static NativeFiltersRepository instance;

		/// <summary>
		/// Keyed by image file name, ignoring case, so every library naming the same file reuses
		/// the image first loaded under that name.
		/// </summary>
		private readonly Dictionary<string, Image> imageCache = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);
		private List<NativeFilterRepoItem> items = new List<NativeFilterRepoItem>();
		/// <summary>
		/// False after any change to items; sortItems sets it back before a lookup or enumeration
		/// needs ordered names.
		/// </summary>
		private bool itemsSorted = true;

		public static void InitRepository()
		{
			if (instance != null)
				return;
			instance = new NativeFiltersRepository();
			FiltersLibraryLoader.LibraryLoaded += instance.LibraryLoaded;
			FiltersLibraryLoader.BeforeLibraryUnload += instance.BeforeLibraryUnload;
		}

		public static void CloseRepository()
		{
			if (instance != null)
			{
				// Items and images are cleared before detaching from the loader; a later Instance
				// call builds a fresh, empty repository.
				instance.Clear();
				FiltersLibraryLoader.LibraryLoaded -= instance.LibraryLoaded;
				FiltersLibraryLoader.BeforeLibraryUnload -= instance.BeforeLibraryUnload;
				instance = null;
			}
		}

		public static NativeFiltersRepository Instance
		{
			get
			{
				if (instance == null)
					InitRepository();
				return instance;
			}
		}

		private void sortItems()
		{
			// Uses string.CompareTo, the same comparison the binary search in findNativeFilterItem
			// relies on to stay correct.
			items.Sort((a,b) => a.Name.CompareTo(b.Name));
			itemsSorted = true;
		}

		private NativeFilterRepoItem findNativeFilterItem(string name)
		{
			if (!itemsSorted)
				sortItems();
			// Half-open binary search over [start, end): with 5 items it probes index 2, then 0..1
			// or 3..4, and returns null once the range is empty.
			int start = 0;
			int end = items.Count;
			while (end > start)
			{
				int mid = (start + end)/2;
				var nameComparison = name.CompareTo(items[mid].Name);
				if (nameComparison == 0)
					return items[mid];
				if (nameComparison < 0)
					end = mid;
				else
					start = mid + 1;
			}
			return null;
		}

		public IRepoItem FindItem(string name)
		{
			return findNativeFilterItem(name);
		}

		public IEnumerable<NativeFilterRepoItem> FindItemsFromLibrary(string libraryName)
		{
			// Compares the lower-cased argument with each item's SourceLibraryName by ordinal
			// equality, in list order, without sorting.
			string libraryNameLowerCase = libraryName.ToLowerInvariant();
			foreach (NativeFilterRepoItem item in items)
			{
				if (item.SourceLibraryName == libraryNameLowerCase)
					yield return item;
			}
		}

		public IEnumerable<IRepoItem> Items
		{
			get
			{
				if (!itemsSorted)
					sortItems();
				foreach (NativeFilterRepoItem item in items)
					yield return item;
			}
		}

		public void Clear()
		{
			imageCache.Clear();
			items.Clear();
			OnItemsChanged();
		}

		/// <summary>
		/// Loads each image name once, trying the library's source directory first and then the
		/// Filters folder under the application base directory. A missing file leaves the name
		/// uncached, and any exception is swallowed so a bad image never stops its filter from
		/// loading.
		/// </summary>
		private void precacheImage(string sourceDirectory, string imageName)
		{
			if (string.IsNullOrEmpty(imageName))
				return;
			if (imageCache.ContainsKey(imageName))
				return;
			try {
				string path = null;
				if (!string.IsNullOrEmpty(sourceDirectory))
					path = Path.Combine(sourceDirectory, imageName);
				if (string.IsNullOrEmpty(path) || !File.Exists(path))
					path = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Filters"), imageName);
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
				{
					var img = Image.FromFile(path);
					if (img != null)
						imageCache.Add(imageName, img);
				}
			} catch
			{ }
		}

		/// <summary>
		/// Returns the Value of the first attribute whose Name and Parameter both match, or an
		/// empty string when none does.
		/// </summary>
		private string GetAttribute(Struct desc, string name, string parameter)
		{
			List attributes = desc["Attributes"].asList();
			for (int i = 0; i < attributes.Count; i++)
			{
				Struct attribute = attributes[i].asStruct();
				if (attribute["Name"].asString().ToString() == name && attribute["Parameter"].asString().ToString() == parameter)
					return attribute["Value"].asString().ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Registers the library's type definitions with UserTypeRepository. A read or registration
		/// failure is logged and clears e.LibraryLoadedOK, which LibraryLoaded checks before
		/// reading filters; a zero buffer just means no custom types.
		/// </summary>
		private static unsafe void LoadLibraryCustomTypes(FiltersLibraryLoader.LibraryLoadedEventArgs e)
		{
			Garmetra.List typesInfoList = null;
			try
			{
				var typesInfoBuffer = Executor.GetLibraryTypesDefinitionInfo(e.LibraryName);
				if (typesInfoBuffer != IntPtr.Zero)
				{
					var reader = new Garmetra.Reader((byte*)typesInfoBuffer, int.MaxValue);
					typesInfoList = Garmetra.Type.Env.GetType("TypesInfo").ReadDataFromBinary(reader).asList();
				}
			}
			catch(Exception ex)
			{
				string msg = string.Format(Translator.Tr("Unable to load filter library \"{0}\". {1}."), e.LibraryName, ex.Message);
				Log.Instance.WriteMessage(LogLevel.Error, msg);
				e.LibraryLoadedOK = false;
				return;
			}
			if (typesInfoList == null)
				return;
			try {
				UserTypeRepository.AddLibraryUserTypes(typesInfoList, e.LibraryFullPath);
			}
			catch(Exception ex)
			{
				Log.Instance.WriteMessage(LogLevel.Error, Translator.Tr("Unknown error while adding user type {0}", ex.Message));
				e.LibraryLoadedOK = false;
			}
		}

		/// <summary>
		/// A failure to read the descriptions aborts the whole library, while a failure in one
		/// filter is logged and skips only that filter.
		/// </summary>
		private unsafe void LibraryLoaded(object sender, FiltersLibraryLoader.LibraryLoadedEventArgs e)
		{
			var currentLibraryItems = new List<NativeFilterRepoItem>();

			LoadLibraryCustomTypes(e);
			if (!e.LibraryLoadedOK)
				return;

			List filtersInfoList;
			var filtersGroup = new Dictionary<string, int>();
			IntPtr filtersInfoBuffer;
			try
			{
				filtersInfoBuffer = Executor.GetFiltersInfo(e.LibraryName);
				// Turning a zero buffer into an exception sends it down the same log-and-fail path
				// as a read error.
				if (filtersInfoBuffer == IntPtr.Zero)
					throw new System.InvalidOperationException(Translator.Tr("Executor is unable to load description."));
				var filtersInfoReader = new Garmetra.Reader((byte*)filtersInfoBuffer, int.MaxValue);
				filtersInfoList = Garmetra.Type.Env.GetType("FiltersInfo").ReadDataFromBinary(filtersInfoReader).asList();
			}
			catch(Exception ex)
			{
				string msg = string.Format(Translator.Tr("Unable to load filter library \"{0}\". {1}."), e.LibraryName, ex.Message);
				Log.Instance.WriteMessage(LogLevel.Error, msg);
				e.LibraryLoadedOK = false;
				return;
			}
			for(int i = 0; i < filtersInfoList.Count; i++)
			{
				Struct filter = filtersInfoList[i] as Struct;
				if (filter != null)
				{
					try
					{
						var image_name = GetAttribute(filter, "Image", "").Trim();
						var imageBig_name = GetAttribute(filter, "ImageBig", "").Trim();
						var iconDescription_name = GetAttribute(filter, "ToolboxImage", "").Trim();
						Image image = null;
						Image imageBig = null;
						Image iconDescription = null;
						if (!string.IsNullOrEmpty(image_name))
						{
							precacheImage(e.LibrarySourceDirectory, image_name);
							imageCache.TryGetValue(image_name, out image);
						}
						if (!string.IsNullOrEmpty(imageBig_name))
						{
							precacheImage(e.LibrarySourceDirectory, imageBig_name);
							imageCache.TryGetValue(imageBig_name, out imageBig);
						}
						if (!string.IsNullOrEmpty(iconDescription_name))
						{
							precacheImage(e.LibrarySourceDirectory, iconDescription_name);
							imageCache.TryGetValue(iconDescription_name, out iconDescription);
						}
						else
						{
							// Without a ToolboxImage attribute, the code first tries
							// filter["Name"] plus "_D.png", then the big image name with "_48"
							// replaced by "_D", so "Blur_48.png" becomes "Blur_D.png"; an empty
							// name makes precacheImage return at once.
							iconDescription_name = filter["Name"] + "_D.png";
							precacheImage(e.LibrarySourceDirectory, iconDescription_name);
							if (!imageCache.TryGetValue(iconDescription_name, out iconDescription))
							{
								if (imageBig_name != null)
								{
									iconDescription_name = imageBig_name.Replace(@"_48", "_D");
									precacheImage(e.LibrarySourceDirectory, iconDescription_name);
									imageCache.TryGetValue(iconDescription_name, out iconDescription);
								}
							}
						}
						// Filters from a local user library become private, all others public.
						var item = NativeFilterRepoItem.FromGarmetra(e.LibraryName, filter, imageBig, image, e.LocalUserFiltersLibrary ? MacroAccess.Private : MacroAccess.Public);
						if (item != null)
						{
							// Duplicates: an existing weak filter is replaced, a new weak filter
							// is skipped, and two strong filters throw, which the catch below logs
							// for this filter only.
							var current = items.FirstOrDefault(existing => existing.Name == item.Name);
							if (current != null)
							{
								if (current.IsWeakFilter)
									items.Remove(current);
								else
								{
									if (item.IsWeakFilter)
										continue;
									throw new ApplicationException(Translator.Tr("Filter with specified name already exists."));
								}
							}
							foreach (var invalidInput in item.Inputs.Where(repoInput => !repoInput.Type.IsValid))
								Log.Instance.WriteMessage(LogLevel.Error, string.Format("Filter '{0}' input '{1}' is invalid", item.Name, invalidInput.Name));
							foreach (var invalidOutput in item.Outputs.Where(repoOutput => !repoOutput.Type.IsValid))
								Log.Instance.WriteMessage(LogLevel.Error, string.Format("Filter '{0}' output '{1}' is invalid", item.Name, invalidOutput.Name));
							item.IconDescription = iconDescription;
							items.Add(item);
							currentLibraryItems.Add(item);
							// Counts per group name within this one call, so the first filter of
							// group "X" gets 0 and the next 1; another library starts again at 0.
							if (item.Group.Assigned)
							{
								if (!filtersGroup.ContainsKey(item.Group.Name))
									filtersGroup[item.Group.Name] = 0;
								item.Group.Order = filtersGroup[item.Group.Name]++;
							}
						}
					}
					catch(Exception ex)
					{
						string filterName = null;
						if (filter.HasFieldOfKind("Name", TypeKind.STRING))
							filterName = filter["Name"].asString().Value;
						if (string.IsNullOrEmpty(filterName))
							filterName = "Unknown";
						string msg = string.Format(Translator.Tr("Unable to load filter \"{0}\" from library \"{1}\". {2}."), filterName, e.LibraryName, ex.Message);
						Log.Instance.WriteMessage(LogLevel.Error, msg);
					}
				}
			}
			Log.Instance.WriteMessage(LogLevel.Info, string.Format(Translator.Tr("Loaded {0} filters from [{1}] library."), currentLibraryItems.Count.ToString(), e.LibraryFullPath));
			OnItemsChanged();
		}

		private void removeItemsOfLibrary(string libName)
		{
			// Signals a change only when an item was actually removed.
			if (items.RemoveAll(item => item.SourceLibraryName == libName) > 0)
				OnItemsChanged();
		}

		void BeforeLibraryUnload(object sender, FiltersLibraryLoader.LibraryEventArgs e)
		{
			removeItemsOfLibrary(e.LibraryName);
			UserTypeRepository.RemoveLibraryUserTypes(e.LibraryFullPath);
			Log.Instance.WriteMessage(LogLevel.Info, string.Format(Translator.Tr("Unloaded filters from [{0}] library."), e.LibraryFullPath));
		}

		private void OnItemsChanged()
		{
			itemsSorted = false;
			portTypes = null;
		}


		/// <summary>
		/// Yields nothing for null, invalid or generic types. Optional types yield their core type,
		/// conditional types yield both themselves and their core, and other types yield
		/// themselves. It then recurses into the field core types of a struct whose root type has
		/// the CREATE setting; duplicates are left to the caller's set.
		/// </summary>
		private IEnumerable<PinDataType> ExtractTypeNames(PinDataType type)
		{
			if (type != null && type.IsValid)
			{
				if (type.IsGeneric)
					yield break;
				PinDataType coreType;
				if (type.IsOptional)
					coreType = type.GetCoreType();
				else if (type.IsConditional)
				{
					coreType = type.GetCoreType();
					yield return type;
				}
				else
					coreType = type;
				yield return coreType;
				Garmetra.Type garmetraType = Garmetra.Type.Env.GetType(coreType.GetTypeName()).GetRootType();
				if (garmetraType.Kind == TypeKind.STRUCT && garmetraType.GetSetting(TypeSettings.CREATE))
				{
					for (int i = 0; i < garmetraType.asStructType().FieldCount; i++)
					{
						foreach (var subtypeName in ExtractTypeNames(PinDataType.FromGarmetra(garmetraType.asStructType().GetFieldType(i)).GetCoreType()))
							yield return subtypeName;
					}
				}
			}
		}

		private List<PinDataType> portTypes;

		/// <summary>
		/// The list is cached until OnItemsChanged clears it, whatever arguments later calls pass.
		/// A port whose type extraction throws is skipped, and logged only when reportInvalidTypes
		/// is true.
		/// </summary>
		public List<PinDataType> GetPossiblePortTypes(bool reportInvalidTypes, bool includeInternalFilters = false)
		{
			if (portTypes == null)
			{
				var set = new HashSet<PinDataType>();
				foreach (var item in Items)
				{
					if (!includeInternalFilters)
					{
						// Internal means an "Unapproved..." category with a name ending
						// "_Internal", or a native item listing the "Internal" license module.
						if (item.Category.StartsWith("Unapproved") && item.Name.EndsWith("_Internal"))
							continue;
						if (item is NativeFilterRepoItem nItem)
						{
							if (nItem.LicenseModules.Where(module => module == "Internal").Any())
								continue;
						}
					}
					foreach (var port in item.Inputs.OfType<IRepoPort>().Concat(item.Outputs))
					{
						try
						{
							foreach (PinDataType type in ExtractTypeNames(port.Type))
								set.Add(type);
						}
						catch (Exception e)
						{
							if (reportInvalidTypes)
								Log.Warning("Invalid type {0} in port {1}: {2}", port.Type.GetTypeName(), item.Name + '.' + port.Name, e.Message);
						}
					}
				}
				portTypes = set.ToList();
			}
			return portTypes;
		}
	}
}
