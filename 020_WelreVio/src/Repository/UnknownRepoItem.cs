/*
 * Supplies a repository item with fixed placeholder metadata, such as category "Unknown" and no
 * icons, tips or group, and IsValid always false, so IsEnabled reports it unusable. One
 * constructor gives empty shared port lists; the other copies a base item's name, template flag
 * and ports.
 */
using WelreVio.Program;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Repository
{
	internal class UnknownRepoItem : IRepoItem
	{
		/// <summary>
		/// Shared read-only empty lists, reused by every item built from a bare name.
		/// </summary>
		private static readonly IList<IRepoInput> EmptyInputs = Array.AsReadOnly(new IRepoInput[0]);
		private static readonly IList<IRepoOutput> EmptyOutputs = Array.AsReadOnly(new IRepoOutput[0]);
		private string name;
		private bool isTemplate;
		protected IList<IRepoInput> inputs;
		protected IList<IRepoOutput> outputs;

		public UnknownRepoItem(string name, bool template)
		{
			this.name = name;
			this.isTemplate = template;
			this.inputs = EmptyInputs;
			this.outputs = EmptyOutputs;
		}

		public UnknownRepoItem(IRepoItem baseItem)
		{
			name = baseItem.Name;
			isTemplate = baseItem.IsTemplate;
			// The lists are copied, so the item keeps the ports the base item had at construction,
			// even if the base item's lists change later.
			inputs = new List<IRepoInput>(baseItem.Inputs).AsReadOnly();
			outputs = new List<IRepoOutput>(baseItem.Outputs).AsReadOnly();
		}

		public string Name => name;
		public string Category => "Unknown";
		public MacroAccess Access => MacroAccess.Public;
		public string Tip => string.Empty;
		public string Hints => string.Empty;
		string IRepoItem.UsageTip => string.Empty;
		public string Tags => string.Empty;
		public RepoGroupDescription Group => RepoGroupDescription.Empty;
		public string LibraryCategoryName => "Unknown";
		public bool CanRerun => false;
		public bool IsTemplate => isTemplate;

		public FilterType FilterType => FilterType.PureFunction;
        public FilterKind FilterKind => FilterKind.UnknownFilter;
        public UserLevel UserLevel => UserLevel.Advanced;
        MacrofilterVariantSectionType? IRepoItem.DefaultSection => null;
        public bool IsGrabImage => false;
		public bool IsReversible => false;
		public bool IsArrayExecutionAllowed => false;
		public Image Icon16 => null;
		public Image Icon24 => null;
		public Image Icon32 => null;
		public Image Icon48 => null;
		public IList<IRepoInput> Inputs => inputs;
		public IList<IRepoOutput> Outputs => outputs;
		public bool IsValid => false;
	}
}
