/*
 * Builds a repository item for one native filter out of a Garmetra description struct, which
 * carries a name, an attribute list, and input and output lists read from a library, and exposes
 * it through IRepoItem. FromGarmetra is the only way to create an item. It reads named attributes
 * by scanning desc["Attributes"] in order, parses the filter group text with a regex, and converts
 * each port. If a port name breaks the naming rules it returns null instead of an item.
 * Alignments, array-sync data and plugin configurations are resolved last, because they look ports
 * up by name through the item's own Inputs and Outputs. After construction the state that still
 * changes is Hints, IconDescription, and the 24 and 32 pixel icons, which are made on first read
 * from the 48 pixel icon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Garmetra;
using WelreVio.ProgramAnalysis.Repo;
using ZENLEVIO.Common;
using String = System.String;
using Enum = System.Enum;

namespace WelreVio.Repository
{
    [DebuggerDisplay("Name = {name}")]
    public class NativeFilterRepoItem : IRepoItem
    {
        string name;
        string category;
        string shortName;
        string tip;
        string usageTip;
        string tags;
        string hints;
        string codeGenInfo;
        string autoPreviewInfo;
        /// <summary>
        /// Starts as Empty, not null, so items without a FilterGroup attribute still return a
        /// usable Group.
        /// </summary>
        RepoGroupDescription groupDescription = RepoGroupDescription.Empty;
        FilterType filterType;
        
        /// <summary>
        /// Set to true when any input or output port has a generic type.
        /// </summary>
        bool isTemplate = false;
        
        
        UserLevel userLevel;
        /// <summary>
        /// Null when the DefaultSection attribute is missing or does not parse as an enum value.
        /// </summary>
        Program.MacrofilterVariantSectionType? defaultSection;
        /// <summary>
        /// These flags become true whenever their attribute has any non-empty value, so the text
        /// "false" also turns them on.
        /// </summary>
        bool isGrabImage;
        bool isReversible;
        
        bool isDisabledInLite;
        bool isArrayExecutionAllowed;
        bool isWeakFilter;
        string customHelpUrl;
        bool disableAutoLabeling;
        string defaultEditor;

        string sourceLibraryName;
        string sourceLibraryDisplayName;

        /// <summary>
        /// Comes from the comma-separated Module attribute; an empty array when the attribute is
        /// absent.
        /// </summary>
        string[] licenseModules;
        bool requiresAdditionalLicense;
        bool threadUnsafe;
        /// <summary>
        /// Only read by ThreadUnsafeAlias, which appends it to Category in parentheses.
        /// </summary>
        string threadUnsafeAlias;

        Image icon16;
        Image icon24;
        /// <summary>
        /// Starts as null, like icon24, and is filled by its property getter the first time it is
        /// read.
        /// </summary>
        Image icon32;
        Image icon48;

        IList<IRepoInput> inputs;
        IList<IRepoOutput> outputs;
        IList<AlignedRepoPortSet> alignments;
        IList<PluginConfiguration> pluginConfigurations;
        RepoItemArraySyncAttributes arraySyncAttributes;
        MacroAccess access;

        /// <summary>
        /// Private, so instances are created only through FromGarmetra.
        /// </summary>
        NativeFilterRepoItem() { }

        /// <summary>
        /// Throws when the Name is empty. Returns null when any input name does not start with
        /// "in", or any output name starts with neither "out" nor "diag". Many attributes are read
        /// before either check runs.
        /// </summary>
        internal static NativeFilterRepoItem FromGarmetra(string libName, Struct desc, Image imageBig, Image imageSmall, MacroAccess access)
        {
            NativeFilterRepoItem repoItem = new NativeFilterRepoItem();

            repoItem.sourceLibraryName = libName;
            repoItem.sourceLibraryDisplayName = FiltersLibraryLoader.GetLibraryDisplayName(libName);

            repoItem.name = desc["Name"].asString().Value;
            repoItem.category = GetAttribute(desc, "Category");
            repoItem.usageTip = GetAttribute(desc, "UsageTip");
            repoItem.defaultEditor = GetAttribute(desc, "DefaultEditor");
            repoItem.shortName = GetAttribute(desc, "ShortName");

            // A "##" splits off a help URL. For example, "Segment<Mask> default Seg<M> ## help"
            // gives URL "help", Name "Segment", Option "Mask", isDefault true, ShortName "Seg" and
            // ShortOption "M".
            string groupText = GetAttribute(desc, "FilterGroup").Trim();
            if (groupText.Length > 0)
            {
                string customGroupHelpUrl = null;
                if (groupText.Contains("##"))
                {
                    int index = groupText.IndexOf("##");
                    customGroupHelpUrl = groupText.Substring(index + 2).Trim();
                    groupText = groupText.Substring(0, index).Trim();
                }

                // The pattern is not anchored, so it takes the first match anywhere in the text.
                // If nothing matches, every group value is an empty string.
                Match match =
                    Regex.Match(groupText, "(?<Name>[^<>]+)\\s*<(?<Option>[^<>]+)>(?<Default>\\s+default)?" +
                                "(\\s+((?<ShortName>[^<>]+)\\s*<(?<ShortOption>[^<>]+)>))?");
                string groupName = match.Groups["Name"].Value;
                string optionName = match.Groups["Option"].Value;
                // The Default group captures the leading whitespace as well, so it is trimmed
                // before the comparison.
                bool isDefault = match.Groups["Default"].Value.Trim() == "default";
                string shortGroupName = match.Groups["ShortName"].Value;
                string shortOptionName = match.Groups["ShortOption"].Value;

                repoItem.groupDescription = new RepoGroupDescription(groupName, optionName, isDefault, customGroupHelpUrl,
                                                                     shortGroupName, shortOptionName);
            }

            repoItem.tip = GetAttribute(desc, "Tip");
            repoItem.tags = GetAttribute(desc, "Tags");
            repoItem.codeGenInfo = GetAttribute(desc, "CodeGenInfo");
            repoItem.autoPreviewInfo = GetAttribute(desc, "AutoPreview");
            // Enum attributes are parsed without regard to case. A missing or unparseable value
            // falls back to the given default.
            repoItem.filterType = GetEnumAttribute(desc, "FilterType", FilterType.PureFunction);
            repoItem.userLevel = GetEnumAttribute(desc, "UserLevel", UserLevel.Basic);
            // No default is passed here, so the nullable overload is chosen and a missing
            // attribute leaves the value null.
            repoItem.defaultSection = GetEnumAttribute<Program.MacrofilterVariantSectionType>(desc, "DefaultSection");
            repoItem.isGrabImage = !String.IsNullOrEmpty(GetAttribute(desc, "IsGrabImage"));
            repoItem.isReversible = !string.IsNullOrEmpty(GetAttribute(desc, "IsReversible"));
            repoItem.isDisabledInLite = !string.IsNullOrEmpty(GetAttribute(desc, "DisabledInLite"));
            repoItem.isArrayExecutionAllowed = !string.IsNullOrEmpty(GetAttribute(desc, "AllowArrayExecution"));
            repoItem.isWeakFilter = !string.IsNullOrEmpty(GetAttribute(desc, "Placeholder"));
            repoItem.customHelpUrl = GetAttribute(desc, "CustomHelpUrl");
            // Unlike the presence flags above, only the exact, case-sensitive text "true" turns
            // this on.
            repoItem.disableAutoLabeling = GetAttribute(desc, "DisableAutoLabeling") == "true";
            repoItem.licenseModules = GetAttribute(desc, "Module").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // True when any module is outside nonCommericalModules. For example,
            // "FoundationLite,Pro" leaves "Pro" and gives true, while an empty Module attribute
            // gives false.
            repoItem.requiresAdditionalLicense = repoItem.licenseModules.Except(nonCommericalModules).Any();
            string threadUnsafeAttr;
            // The presence of ThreadUnsafe alone marks the filter. The value "NotSet" means the
            // item has no alias.
            if (TryGetAttribute(desc, "ThreadUnsafe", out threadUnsafeAttr))
            {
                repoItem.threadUnsafe = true;
                if (threadUnsafeAttr != "NotSet")
                    repoItem.threadUnsafeAlias = threadUnsafeAttr;
            }

            // Only the small and big images are passed in. Icon24 and Icon32 are later resized
            // from icon48.
            repoItem.icon16 = imageSmall;
            repoItem.icon48 = imageBig;
            repoItem.access = access;


            Garmetra.List inputsDesc = desc["Inputs"].asList();
            Garmetra.List outputsDesc = desc["Outputs"].asList();
            string allowedSingleton = GetAttribute(desc, "AllowedSingleton");
            string needsConditional = GetAttribute(desc, "RequiresConditionalData");
            var hiddenPorts = GetAttributeList(desc, "DefaultPortHiddenState");
            var labeledPorts = GetAttributeList(desc, "LabeledByDefault");

            if (String.IsNullOrEmpty(repoItem.name))
                throw new InvalidOperationException("Empty name of filter reposition item.");
            // The category falls back to the library file name, so a libName of "Lib.dll" gives
            // "Lib".
            if (String.IsNullOrEmpty(repoItem.category))
                repoItem.category = Path.GetFileNameWithoutExtension(libName);

            List<IRepoInput> inputsList = new List<IRepoInput>(inputsDesc.Count);
            List<IRepoOutput> outputsList = new List<IRepoOutput>(outputsDesc.Count);

            // Splitting on single spaces leaves an empty entry when the attribute is empty or has
            // doubled spaces. No input matches such an entry, because every kept input name starts
            // with "in".
            string[] allowedSingletons = allowedSingleton.Split(new[] { ' ' });
            string[] requireConditionals = needsConditional.Split(new[] { ' ' });

            Garmetra.List attributes = desc["Attributes"].asList();

            for (int i = 0; i < inputsDesc.Count; i++)
            {
                FilterRepoInput input = FilterRepoInput.FromGarmetra(inputsDesc[i].asStruct());
                // One wrongly named input discards the whole item, not just that port.
                if (!input.Name.StartsWith("in"))
                    return null;

                if (allowedSingletons.Contains(input.Name))
                    input.AllowedSingleton = true;

                if (requireConditionals.Contains(input.Name))
                    input.RequiresConditionalData = true;

                // Hidden states are matched on the attribute's Parameter, which holds the port
                // name.
                var h = GetPortHiddenState(hiddenPorts, input.Name);
                if (h != null)
                    input.SetDefaultHiddenState(h.Value);
           
                inputsList.Add(input);
            }

            for (int i = 0; i < outputsDesc.Count; i++)
            {
                FilterRepoOutput output = FilterRepoOutput.FromGarmetra(outputsDesc[i].asStruct());
                var h = GetPortHiddenState(hiddenPorts, output.Name);
                if (h != null)
                    output.SetDefaultHiddenState(h.Value);

                // Unlike hidden states, labeled ports are matched on the attribute's Value, not
                // its Parameter.
                bool labelByDefault = labeledPorts.Any(l => l.Item1 == output.Name);
                output.LabeledByDefault = labelByDefault;
                // This check runs after the hidden and label settings are applied. A rejected
                // output still makes the whole method return null.
                if (!output.Name.StartsWith("out") && !output.Name.StartsWith("diag"))
                    return null;
                outputsList.Add(output);
            }

            // The port lists are wrapped as read-only before the steps below, which search them
            // through repoItem.Inputs and repoItem.Outputs.
            repoItem.inputs = inputsList.AsReadOnly();
            repoItem.outputs = outputsList.AsReadOnly();
            // This must come after inputs and outputs are assigned, or the lookups by port name
            // would find no lists.
            repoItem.alignments = GetAlignments(attributes, repoItem);
            repoItem.arraySyncAttributes = RepoItemArraySyncAttributes.FromGarmetra(attributes, repoItem);
            repoItem.isTemplate = inputsList.Exists(pin => pin.Type.IsGeneric) || outputsList.Exists(pin => pin.Type.IsGeneric);
            repoItem.pluginConfigurations = GetPluginConfigurations(attributes, repoItem.inputs, repoItem);

            return repoItem;
        }

        /// <summary>
        /// Combines every hidden-state entry for the port into flags. For example, "Compact" and
        /// "Minimal" for the same port give HiddenInCompact | HiddenInMinimal. Any other value
        /// throws, and a port with no entry returns null so its default stays unchanged.
        /// </summary>
        static Program.PortDefaultHiddenState? GetPortHiddenState(List<Tuple<string, string>> hiddenPorts, string name)
        {
            var states = hiddenPorts.Where(p => p.Item2 == name);
            if (!states.Any())
                return null;

            var h = Program.PortDefaultHiddenState.Visible;

            foreach (var t in states)
            {
                if (t.Item1 == "Compact")
                    h |= Program.PortDefaultHiddenState.HiddenInCompact;
                else if (t.Item1 == "Minimal")
                    h |= Program.PortDefaultHiddenState.HiddenInMinimal;
                else
                    throw new Exception("Invalid hidden state value");
            }

            return h;
        }
        /// <summary>
        /// Returns the first attribute whose Name matches, even when later ones share the name. On
        /// a miss, value is an empty string, not null.
        /// </summary>
        static bool TryGetAttribute(Struct desc, string name, out string value)
        {
            value = string.Empty;
            Garmetra.List attributes = desc["Attributes"].asList();
            for (int i = 0; i < attributes.Count; i++)
            {
                Struct attribute = attributes[i].asStruct();
                if (attribute["Name"].asString().ToString() == name)
                {
                    value = attribute["Value"].asString().ToString();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Callers can call string methods such as Trim and Split on the result without a null
        /// check, because a missing attribute gives an empty string.
        /// </summary>
        static string GetAttribute(Struct desc, string name)
        {
            string value;
            if (TryGetAttribute(desc, name, out value))
                return value;
            return string.Empty;
        }

        /// <summary>
        /// Collects every matching attribute, not just the first, as (Value, Parameter) pairs in
        /// attribute order. It returns an empty list when none match.
        /// </summary>
        static List<Tuple<string, string>> GetAttributeList(Struct desc, string name)
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            Garmetra.List attributes = desc["Attributes"].asList();
            for (int i = 0; i < attributes.Count; i++)
            {
                Struct attribute = attributes[i].asStruct();
                if (attribute["Name"].asString().ToString() == name)
                {
                    string attrVal = attribute["Value"].asString().ToString();
                    string attrPar = attribute["Parameter"].asString().ToString();
                    result.Add(Tuple.Create(attrVal, attrPar));
                }
            }
            return result;
        }

        /// <summary>
        /// Both a missing value and an unparseable value give _default. Enum.TryParse also accepts
        /// numeric text, so "7" parses even when no member has that value.
        /// </summary>
        static T GetEnumAttribute<T>(Struct desc, string name, T _default) where T: struct
        {
            T? value;
            if (TryGetEnumAttribute(desc, name, out value) && value.HasValue)
                return value.Value;
            return _default;
        }

        /// <summary>
        /// Unlike the overload above, a failed parse returns _default, which is null unless the
        /// caller passes one.
        /// </summary>
        static T? GetEnumAttribute<T>(Struct desc, string name, T? _default = null) where T: struct
        {
            T? value;
            if (TryGetEnumAttribute(desc, name, out value))
                return value;
            return _default;
        }

        /// <summary>
        /// A missing attribute becomes an empty string, which Enum.TryParse rejects, so the method
        /// returns false and result is null.
        /// </summary>
        static bool TryGetEnumAttribute<T>(Struct desc, string name, out T? result) where T: struct
        {
            T tempResult;
            if (Enum.TryParse(GetAttribute(desc, name), true, out tempResult))
            {
                result = tempResult;
                return true;
            }
            result = null;
            return false;
        }


        /// <summary>
        /// Each "Alignments" attribute holds "base;a;b". The first entry names the base port and
        /// the rest name the aligned ports. An empty first entry, as in ";a;b", leaves the base
        /// port null. Blank entries, such as one from a trailing ';', are skipped. Inputs are
        /// searched before outputs, so if an input and an output share a name, the input is used. A
        /// name found in neither list throws.
        /// </summary>
        static IList<AlignedRepoPortSet> GetAlignments(Garmetra.List attributes, IRepoItem repoItem)
        {
            List<AlignedRepoPortSet> repoPortSets = new List<AlignedRepoPortSet>();

            for (int i = 0; i < attributes.Count; i++)
            {
                Struct attribute = attributes[i].asStruct();
                if (attribute["Name"].asString().Value != "Alignments")
                    continue;

                List<string> alignedPortNames = attribute["Value"].asString().Value.Split(';').ToList();
                string basePortName = alignedPortNames[0];
                alignedPortNames.RemoveAt(0);

                IRepoPort basePort = null;
                if (!string.IsNullOrEmpty(basePortName))
                {
                    basePort = repoItem.Inputs.FirstOrDefault(input => input.Name == basePortName);
                    if (basePort == null)
                    {
                        basePort = repoItem.Outputs.FirstOrDefault(output => output.Name == basePortName);
                    }

                    if (basePort == null)
                    {
                        throw new InvalidOperationException(string.Format("Alignment base port '{0}' not found in filter {1}.", basePortName, repoItem.Name));
                    }
                }

                List<IRepoPort> alignedPorts = new List<IRepoPort>();
                foreach (string portName in alignedPortNames.Where(s => !string.IsNullOrWhiteSpace(s)))
                {
                    if (repoItem.Inputs.Any(_input => _input.Name == portName))
                    {
                        alignedPorts.Add(repoItem.Inputs.First(_input => _input.Name == portName));
                    }
                    else if (repoItem.Outputs.Any(_output => _output.Name == portName))
                    {
                        alignedPorts.Add(repoItem.Outputs.First(_output => _output.Name == portName));
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Aligned port '{0}' not found in filter {1}.", portName, repoItem.Name));
                    }
                }
                repoPortSets.Add(new AlignedRepoPortSet(basePort, alignedPorts, repoItem));
            }

            return repoPortSets;
        }

        /// <summary>
        /// Only DisplayData, ClosedPath and FileFilters attributes are used. Text up to the first
        /// space names the port and the trimmed rest is the description. For example, "inPath *.txt
        /// files" gives port "inPath" and description "*.txt files". If the value starts with a
        /// space, index is 0 and the whole value is taken as the port name. Only inputs are
        /// searched, and a port that is not found throws.
        /// </summary>
        static IList<PluginConfiguration> GetPluginConfigurations(Garmetra.List attributes, IList<IRepoInput> inputs, IRepoItem repoItem)
        {
            List<string> PluginConfigurationAttributes = new List<string>() { "DisplayData",
                "ClosedPath", "FileFilters"};
            
            List<PluginConfiguration> repoPluginSets = new List<PluginConfiguration>();

            for (int i = 0; i < attributes.Count; i++)
            {
                Struct attribute = attributes[i].asStruct();
                string name = attribute["Name"].asString().Value;

                if (!PluginConfigurationAttributes.Contains(name))
                    continue;

                string valueStr = attribute["Value"].asString().Value;
                int index = valueStr.IndexOf(' ');
                string portName = index > 0 ? valueStr.Substring(0, index) : valueStr;
                string description = index > 0 ? valueStr.Substring(index + 1).Trim() : string.Empty;
                
                IRepoInput input = inputs.FirstOrDefault(inp => inp.Name == portName);
                if (input == null)
                {
                    throw new InvalidOperationException(string.Format("Attribute port '{0}' not found in filter '{1}'.", portName, repoItem.Name));
                }

                PluginConfiguration pluginSet = new PluginConfiguration(input, name, description);  
                repoPluginSets.Add(pluginSet);
            }

            return repoPluginSets;
        }
#region Implementation of IRepoItem

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string ShortName
        {
            get
            {
                return shortName;
            }
        }

        public string Category
        {
            get
            {
                return category;
            }
        }

        public MacroAccess Access
        {
            get { return access; }
        }

        /// <summary>
        /// FromGarmetra never fills this; other code sets it after construction.
        /// </summary>
        public string Hints
        {
            get { return hints; }
            set { hints = value; }
        }

        /// <summary>
        /// The tip is translated on every read, not cached. UsageTip works the same way, but Tags
        /// and the other texts are returned as stored.
        /// </summary>
        public string Tip
        {
            get
            {
                return Translator.Tr(tip);
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can only be read through an
        /// IRepoItem reference.
        /// </summary>
        string IRepoItem.UsageTip
        {
            get
            {
                return Translator.Tr(usageTip);
            }
        }

        public string Tags
        {
            get
            {
                return tags;
            }
        }

        public RepoGroupDescription Group
        {
            get
            {
                return groupDescription;
            }
        }

        public string LibraryCategoryName
        {
            get {
                return sourceLibraryDisplayName;
            }
        }

        public FilterType FilterType
        {
            get
            {
                return filterType;
            }
        }

        public UserLevel UserLevel
        {
            get { return userLevel; }
        }

        /// <summary>
        /// Modules in this list do not count toward RequiresAdditionalLicense.
        /// </summary>
        private static string[] nonCommericalModules = new[] { "FoundationLite", "OpenCV", "ThirdParty", "Genicam" };

        public Program.MacrofilterVariantSectionType? DefaultSection
        {
            get { return defaultSection; }
        }

        public bool IsGrabImage
        {
            get { return isGrabImage; }
        }

        public bool IsReversible
        {
            get { return isReversible; }
        }

        public FilterKind FilterKind
        {
            get
            {
                return FilterKind.NativeFilter;
            }
        }

        public string CodeGenInfo
        {
            get
            {
                return codeGenInfo;
            }
        }

        public string AutoPreviewInfo
        {
            get
            {
                return autoPreviewInfo;
            }
        }

        /// <summary>
        /// Only PureFunction filters report that they can run again.
        /// </summary>
        public bool CanRerun
        {
            get
            {
                return filterType == FilterType.PureFunction;
            }
        }

        public bool IsTemplate
        {
            get
            {
                return isTemplate;
            }
        }

        public string SourceLibraryName
        {
            get { return sourceLibraryName; }
        }

        public Image Icon16
        {
            get
            {
                return icon16;
            }
        }

        /// <summary>
        /// Resizes icon48 on first read and caches the result. It stays null when there is no 48
        /// pixel icon.
        /// </summary>
        public Image Icon24
        {
            get
            {
                if (icon24 == null && icon48 != null)
                    icon24 = BitmapResizer.ResizeBitmap(icon48, 24, 24);
                return icon24;
            }
        }

        public Image Icon32
        {
            get
            {
                if (icon32 == null && icon48 != null)
                    icon32 = BitmapResizer.ResizeBitmap(icon48, 32, 32);
                return icon32;
            }
        }

        public Image Icon48
        {
            get
            {
                return icon48;
            }
        }

        /// <summary>
        /// Not set by FromGarmetra; internal code assigns it later.
        /// </summary>
        public Image IconDescription
        {
            get;
            internal set;
        }

        public IList<IRepoInput> Inputs
        {
            get
            {
                return inputs;
            }
        }

        public IList<IRepoOutput> Outputs
        {
            get
            {
                return outputs;
            }
        }

        public IList<AlignedRepoPortSet> Alignments
        {
            get { return alignments; }
        }

        /// <summary>
        /// This and the other array-sync properties below return null when arraySyncAttributes is
        /// null.
        /// </summary>
        public IList<SingleFilterSynchroRepoPortsSet> SynchonizedArraysPortSets
        {
            get { return arraySyncAttributes?.SynchonizedArraysPortSets; }
        }

        public IList<ParallelFiltersSynchroRepoPortsSet> ParallelSynchronizedArraysPortSets
        {
            get { return arraySyncAttributes?.ParallelSynchronizedArraysPortSets; }
        }

        public ParallelSynchroInputsSet ParallelSynchroInputsSet
        {
            get { return arraySyncAttributes?.ParallelSynchroInputsSet; }
        }

        public IList<ArrayOutputWithConstSizedArray> ConstSizedArrayOutputs
        {
            get { return arraySyncAttributes?.ConstSizedArrayOutputs; }
        }

        public IList<CumulativeSingleFilterSynchroRepoPortsSet> CumulativeArraysPortSets
        {
            get { return arraySyncAttributes?.CumulativeArraysPortSets; }
        }

        public RepoItemArraySyncAttributes ArraySyncAttributes
        {
            get { return arraySyncAttributes; }
        }

        public IList<PluginConfiguration> PluginConfigurations
        {
            get { return pluginConfigurations; }
        }

        /// <summary>
        /// Always true for native filters: an item that fails validation is never built, because
        /// FromGarmetra returns null or throws instead.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        public bool IsDisabledInLite
        {
            get
            {
                return isDisabledInLite;
            }
        }

        public bool IsArrayExecutionAllowed
        {
            get
            {
                return isArrayExecutionAllowed;
            }
        }

        public bool IsWeakFilter
        {
            get { return isWeakFilter; }
        }

        public string CustomHelpUrl
        {
            get { return customHelpUrl; }
        }

        public bool DisableAutoLabeling
        {
            get { return disableAutoLabeling; }
        }

        public string[] LicenseModules
        {
            get { return licenseModules; }
        }

        public bool RequiresAdditionalLicense
        {
            get { return requiresAdditionalLicense; }
        }

        public bool ThreadUnsafe
        {
            get { return threadUnsafe; }
        }

        /// <summary>
        /// For example, category "Image" with alias "Lock" gives "Image (Lock)", and with no alias
        /// gives "Image". It returns a value even when ThreadUnsafe is false.
        /// </summary>
        public string ThreadUnsafeAlias
        {
            get { return string.IsNullOrEmpty(threadUnsafeAlias) ? Category : Category + " (" + threadUnsafeAlias + ")"; }
        }

        public string DefaultEditor
        {
            get { return defaultEditor; }
        }

        /// <summary>
        /// An empty DefaultEditor attribute is stored as an empty string, which counts as having no
        /// editor.
        /// </summary>
        public bool HasDefaultEditor
        {
            get { return !string.IsNullOrEmpty(DefaultEditor); }
        }

#endregion
    }
}
