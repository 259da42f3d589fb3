using System;
using System.Linq;
using System.Windows.Forms;

using WelreVio.Repository;

using ZENLEVIO.Common;

namespace WelreVio.Program
{
	public class FilterInstanceVirtualRepoInput : IRepoInput
	{
		/// <summary>
		/// Name modifier.
		/// </summary>
		private readonly PortPropertyName property;

		/// <summary>
		/// Input definition from repository
		/// </summary>
		private IRepoInput baseRepo;

		/// <summary>
		/// Virtual input data type
		/// </summary>
		private PinDataType type;

        // Generic filter case
        private PinDataType parentFilterTypeParam;

        private Garmetra.Data defaultData;

		/// <summary>
		/// Create virtual input representing given property of given real input and assigned to concrete instance
		/// </summary>
		/// <param name="baseRepo">base input</param>
		/// <param name="property">property modifier</param>
		public FilterInstanceVirtualRepoInput(IRepoInput baseRepo, PortPropertyName property, PinDataType parentFilterTypeParam)
		{
			this.property = property;
			this.baseRepo = baseRepo;
            this.parentFilterTypeParam = parentFilterTypeParam;

			// calculate virtual input data type
			type = StructInputAnalyzer.GetPortType(baseRepo.Type, property.ToString(), parentFilterTypeParam);

			defaultData = null; //	Default data for this virtual input is not currently supported.
		}

		/// <summary>
		/// Copy constructor used when rebinding to the matching input of another repo item; the
		/// type is recomputed against the new base input, and default data is deep-cloned so the
		/// copies do not share it.
		/// </summary>
		private FilterInstanceVirtualRepoInput(FilterInstanceVirtualRepoInput stencil, IRepoInput newBaseRepo)
		{
			baseRepo = newBaseRepo;
			property = stencil.property;
            parentFilterTypeParam = stencil.parentFilterTypeParam;

			// calculate virtual input data type
			type = StructInputAnalyzer.GetPortType(baseRepo.Type, property.ToString(), parentFilterTypeParam);

			defaultData = stencil.defaultData == null ? null : stencil.defaultData.CloneDepth();
		}

		internal void SetDefaultData(Garmetra.Data data)
		{
			defaultData = data;
		}

		/// <summary>
		/// Repository definition from which this input based.
		/// </summary>
		public IRepoInput BaseRepo
		{
			get { return baseRepo; }
		}

		/// <summary>
		/// Data defined for this virtual input.
		/// </summary>
		public Garmetra.Data DefaultData
		{
			get { return defaultData; }
		}


		#region IRepoInput Members

	    /// <summary>
	    /// Virtual field inputs are never mandatory, whatever the base input says.
	    /// </summary>
	    public bool IsMandatory => false;

	    public bool AllowedSingleton
	    {
	        get { return baseRepo.AllowedSingleton; }
            // The setter is ignored; the value always comes from the base input.
            set { }
	    }

	    /// <summary>
        /// Gets or sets whether this input requires conditional data when used with repo item that supports input conditioning
        /// </summary>
        public bool RequiresConditionalData
        {
            get { return baseRepo.RequiresConditionalData; }
            set { }
        }

        /// <summary>
        /// Input name.
        /// </summary>
        public string Name
        {
            // An empty property yields the plain base input name; otherwise the property is
            // appended to it.
            get { return property.IsEmpty ? baseRepo.Name : (baseRepo.Name + this.Property).ToString(); }
        }

        /// <summary>
        /// Low level presentation of repository input.
        /// </summary>
        public PortPropertyName Property
        {
            get { return property; }
        }

        /// <summary>
        /// Detailed description.
        /// </summary>
        public string Tip
        {
            get { return GetTip(); }
        }

		/// <summary>
		/// Virtual input data type
		/// </summary>
		public PinDataType Type
		{
			get { return type; }
		}

        /// <summary>
        /// Not used since it IsValid is always true.
        /// </summary>
        public bool IsValid { get { return true; } }

	    public PortDefaultHiddenState DefaultHiddenState
	    {
	        get { return PortDefaultHiddenState.Visible; }
	    }

        public bool IsExpandedByDefault { get { return false; } }

        public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
		{
			return CloneDeep(repoItem);
		}

        #endregion

		/// <summary>
		/// Returns an empty string when the root type is not a struct or has no field named after
		/// the property.
		/// </summary>
		public string GetFieldTooltip(Garmetra.Type garmetraType)
		{
			Garmetra.StructType structType = garmetraType.GetRootType() as Garmetra.StructType;
			if (structType != null)
			{
				int index = structType.IndexOf(Property.ToString());
				if (index >= 0)
					return structType.GetFieldTip(index);
			}
            return string.Empty;
		}

		/// <summary>
		/// For a generic base type, the tip is read from the parent filter's type parameter and is
		/// empty when that parameter is null or invalid.
		/// </summary>
		private string GetTip()
		{
		    PinDataType parentFilterTypeParams = baseRepo.Type;

            if(parentFilterTypeParams.IsGeneric) 
            {
                if (parentFilterTypeParam != null && parentFilterTypeParam.IsValid)
                    return GetFieldTooltip(parentFilterTypeParam.ToGarmetraType());
            }
            else
            {
                return GetFieldTooltip(parentFilterTypeParams.ToGarmetraType());
            }
            return string.Empty;
		}

		public FilterInstanceVirtualRepoInput CloneDeep(IRepoItem repoItem)
		{
			// First throws if the other repo item has no input with the same name as the base
			// input.
			return new FilterInstanceVirtualRepoInput(this, repoItem.Inputs.First(repo => repo.Name == baseRepo.Name));
		}

	}

}
