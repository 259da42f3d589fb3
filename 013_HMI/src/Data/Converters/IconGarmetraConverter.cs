/*
 * Stores an HmiIcon as a blob of the Garmetra type "HmiIcon". Writing serializes the icon's
 * IconData with BinaryFormatter into the blob bytes. Reading deserializes a byte[] from the blob,
 * skipping a 12-byte header when one is recognised, and wraps it in a new HmiIcon. An empty blob
 * and a null icon map to each other, and every deserialization goes through IconDataBinder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace HMI.Data.Converters
{
	internal class IconGarmetraConverter : IGarmetraConverter
	{
		/// <summary>
		/// Blob typedef created on the first ConvertToDefaultGarmetra call and reused afterwards.
		/// </summary>
		Garmetra.Type iconTypeCache;

		/// <summary>
		/// Rejects every type that needs binding, so that only primitive arrays can be read.
		/// </summary>
		private sealed class IconDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				throw new SerializationException(String.Format("Type \"{0}\" is not allowed in icon data.", typeName));
			}
		}

		public Type GetConverterType()
		{
			return typeof(HmiIcon);
		}

		public string GetTypeName()
		{
			return "HmiIcon";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		/// <summary>
		/// Both the type name "HmiIcon" and a BLOB root are required.
		/// </summary>
		bool IsIconGarmetra(Garmetra.Type type)
		{
			return type.Name == "HmiIcon" && type.GetRootType().Kind == Garmetra.TypeKind.BLOB;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(IsIconGarmetra(type));
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(IsIconGarmetra(type));
		}
		
		HmiIcon ReadIconFromBytes(byte[] data)
		{
			return new HmiIcon(data);
		}

		/// <summary>
		/// A null or zero-length blob yields a null icon instead of an exception.
		/// </summary>
		private HmiIcon convertFromIconGarmetra(Garmetra.Data sourceData)
		{
			Garmetra.Blob rawData = sourceData.asBlob();
			if (rawData.Data == null || rawData.Data.Length == 0)
				return null;

			HmiIcon result;
			if (rawData.Data.Length >= 8) {
				Int32 l1, l0, l_1;
				l1 = BitConverter.ToInt32(rawData.Data, 0);
				l0 = BitConverter.ToInt32(rawData.Data, 4);
				l_1 = BitConverter.ToInt32(rawData.Data, 8);

				// Three leading Int32 values are read with BitConverter. If the first one plus 12
				// leaves fewer than 4 blob bytes unaccounted for, and the other two are zero,
				// deserialization starts at offset 12; otherwise it starts at offset 0. For
				// example, with Size 112, a first value of 100 and two zeros, 112 - 100 - 12 = 0,
				// so the header is skipped.
				if (rawData.Size - l1 - 4 * 3 < 4 && l0 == 0 && l_1 == 0) {
					// Read Icon
					using (Stream stream = new MemoryStream(rawData.Data, false)) 
					{
						stream.Seek(12, SeekOrigin.Begin);
						IFormatter formatter = new BinaryFormatter();
						formatter.Binder = new IconDataBinder();
						result = ReadIconFromBytes(formatter.Deserialize(stream) as byte[]);
					}
				}
				else
				{
					// Read Icon
					using (Stream stream = new MemoryStream(rawData.Data, false)) 
					{
						IFormatter formatter = new BinaryFormatter();
						formatter.Binder = new IconDataBinder();
						result = ReadIconFromBytes(formatter.Deserialize(stream) as byte[]);
					}
				}
			}
			else
			{
				// Read Icon
				using (Stream stream = new MemoryStream(rawData.Data, false)) 
				{
					IFormatter formatter = new BinaryFormatter();
					formatter.Binder = new IconDataBinder();
					result = ReadIconFromBytes(formatter.Deserialize(stream) as byte[]);
				}
			}
			return result;
		}

		/// <summary>
		/// Always reports a change, because the new icon is never compared with the previous one.
		/// </summary>
		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			HmiIcon dataValue;
			if (sourceData.GetRootType().Kind == Garmetra.TypeKind.BLOB && sourceData.TypeName == "HmiIcon")
			{
				dataValue = convertFromIconGarmetra(sourceData);
			}
			else
				throw new BadGarmetraConversionException(this, sourceData);

			destinationData = dataValue;
			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			if (!IsIconGarmetra(destinationData.Type))
				throw new BadGarmetraConversionException(this, destinationData);
			
			Garmetra.Blob dataBlob = destinationData.asBlob();
			// A null or non-HmiIcon source clears the blob, which reads back as a null icon.
			if (sourceData == null || !(sourceData is HmiIcon)) {
				dataBlob.Data = null;
				return;
			}
			// Write Icon
			using (Stream stream = new MemoryStream())
			{
				IFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, ((HmiIcon)sourceData).IconData);
				
				// The stream is rewound so the reader copies every serialized byte; no length
				// header is put in front of them.
				stream.Position = 0;
				using (BinaryReader reader = new BinaryReader(stream))
				{
					dataBlob.Data = reader.ReadBytes((int)stream.Length);
				}
			}
		}

		/// <summary>
		/// The type is marked with HIDDEN_FIELDS. The default data is filled through
		/// ConvertToGarmetra, so null data gives an empty blob.
		/// </summary>
		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			Garmetra.Data result;
			if (iconTypeCache == null)
			{
				Garmetra.BlobType type = new Garmetra.BlobType();
				type.SetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS, true);
				iconTypeCache = new Garmetra.TypeDef("HmiIcon", type);
			}

			result = iconTypeCache.NewData();
			ConvertToGarmetra(data, ref result);
			return result;			
		}
	}
}
