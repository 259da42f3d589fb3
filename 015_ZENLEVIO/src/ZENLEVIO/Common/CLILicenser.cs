/*
 * Defines the licensing data types (version, product, use and block enums, license description,
 * verification result, container info) and a static holder for the license in force. ApplyLicense
 * stores a LicenseDescription in a private static field, and UsedLicenseString,
 * IsDongleLicenseUsed, IsParallelAddon and ThreadLimit all read from it. UsedLicenseString and
 * IsDongleLicenseUsed dereference that field without a null check, so ApplyLicense must run with a
 * non-null description first. KeyPath and AppCompId only forward to KeyPath_ and AppCompId_, and
 * display text passes through TranslatorProvider.Tr.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;


namespace ZENLEVIO.Common
{
	public static partial class CLILicenser
	{
		/// <summary>
		/// A major and minor pair in which negative parts mean no version is known.
		/// </summary>
		public class Version
		{
			public Version(int vmajor, int vminor)
			{
				major = vmajor;
				minor = vminor;
			}
			/// <summary>
			/// The -1/-1 default marks an unknown version, so ToString returns an empty string for
			/// it.
			/// </summary>
			public Version()
			{
				major = -1;
				minor = -1;
			}
			public override string ToString()
			{
				// Either part negative yields an empty string, e.g. (3, -1) gives "".
				if (major < 0 || minor < 0)
					return string.Empty;
				// For example, (5, 2) gives "5.2".
				return major.ToString() + "." + minor.ToString();
			}
			public int major;
			public int minor;
		};

		public enum ProductType : uint
		{
			Nothing = 0,
			Professional = 1,
			Smart = 2,
			HMIRuntime = 3,
			AVLFilters = 4,
			GigEFilters = 5,
			Executor = 6,
			AVLRuntime = 7,
			AVL = 8,
			AVLAddOn = 9,
			DeepLearning = 10,
			Runtime = 11,
			Weaver = 12,
			DeepLearningKit = 13,
			FoundationLite = 32,
			FoundationBasicRuntime = 33,
			FoundationProRuntime = 34,
			GenICamRuntime = 35,
			CalibrationRuntime = 36,
			BarcodesRuntime = 37,
			DatacodesRuntime = 38,
			OCRRuntime = 39,
			MetrologyBasicRuntime = 40,
			MetrologyProRuntime = 41,
			MatchingBasicRuntime = 42,
			MatchingProRuntime = 43,
			Vision3DLiteRuntime = 44,
			Vision3DStandardRuntime = 45,
			Vision3DProRuntime = 46,
			SpecialRuntime = 47,
			PhotometricRuntime = 48,
			FoundationLiteFilters = 64,
			FoundationBasicRuntimeFilters = 65,
			FoundationProRuntimeFilters = 66,
			GenICamRuntimeFilters = 67,
			CalibrationRuntimeFilters = 68,
			BarcodesRuntimeFilters = 69,
			DatacodesRuntimeFilters = 70,
			OCRRuntimeFilters = 71,
			MetrologyBasicRuntimeFilters = 72,
			MetrologyProRuntimeFilters = 73,
			MatchingBasicRuntimeFilters = 74,
			MatchingProRuntimeFilters = 75,
			Vision3DLiteRuntimeFilters = 76,
			Vision3DStandardRuntimeFilters = 77,
			Vision3DProRuntimeFilters = 78,
			SpecialRuntimeFilters = 79,
			PhotometricRuntimeFilters = 80,
			LibraryProfCN = 101,
			LibraryRuntimeCN = 102,
			DL_DF = 200,
			DL_CO = 201,
			DL_LP = 202,
			DL_DA = 203,
			DL_IS = 204,
			DL_OCR = 205,

		};

		public enum LicenseHolder : uint
		{
			DRAMEVAN = 42,  //ASCII "*"
			WELSAVO = 77    //ASCII "M"
		};

		/// <summary>
		/// UsedLicenseString prints these member names as they are, so renaming a member changes
		/// the displayed registration text.
		/// </summary>
		public enum UseType : uint
		{
			Dongle = 1,
			StudioProfessional = 2,
			StudioSmart = 3,
			StudioRuntime = 4,
			LibraryProfessional = 5,
			LibraryRuntime = 6,
			DeepLearning = 7,
			StudioRuntimeBase = 8,
			StudioRuntimeHMI = 9,
			Filters = 10,
			Weaver = 11,
			FoundationBasic = 33,
			FoundationPro = 34,
			GenICam = 35,
			Calibration = 36,
			Barcodes = 37,
			Datacodes = 38,
			OCR = 39,
			MetrologyBasic = 40,
			MetrologyPro = 41,
			MatchingBasic = 42,
			MatchingPro = 43,
			Vision3DLite = 44,
			Vision3DStandard = 45,
			Vision3DPro = 46,
			Photometric = 47,
			FoundationBasicFilters = 65,
			FoundationProFilters = 66,
			GenICamFilters = 67,
			CalibrationFilters = 68,
			BarcodesFilters = 69,
			DatacodesFilters = 70,
			OCRFilters = 71,
			MetrologyBasicFilters = 72,
			MetrologyProFilters = 73,
			MatchingBasicFilters = 74,
			MatchingProFilters = 75,
			Vision3DLiteFilters = 76,
			Vision3DStandardFilters = 77,
			Vision3DProFilters = 78,
			PhotometricFilters = 79,
			LibraryProfCN = 101,
			LibraryRuntimeCN = 102,
			DL_DF = 200,
			DL_CO = 201,
			DL_LP = 202,
			DL_DA = 203,
			DL_IS = 204,
			DL_OCR = 205
		};

		public enum BlockType : uint
		{
			ComputerID = 1,
			UseType = 2,
			ProcessLimit = 3,
			UserName = 4,
			OrgName = 5,
			TimeID = 6,
			TimeLimit = 7,
			Version = 8,
			ProjectID = 9,
			MaxSIMDLevel = 10,
			MaxProcessingThreads = 11,
			CoreLimit = 12,
			Attributes = 13,
			ThreadLimit = 14,
			Comment = 15,
			Architecture = 16,
			UUID = 17,
			DlPlatform = 18
		};

		public enum LicenseAttribute : uint
		{
			DL_TRAINING = 0,
			DL_PLATFORM_ALL = 50,
			DL_PLATFORM_CPU = 51,
			DL_PLATFORM_GPU = 52,
			DL_PLATFORM_Movidius = 53,
			LICENSE_SHARING = 1000,
			LICENSE_SUBSCRIPTION = 1001
		};


		public enum Architecture : uint
		{
			Windows_PC = 0, Linux_PC = 1,
			Linux_ARM = 2
		};

		public enum SIMDLevel : uint
		{
			SIMD_OFF = 0, SIMD_128 = 1, SIMD_256 = 2
		};

		/// <summary>
		/// Parsed license content. The defaults describe an empty, unusable license: no use types,
		/// container Invalid and formatValid false.
		/// </summary>
		public class LicenseDescription
		{
			public LicenseDescription()
			{
				computerID = string.Empty;
				useTypes = new List<UseType>();
				processLimit = 1;
				userName = string.Empty;
				orgName = string.Empty;
				// -1 marks time values that are not set.
				timeId = -1;
				timeLimit = -1;
				projectID = 0;
				version = new Version();
				container = LicenseContainer.Invalid;
				// A null optional limit means the license does not set it. IsParallelAddon and
				// ThreadLimit each treat a null threadLimit as its own case.
				maxSimdLevel = null;
				maxProcessingThreads = null;
				coreLimit = null;
				threadLimit = null;
				architecture = null;
				formatValid = false;
			}
			public string computerID;
			public List<UseType> useTypes;
			public uint processLimit;
			public string userName;
			public string orgName;
			public Int64 timeId;
			public Int64 timeLimit;
			public Version version;
			public uint projectID;
			public LicenseContainer container;
			public SIMDLevel? maxSimdLevel;
			public uint? maxProcessingThreads;
			public uint? coreLimit;
			public uint? threadLimit;
			public Architecture? architecture;
			public bool formatValid;

			public bool HasUseType(UseType useType)
			{
				// Returns false rather than throwing when the list is null.
				return useTypes != null && useTypes.Contains(useType);
			}
		};

		public class VerificationResult
		{
			public VerificationResult()
			{
				// The result starts as MissingKey until a check sets another code.
				errorCode = LicenseCode.MissingKey;
			}

			public LicenseCode errorCode;
			public string details;
		};

		public class LicenseContainerInfo
		{
			public LicenseContainerInfo(bool valid, LicenseContainer licenseContainer)
			{
				isValid = valid;
				filePath = string.Empty;
				fileName = string.Empty;
				dongleMask = 0;
				dongleSerialNumber = 0;
				container = licenseContainer;
			}
			public bool isValid;
			public LicenseContainer container;
			public string filePath;
			public string fileName;
			public int dongleMask;
			public int dongleSerialNumber;
		};

		public class License
		{
			public LicenseContainerInfo containerInfo;
			public LicenseDescription description;
		};

		/// <summary>
		/// A public mutable default, so any caller can change the product type expected
		/// process-wide.
		/// </summary>
		public static ProductType ExpectedLicenseType = ProductType.Professional;


		/// <summary>
		/// Null until ApplyLicense is called; the properties below read only this field.
		/// </summary>
		private static LicenseDescription appliedLicense = null;

		public static string KeyPath
		{
			get { return KeyPath_(); }
		}

		public static string AppCompId
		{
			get { return AppCompId_(); }
		}

		public static string UsedLicenseString
		{
			get
			{
				string result = null;
				// Requires a license to have been applied, because this line reads useTypes from
				// the field directly.
				if (appliedLicense.useTypes.Count == 0)
				{
					// An empty use-type list produces only the translated "Not registered" text.
					result = Common.Licenser.TranslatorProvider.Tr("Not registered");

				}
				else
				{
					// Only CodeMeter adds the dongle prefix. Otherwise result stays null, and C#
					// string concatenation treats null as empty, so the text starts at "Registered
					// to: ".
					if (appliedLicense.container == LicenseContainer.CodeMeter)
						result = Common.Licenser.TranslatorProvider.Tr("Running with dongle license") + ". ";
					string useTypeString = string.Empty;
					for (int i = 0; i < appliedLicense.useTypes.Count(); ++i)
					{
						UseType type = appliedLicense.useTypes[i];
						// Numbers cast to UseType that match no member are skipped. Each name that
						// passes is followed by one space.
						if (Enum.IsDefined(typeof(UseType), type))
						{
							string beg = ((UseType)type).ToString();
							string end = " ";
							useTypeString += beg + end;
						}
					}
					string reqister = " (";
					string order = ") - ";

					string registos = Common.Licenser.TranslatorProvider.Tr("Registered to: ");
					// For example, user "A", org "B" and types StudioProfessional and Filters give
					// "Registered to: A (B) - StudioProfessional Filters ", with a trailing space.
					result += registos + appliedLicense.userName + reqister + appliedLicense.orgName + order + useTypeString;
				}

				return result;
			}
		}

		public static bool IsDongleLicenseUsed
		{
			get
			{
				// Like UsedLicenseString, this needs a non-null applied license.
				return appliedLicense.container == LicenseContainer.CodeMeter;
			}
		}

		public static bool IsParallelAddon
		{
			get
			{
				// With no license this returns false. With a thread limit it returns true from 4
				// up, e.g. 3 gives false and 4 gives true. With no limit set it returns true.
				if (appliedLicense == null)
					return false;
				if (appliedLicense.threadLimit.HasValue)
					return appliedLicense.threadLimit.Value >= 4;
				else
					return true;
			}
		}

		public static int? ThreadLimit
		{
			get
			{
				// Callers must tell the two cases apart: 0 means no license was applied, and null
				// means the license sets no thread limit.
				if (appliedLicense == null)
					return 0;
				else if (appliedLicense.threadLimit.HasValue) {
					// The unchecked cast wraps values above int.MaxValue, e.g. 4294967295 becomes
					// -1.
					return unchecked((int)appliedLicense.threadLimit.Value);
				} else {
					return null;
				}
			}
		}

		public static Dictionary<string, LicenseCheckRequest> callbacks =
			new Dictionary<string, LicenseCheckRequest>();

		public static void ApplyLicense(LicenseDescription info)
		{
			// Replaces any earlier license outright. Passing null makes IsParallelAddon false and
			// ThreadLimit 0.
			appliedLicense = info;
		}
	}
}
