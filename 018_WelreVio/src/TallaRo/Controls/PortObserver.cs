/*
 * Reads and formats the data of one observed output port instance for a results view. Every read
 * locks the port's data stream through a PortDataTransaction and decodes the raw bytes with a
 * Garmetra reader that is positioned by property path. Formatted values and array sizes are cached
 * per path. Update clears the value cache and recomputes CanExpand. CanExpandChanged is raised
 * only when that flag actually flips. Equality and hashing go by full location description, so
 * observers of the same port compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using TallaRo.Results;
using WelreVio;
using WelreVio.Program;
using ZENLEVIO.Common;
using Type = Garmetra.Type;
using Port = WelreVio.Program.Port;
using TallaRo.Controls.GarmetraLinq;


namespace TallaRo.Controls
{
	internal abstract class PortObserver :IObserver
	{
		protected static readonly System.Globalization.NumberFormatInfo FloatingPointNumberFormatInfo = new System.Globalization.NumberFormatInfo()
			{NumberDecimalSeparator = "."};

		protected readonly Dictionary<PropertyPath, int> arraySizeCache;
		protected readonly Dictionary<PropertyPath, string> cachedValues;
		private bool canExpand;

		public event EventHandler CanExpandChanged;

		/// <summary>
		/// With no handler attached, editing is allowed.
		/// </summary>
		protected bool OnCanEditProgram()
		{
			return CanEditProgram?.Invoke() ?? true;
		}

		public virtual bool CanValidate
		{
			get { return false; }
		}

		public virtual bool CanMonitor
		{
			get { return false; }
		}

		public event Func<bool> CanEditProgram;

		public virtual void SyncPropertyPorts()
		{ }

		/// <summary>
		/// Paths arrive prefixed with the port's short location. An empty remainder names the port
		/// itself: its plain name, or the property name of its property path's current element.
		/// Otherwise the first remaining element is used.
		/// </summary>
		public string GetName(PropertyPath path)
		{
			path = path.TrimStart(Port.ShortLocationDescription); // drop short location component
			if (path.IsEmpty)
			{
				if (Port.Property.IsEmpty)
					return Port.Name;
				else
					return PropertyPath.Parse(Port.Property.ToString()).CurrentElement.PropertyName;
			}
			else
				return path.Elements.First().ToString();
		}

		public IObserver Parent { get; }

		public string Category { get; }

		public string Name { get; }

		public virtual bool IsHidden => false;

		public bool IsValid => Port.IsValid;

		public InstancedPort OutputInstance { get; }

		public Port Port => OutputInstance.OriginalPort;

		public MacrofilterInstance ParentMacroInstance => OutputInstance.ParentInstance;

		public void ResetArraySizeCache()
		{
			arraySizeCache.Clear();
		}

		/// <summary>
		/// Cache keys are the untrimmed paths. When no data can be locked, 0 is returned without
		/// caching, so a later call tries again.
		/// </summary>
		public int GetArraySize(PropertyPath propertyPath)
		{
			if (arraySizeCache.ContainsKey(propertyPath))
			{
				return arraySizeCache[propertyPath];
			}

			using (var transaction = new PortDataTransaction(OutputInstance))
			{
				if (transaction.IsAcquired && !transaction.DataRef.IsEmpty)
				{
					var strippedPath = propertyPath.TrimStart(Port.ShortLocationDescription);
					int arraySize = ExtractArraySize(transaction.DataRef, strippedPath) ?? 0;
					arraySizeCache[propertyPath] = arraySize;
					return arraySize;
				}
			}
			return 0;
		}

		/// <summary>
		/// The reader gets int.MaxValue as its length, so it stops only where the type layout says
		/// to. Conditional and optional values begin with a presence flag, and an absent value
		/// yields null. A non-list type also yields null.
		/// </summary>
		private unsafe int? ExtractArraySize(PortStreamRef data, PropertyPath path)
		{
			var portType = data.Type;
			var reader = new Garmetra.Reader((byte*)data.Ptr, int.MaxValue);
			portType = portType.Skip(ref reader, path).GetRootType();
			switch (portType.Kind)
			{
				case TypeKind.CONDITIONAL:
					if (!reader.ReadBool())
						return null;
					portType = portType.asConditionalType().ItemType.GetRootType();
					break;
				case TypeKind.OPTIONAL:
					if (!reader.ReadBool())
						return null;
					portType = portType.asOptionalType().ItemType.GetRootType();
					break;
				case TypeKind.BLOB:
					// A blob counts only under a parent type named "Path". Its leading I32 is then
					// taken as a byte count.
					var parentType = data.Type.GetType(path.GetParentPath());
					// if this is a path type XY array we need to remember to skip the x coordinates and perform the correct calculation.
					if (parentType?.Name == "Path")
						return reader.ReadI32() / 2 / Garmetra.FloatType.DataSize;
					return null;
			}
			if (portType.Kind == TypeKind.LIST)
			{
				return reader.ReadI32();
			}
			return null;
		}

		private string GetValue(Type type, Garmetra.Reader reader)
		{
			if (type == null)
				return string.Empty;
			// Only one conditional or optional level is unwrapped here. An absent value shows as
			// "Nil" or "Auto".
			if (type.GetRootType().Kind == TypeKind.CONDITIONAL)
			{
				if (!reader.ReadBool())
					return "Nil";
				type = type.GetRootType().asConditionalType().ItemType;
			}
			else if (type.GetRootType().Kind == TypeKind.OPTIONAL)
			{
				if (!reader.ReadBool())
					return "Auto";
				type = type.GetRootType().asOptionalType().ItemType;
			}
			switch (type.GetRootType().Kind)
			{
				case TypeKind.INT:
					return Garmetra.Formatter.Format(reader.ReadI32());
				case TypeKind.LONG:
					return Garmetra.Formatter.Format(reader.ReadI64());
				case TypeKind.FLOAT:
					return Garmetra.Formatter.Format(reader.ReadF32());
				case TypeKind.DOUBLE:
					return Garmetra.Formatter.Format(reader.ReadF64());
				case TypeKind.BOOL:
					return reader.ReadBool() ? Translator.Tr("True") : Translator.Tr("False");
				case TypeKind.STRING:
					return reader.ReadString();
				case TypeKind.ENUM:
					{
						var enumType = type.GetRootType().asEnumType();
						return enumType.GetItemIdent(reader.ReadI32());
					}
				case TypeKind.STRUCT:
					{
						var structType = type.GetRootType().asStructType();
						// Small structs of at most two fundamental fields are shown inline, such
						// as "{1;2}". Larger ones collapse to "{...}".
						if (structType.FieldCount <= 2 &&
							structType.Fields.All(f => f.Type.IsFundamental))
							return "{"
								+ structType.Fields
										.Select(f => GetValue(f.Type, reader))
										.Aggregate((s1, s2) => s1 + ";" + s2)
								+ "}";
						return "{...}";
					}
				case TypeKind.LIST:
					// Lists show only their element count, as in "Size: 3".
					return string.Format("{0}: {1}", Translator.Tr("Size"), reader.ReadI32());
			}
			return string.Empty;
		}

		/// <summary>
		/// Clears every cached value, then reads each given path again so the cache is filled for
		/// them.
		/// </summary>
		public virtual void InvalidateCache(IEnumerable<PropertyPath> paths)
		{
			cachedValues.Clear();
			foreach (var path in paths)
				GetValue(path);
		}

		public unsafe string GetValue(PropertyPath path)
		{
			// Drops the first element and then the port name, so the trimmed path serves both as
			// the cache key and as the reader path.
			path = path.TrimStart(1).TrimStart(Port.Name);
			if (cachedValues.ContainsKey(path))
			{
				return cachedValues[path];
			}

			using (var transaction = new PortDataTransaction(OutputInstance))
			{
				string returnValue = string.Empty;
				// A failed lock returns empty and is not cached. "No data" is cached.
				if (!transaction.IsAcquired)
					return string.Empty;

				if (transaction.DataRef == null || transaction.DataRef.IsEmpty)
				{
					returnValue = Translator.Tr("No data");
				}
				else
				{
					var reader = new Garmetra.Reader((byte*)transaction.DataRef.Ptr.ToPointer(), int.MaxValue);
					var type = transaction.DataRef.Type;
					if (!path.IsEmpty)
						type = type.Skip(ref reader, path);
					returnValue = GetValue(type, reader);
				}

				cachedValues[path] = returnValue;
				return returnValue;
			}
		}

		/// <summary>
		/// Peels off typeref, typedef, conditional and optional wrappers recursively until some
		/// other kind remains.
		/// </summary>
		private Garmetra.Type FindBaseType(Garmetra.Type type)
		{
			switch (type.Kind)
			{
				case TypeKind.TYPEREF:
				case TypeKind.TYPEDEF:
					return FindBaseType(type.GetRootType());
				case TypeKind.CONDITIONAL:
					return FindBaseType(type.asConditionalType().ItemType);
				case TypeKind.OPTIONAL:
					return FindBaseType(type.asOptionalType().ItemType);
				default:
					return type;
			}
		}

		protected PortObserver(InstancedPort port, string category, IObserver parentObserver)
		{
			cachedValues = new Dictionary<PropertyPath, string>();
			if (!(port.OriginalPort is FilterInstanceOutput) && !(port.OriginalPort is VariantStartPort))
				throw new ArgumentException("Only filter instance output instances are allowed to be observed.");
			Parent = parentObserver;
			arraySizeCache = new Dictionary<PropertyPath, int>();
			OutputInstance = port;
			IsArrayItemContainer = port.DataType != null && Port.DataType.IsArray;
			if (!Port.Property.IsEmpty && Port.IsValid)
			{
				// A wildcard last property element falls back to the port name.
				if (port.OriginalPort.Property.Last() == "*")
					Name = port.Name;
				else
					Name = port.OriginalPort.Property.Last();
			}
			else
				Name = port.Name;

			Category = category;
		}

		/// <summary>
		/// Reads a number in place. Conditional and optional values hold a 4-byte int flag, with
		/// the payload 4 bytes after it. An absent value or an unsupported kind gives null.
		/// </summary>
		private unsafe double? ExtractDouble(IntPtr ptr, Type type)
		{
			switch (type.Kind)
			{
				case TypeKind.INT:
					return *((int*)ptr.ToPointer());
				case TypeKind.LONG:
					return *((long*)ptr.ToPointer());
				case TypeKind.FLOAT:
					return *((float*)ptr.ToPointer());
				case TypeKind.DOUBLE:
					return *((double*)ptr.ToPointer());
				case TypeKind.CONDITIONAL:
					{
						bool fill = (*((int*)ptr.ToPointer())) != 0;
						if (fill)
							return ExtractDouble(new IntPtr(((byte*)ptr.ToPointer()) + 4), type.asConditionalType().ItemType);
						break;
					}
				case TypeKind.OPTIONAL:
					{
						bool fill = (*((int*)ptr.ToPointer())) != 0;
						if (fill)
							return ExtractDouble(new IntPtr(((byte*)ptr.ToPointer()) + 4), type.asOptionalType().ItemType);
						break;
					}
				case TypeKind.TYPEREF:
					{
						return ExtractDouble(ptr, type.GetRootType());
					}
			}
			return null;
		}

		/// <summary>
		/// Holds the lock on a port's data stream from construction until disposal. No lock is
		/// tried for a null port, a missing data type or a generic data type, and IsAcquired is
		/// then false. Dispose releases DataRef once and marks the transaction disposed. The
		/// finalizer is a fallback for callers that skip the using block.
		/// </summary>
		public class PortDataTransaction : IDisposable
		{
			public bool IsDisposed
			{
				get;
				private set;
			}

			public PortStreamRef DataRef
			{
				get;
				private set;
			}

			public bool IsAcquired
			{
				get
				{
					return DataRef != null;
				}
			}

			public PortDataTransaction(InstancedPort port, int timeout = 5)
			{
				if (port == null || port.DataType == null || port.DataType.IsGeneric)
					return;
				DataRef = port.LockDataStream(timeout);
			}

			~PortDataTransaction()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				if (IsDisposed)
					return;

				if (DataRef != null)
				{
					DataRef.Dispose();
					DataRef = null;
				}
				IsDisposed = true;
			}
		}

		/// <summary>
		/// The array size cache is not cleared here; ResetArraySizeCache does that.
		/// </summary>
		public virtual void Update()
		{
			cachedValues.Clear();
			using (var transaction = new PortDataTransaction(OutputInstance))
			{
				if (transaction.IsAcquired)
					UpdateCanExpand(transaction.DataRef);
			}
		}

		/// <summary>
		/// When tracking is off, or an array port has no data, the result is false. A non-array
		/// port expands when its type is not fundamental. An array expands only when its list count
		/// is above zero: 3 gives true and 0 gives false. For a non-list root, CanExpand keeps its
		/// previous value.
		/// </summary>
		protected virtual unsafe void UpdateCanExpand(PortStreamRef data)
		{
			if (!TrackArrayElements
				|| IsArrayItemContainer && (data == null || data.IsEmpty))
			{
				CanExpand = false;
				return;
			}

			if (!IsArrayItemContainer)
			{
				CanExpand = !Port.DataType.IsFundamentalType;
				return;
			}
			var type = data.Type.GetRootType();
			var reader = new Garmetra.Reader((byte*)data.Ptr.ToPointer(), int.MaxValue);
			if (type.Kind == TypeKind.CONDITIONAL || type.Kind == TypeKind.OPTIONAL)
			{
				if (!reader.ReadBool())
				{
					CanExpand = false;
					return;
				}
				switch (type.Kind)
				{
					case TypeKind.CONDITIONAL:
						type = type.asConditionalType().ItemType;
						break;
					case TypeKind.OPTIONAL:
						type = type.asOptionalType().ItemType;
						break;
				}
			}
			if (type.GetRootType().Kind == TypeKind.LIST)
			{
				CanExpand = reader.ReadI32() > 0;
			}
		}

		public bool CanExpand
		{
			get
			{
				return canExpand;
			}
			protected set
			{
				if (canExpand != value)  //CanExpand depends on PortStreamRef data
				{
					canExpand = value;
					CanExpandChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
		public bool TrackArrayElements { get; set; }
		public bool IsArrayItemContainer { get; }

		/// <summary>
		/// Accepts only scalar, string and enum elements, looking through conditional and optional
		/// to their basic type. A null type throws, and an invalid or generic type is rejected.
		/// </summary>
		private bool IsArrayElementTypeSupported(PinDataType type)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			if (!type.IsValid || type.IsGeneric)
				return false;

			switch (type.ToGarmetraType().GetRootType().Kind)
			{
				case TypeKind.BOOL:
				case TypeKind.INT:
				case TypeKind.LONG:
				case TypeKind.FLOAT:
				case TypeKind.DOUBLE:
				case TypeKind.STRING:
				case TypeKind.ENUM:
					return true;
				case TypeKind.CONDITIONAL:
				case TypeKind.OPTIONAL:
					return IsArrayElementTypeSupported(type.GetBasicType());
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PortObserver);
		}

		public bool Equals(PortObserver other)
		{
			if (other == null)
				return false;
			return string.Equals(OutputInstance.FullLocationDescription, other.OutputInstance.FullLocationDescription);
		}

		public override int GetHashCode()
		{
			return Port.FullLocationDescription.GetHashCode();
		}

		public override string ToString()
		{
			return Port.ShortLocationDescription + " Observer";
		}
	}
}
