using Garmetra;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreVio.Program
{
	////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>   A copy helper. </summary>
	////////////////////////////////////////////////////////////////////////////////////////////////////

	public static class CopyHelper
	{
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The data format. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public const string DataFormatString = "DRAMEVAN_FILTERS_GARMETRA_COPY";

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The data value format. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public const string DataValueFormatString = "DRAMEVAN_VALUE_GARMETRA_COPY";

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The data global parameter format. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public const string DataGlobalParameterFormatString = "DRAMEVAN_GLOBAL_PARAMETER_GARMETRA_COPY";

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The data program element format. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public const string DataPEFormatString = "DRAMEVAN_PE_ITEMS_GARMETRA_COPY";

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The magic number written at the start of copied data. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		private static readonly int CopyDataMagic;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes static members of the WelreVio.Program.CopyHelper class.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		static CopyHelper()
		{
			// The magic combines the assembly major and minor versions, so data copied by a build
			// with a different version fails the magic check on paste and is refused. The
			// multiplication may wrap in int arithmetic; only equality with the reader's value
			// matters.
			CopyDataMagic = 1146244417 * AssemblyVersion.Major + AssemblyVersion.Minor;
		}

		#region Copy value to clipboard
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Copy value. </summary>
		/// <param name="garmetraData">  Information describing the garmetra. </param>
		/// <param name="type">     The type. </param>
		/// <returns>   The copied value. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static IDataObject CopyValue(Garmetra.Data garmetraData, Garmetra.Type type)
		{
			// The returned object is not placed on the clipboard here; the caller decides whether
			// to set it.
			var obj = new DataObject();
			FillDataObject(garmetraData, type, obj);
			return obj;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The copied array max size. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		private const int CopyArrayMaxSize = 100;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Fill data object. </summary>
		/// <exception cref="ArgumentException">    Thrown when one or more arguments have unsupported or
		///                                         illegal values. </exception>
		/// <param name="garmetraData">      Information describing the garmetra. </param>
		/// <param name="type">         The type. </param>
		/// <param name="dataObject">   The data object. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static void FillDataObject(Garmetra.Data garmetraData, Garmetra.Type type, IDataObject dataObject)
		{
			// Only a list is size-checked; a non-list value of any size passes this test.
			var list = garmetraData as Garmetra.List;
			if(list != null && list.Count > CopyArrayMaxSize)
				throw new ArgumentException(Translator.Tr("Array size too big. Maximum size of copied array equals {0}.", CopyArrayMaxSize) + "\n" + Translator.Tr("\"Extract Global Parameter\" should be used instead of \"Copy Value\"."));

			// Layout written: I32 magic, then the type name string, then the binary value.
			// PasteValue and CanPasteValue read in this same order, so the three writes must stay
			// in step with them.
			var writer = new Garmetra.Writer();
			writer.WriteI32(CopyDataMagic);
			// The value is deep-cloned before conversion so the copied bytes do not share state
			// with the live data.
			var rValue = Garmetra.Type.WriteDataToRValue(garmetraData.CloneDepth());
			// A nil value carries no type of its own, so the declared type name is written
			// instead; CanPasteValue relies on this name to match the destination.
			writer.WriteString(garmetraData.IsNil ? type.Name : garmetraData.TypeName);
			rValue.Type.WriteDataToBinary(writer, rValue);
			var data = writer.ExportData();
			dataObject.SetData(DataValueFormatString, data);
		}
		#endregion

		#region Paste value from clipboard
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Paste value. </summary>
		/// <param name="copiedData">       Information describing the copied. </param>
		/// <param name="destinationType">  Type of the destination. </param>
		/// <returns>   The pasted value. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static unsafe Garmetra.Data PasteValue(IDataObject copiedData, Garmetra.Type destinationType)
		{
			// Returns null, not an exception, when the clipboard holds no compatible value.
			if(!CanPasteValue(copiedData, destinationType))
				return null;
			var buf = copiedData.GetData(DataValueFormatString) as byte[];
			fixed(byte* pData = buf)
			{
				var reader = new Garmetra.Reader(pData, buf.Length);
				// The magic and type name are skipped here because CanPasteValue has already
				// checked them.
				reader.ReadI32(); // magic word
				reader.ReadString(); // type name
				// The reading layout is taken from a fresh value of the destination type, not from
				// the stored type name, so the bytes are decoded as the destination type.
				var rValue = Garmetra.Type.WriteDataToRValue(destinationType.NewData());
				return Garmetra.Type.CreateDataFromRValue(destinationType, rValue.Type.ReadDataFromBinary(reader).asStruct());
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Query if we can paste value. </summary>
		/// <param name="input">    The input. </param>
		/// <returns>   True if we can paste, false if not. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static bool CanPasteValue(GarmetraTypedInput input)
		{
			// Clipboard access can throw, for example when another process holds the clipboard;
			// any failure is treated as "cannot paste".
			try
			{
				// Generic or invalid pin types have no concrete type to read into, so they are
				// rejected before the clipboard is touched.
				return input.DataType.IsValid && !input.DataType.IsGeneric && CanPasteValue(Clipboard.GetDataObject(), input.DataType.ToGarmetraType());
			}
			catch
			{
				return false;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Query if we can paste value. </summary>
		/// <param name="copiedData">       Information describing the copied. </param>
		/// <param name="destinationType">  Type of the destination. </param>
		/// <returns>   True if we can paste, false if not. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static unsafe bool CanPasteValue(IDataObject copiedData, Garmetra.Type destinationType)
		{
			if(copiedData == null || !copiedData.GetDataPresent(DataValueFormatString))
				return false;
			var buf = copiedData.GetData(DataValueFormatString) as byte[];
			// Fewer than 8 bytes cannot hold the 4-byte magic plus a type name, so such data is
			// refused before reading.
			if(buf == null || buf.Length < 8)
				return false;
			string typeName;
			fixed(byte* pData = buf)
			{
				var reader = new Garmetra.Reader(pData, buf.Length);
				if(reader.ReadI32() != CopyDataMagic)
					return false;
				typeName = reader.ReadString();
			}
			var pinType = new PinDataType(typeName);
			var garmetraCopyPinType = PinDataType.FromGarmetra(destinationType);
			// Types are compared only at the basic-type level.
			var basicEq = pinType.Equals(garmetraCopyPinType, PinDataType.TypeEquality.BasicTypeEquality);
			// A nillable source value may hold nil, so it may only go into a nillable destination;
			// a non-nillable source fits either.
			if(pinType.IsNillable)
				return basicEq && garmetraCopyPinType.IsNillable;
			else
				return basicEq;
		}
		#endregion

		#region Copy/(cut)/paste filters
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Query if copying is able to do. </summary>
		/// <returns>   True if we can paste, false if not. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static bool CanPaste()
		{
			// Clipboard access can throw; any failure means "cannot paste".
			try
			{
				var dataObj = Clipboard.GetDataObject();
				return dataObj != null && dataObj.GetDataPresent(DataFormatString);
			}
			catch
			{
				return false;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Copy filters. </summary>
		/// <param name="selectedInstances">    List of selected filter instances. </param>
		/// <returns>   The copied filters. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static IDataObject CopyFilters(IEnumerable<FilterInstance> selectedInstances)
		{
			if(selectedInstances == null)
				return null;

			// Instances are reordered by MacroConverter before copying, so the pasted order
			// follows that sort, not the selection order.
			var instances = MacroConverter.SortInstancesList(selectedInstances);
			if(instances.Count == 0)
				return null;

			// All copied instances must come from one macrofilter; a mixed selection throws
			// instead of copying part of it.
			var parentMacro = instances[0].ParentMacro;
			for(int i = 1; i < instances.Count; i++)
				if(instances[i].ParentMacro != parentMacro)
					throw new ArgumentException("Cross macro error in instances copy.");

			var instancesGarmetraList = new Garmetra.List("Instance");
			var typeHashesListGarmetraList = new Garmetra.List("Integer");
			for(int i = 0; i < instances.Count; i++)
			{
				// Only connections whose two ends are both among the copied instances and in the
				// same macrofilter are kept; links to filters outside the selection are dropped.
				var garmetraInstance = instances[i].ToGarmetra(connection =>
				{
					var sourcePort = connection.SourcePort as FilterInstanceOutput;
					var destinationPort = connection.DestinationPort as FilterInstanceInput;
					if(sourcePort == null || destinationPort == null || sourcePort.ParentMacro != destinationPort.ParentMacro)
						return false;
					return instances.Contains(sourcePort.ParentFilter) && instances.Contains(destinationPort.ParentFilter);
				}, true);
				instancesGarmetraList.Add(garmetraInstance);
				// One hash per instance is stored alongside, index for index; paste reads it by
				// the same index.
				typeHashesListGarmetraList.Add(new Int(instances[i].FilterType.GetHashCode()));
			}
			// Layout: I32 magic, the instance list, then the hash list. InsertCopiedFilters reads
			// them in this order.
			var writer = new Garmetra.Writer();
			writer.WriteI32(CopyDataMagic);
			instancesGarmetraList.Type.WriteDataToBinary(writer, instancesGarmetraList);
			typeHashesListGarmetraList.Type.WriteDataToBinary(writer, typeHashesListGarmetraList);
			var outputData = writer.ExportData();

			var dataObj = new DataObject();
			dataObj.SetData(DataFormatString, outputData);
			return dataObj;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Inserts the copied filters. </summary>
		/// <exception cref="ArgumentException">    Thrown when one or more arguments have unsupported or
		///                                         illegal values. </exception>
		/// <param name="copiedData">   Information describing the copied. </param>
		/// <param name="section">      The section. </param>
		/// <param name="index">        Zero-based index of the. </param>
		/// <returns>   A list of. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static unsafe List<FilterInstance> InsertCopiedFilters(IDataObject copiedData, MacrofilterVariantSection section, int index)
		{
			if(copiedData == null || !copiedData.GetDataPresent(DataFormatString))
				return null;
			if(section == null)
				throw new ArgumentException();

			var buf = copiedData.GetData(DataFormatString) as byte[];
			// Fewer than 8 bytes cannot hold the magic plus a list, so the data is ignored rather
			// than read.
			if(buf == null || buf.Length < 8)
				return null;

			Garmetra.List instancesList = null;
			Garmetra.List typeHashesList = null;
			fixed(byte* pData = buf)
			{
				var reader = new Garmetra.Reader(pData, buf.Length);
				bool error = false;
				if(reader.ReadI32() == CopyDataMagic)
				{
					var instancesType = new ListType("Instance");
					// A decoding failure here is turned into the "incompatible format" message
					// below instead of a raw read error.
					try { instancesList = (Garmetra.List)instancesType.ReadDataFromBinary(reader); }
					catch { error = true; }
				}
				else error = true;

				if(error)
					throw new Exception(Translator.Tr("Incompatible clipboard data format. Clipboard doesn't contain valid filter instances or the instances have been copied from a different version of WelreVio."));

				// The hash list is read without a guard; a failure here surfaces as the reader's
				// own exception.
				typeHashesList = (Garmetra.List)(new ListType("Integer")).ReadDataFromBinary(reader);
			}
			if(instancesList == null || instancesList.Count == 0)
				return null;

			var insertedInstances = new List<FilterInstance>();
			var macro = section.ParentMacro;
			// Change notifications are suspended while instances are built against a temporary
			// macrofilter, so building them records no undo steps in the real macrofilter.
			macro.ChangeService.Suspend();
			try
			{
				// Convert deserialized instances
				var dummyMacro = new TempMacrofilter(macro.Name, macro.ParentModule, MacroStructure.Task, WelreVio.Repository.MacroAccess.Public);
				var globalParameters = new Dictionary<string, OutputPort>();
				for(int i = 0; i < instancesList.Count; i++)
				{
					// When no hashes were stored, int.MinValue is passed in place of a hash. The
					// dictionary is shared across all instances so global parameters are resolved
					// once for the whole paste.
					var instance = FilterInstance.DeserializeFromClipboard(instancesList[i].asStruct(), dummyMacro, globalParameters, typeHashesList.Count > 0 ? typeHashesList[i].asInt().Value : int.MinValue);
					insertedInstances.Add(instance);
				}
			}
			finally { macro.ChangeService.Resume(); }

			// (Re)load instances and check if action is legal to perform
			foreach(var instance in insertedInstances)
			{
				// All checks run before anything is inserted, so a rejected paste leaves the
				// section unchanged.
				if(macro.CheckInstanceMacroLoop(instance.FilterType))
					throw new InvalidOperationException(Translator.Tr("Recursive macro loop detected."));
				macro.ValidateMacroAccess(instance.FilterType);

				string errorMessage; // Filters encrypted not matching encrypted section encryption.
				if(!section.CanAddInstance(instance.FilterType, out errorMessage))
					throw new InvalidOperationException(Translator.Tr("Unable to add macrofilter {0} to encrypted module.", instance.Name));

			}
			section.ChangeService.Suspend();
			try
			{
				foreach(var instance in insertedInstances)
				{
					var exInstance = instance.FilterType as WelreVio.Expressions.ExpressionRepoItem;
					if(exInstance != null)
					{
						foreach(var output in exInstance.Outputs)
						{
							// Output aliases of pasted expression filters are cleared, together
							// with the matching data source labels; the interface is then
							// resynced.
							if(!string.IsNullOrEmpty(output.Alias))
							{
								output.Alias = null;
								instance.FindOutput(output).DataSourceLabel = null;
							}
						}
						exInstance.ResyncInterface(InterfaceChanges.ModifyInputs);
					}
				}
			}
			finally { section.ChangeService.Resume(); }

			// Insert filters
			macro.ChangeService.BeginTransaction("Paste Filters");
			try
			{
				int brokenCount = 0;
				for(int i = 0; i < insertedInstances.Count; i++)
				{
					// Instances go in consecutively from index, keeping their copied order.
					section.InternalInsertInstance(insertedInstances[i], index + i, null);
					macro.ChangeService.OnInstanceAdded(insertedInstances[i]);
					foreach(var input in insertedInstances[i].Inputs)
					{
						if(input.IsConnected)
						{
							macro.ChangeService.OnConnectionAdded(input.Connection);
							// Broken connections do not stop the paste; they are counted and
							// reported once as a warning.
							if(input.Connection.IsBroken)
								++brokenCount;
						}
					}
				}
				if(brokenCount > 0)
				{
					var message = Translator.Tr("Pasted invalid connection(s) with the filter(s). Please review the connection(s).");
					Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, message, null);
				}
				macro.RefreshFilterType();
				macro.CheckMacrofilterInstancesConsistency();
			}
			finally { macro.ChangeService.EndTransaction(); }

			// Check consistency of all module macrofilter instances
			macro.ParentProgram.CheckAllMacrofilterInstancesConsistency();
			macro.ParentProgram.UpdateAllGlobalParametersWriteState();

			return insertedInstances;
		}
		#endregion

		#region Copy/paste program elements (global parameters, macrofilters, etc.)
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the special structure type. </summary>
		/// <returns>   The special structure type. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		private static StructType GetSpecialStructType()
		{
			// This struct layout must be the same for copy and paste; the field names are used as
			// keys on both sides.
			var garmetraType = new StructType();
			garmetraType.AddField("Macrofilters", new ListType("Macrofilter"));
			garmetraType.AddField("GlobalParameters", new ListType("GlobalParameter"));
			garmetraType.AddField("Queues", new ListType("Queue"));
			return garmetraType;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Copies program elements. </summary>
		/// <param name="items">    The items. </param>
		/// <returns>   An IDataObject. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static IDataObject CopyPEItems(List<object> items)
		{
			var writer = new Garmetra.Writer();
			writer.WriteI32(CopyDataMagic);
			var garmetra = new Garmetra.Struct(GetSpecialStructType());
			// Any item that is not a macrofilter, global parameter or queue aborts the whole copy
			// with null; nothing partial is returned.
			foreach(var o in items)
			{
				if(o is Macrofilter)
				{
					var garmetraMacro = (o as Macrofilter).ToGarmetra(null, true);
					garmetra["Macrofilters"].asList().Add(garmetraMacro);
				}
				else if(o is GlobalParameterPort)
				{
					var garmetraPort = (o as GlobalParameterPort).ToGarmetra();
					garmetra["GlobalParameters"].asList().Add(garmetraPort);
				}
				else if(o is QueuePort)
				{
					var garmetraQueue = (o as QueuePort).ToGarmetra();
					garmetra["Queues"].asList().Add(garmetraQueue);
				}
				else
					return null;
			}
			garmetra.Type.WriteDataToBinary(writer, garmetra);
			// Layout: I32 magic, then the struct. InsertCopiedPEItems reads them in this order.
			return new DataObject(DataPEFormatString, writer.ExportData());
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Inserts a copied program elements. </summary>
		/// <param name="copiedData">   Information describing the copied. </param>
		/// <param name="module">       The module. </param>
		/// <returns>   True if it succeeds, false if it fails. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static unsafe bool InsertCopiedPEItems(IDataObject copiedData, ProgramModule module)
		{
			if(copiedData == null || !copiedData.GetDataPresent(DataPEFormatString))
				return false;

			var buf = copiedData.GetData(DataPEFormatString) as byte[];
			if(buf == null || buf.Length < 8)
				return false;
			Garmetra.Struct copyList;
			fixed(byte* pData = buf)
			{
				var reader = new Garmetra.Reader(pData, buf.Length);
				// A magic mismatch, including data from another version, returns false.
				if(reader.ReadI32() != CopyDataMagic)
					return false;

				var specialStructType = GetSpecialStructType();
				copyList = specialStructType.ReadDataFromBinary(reader).asStruct();

			}
			module.ParentProgram.ChangeService.BeginTransaction("Paste Program Elements");
			try
			{
				// Global parameters are pasted first, then macrofilters, then queues, so pasted
				// macrofilters can find parameters copied with them.
				var glob = copyList["GlobalParameters"].asList();
				for(int i = 0; i < glob.Count; ++i)
					GlobalParameterPort.DeserializeFromClipboard(glob[i].asStruct(), module);

				var macros = copyList["Macrofilters"].asList();
				for(int i = 0; i < macros.Count; ++i)
					Macrofilter.DeserializeFromClipboard(macros[i].asStruct(), module);

				var queues = copyList["Queues"].asList();
				for(int i = 0; i < queues.Count; ++i)
					QueuePort.DeserializeFromClipboard(queues[i].asStruct(), module);
			}
			finally { module.ParentProgram.ChangeService.EndTransaction(); }

			// Check consistency of all module macrofilter instances
			module.ParentProgram.CheckAllMacrofilterInstancesConsistency();

			return true;
		}
		#endregion
	}
}
