using TallaRo;
using WelreVio.Repository;
using ZENLEVIO.Common;
using System;

namespace WelreVio.BackwardCompatibility
{
	/// <summary>
	/// Bit flags, so one result can combine several outcomes.
	/// </summary>
	[Flags]
	enum UpdateResult : int
	{
		None = 0,
		Success = 0b0001,
		Error = 0b0010,
		InvalidData = 0b0100,
		AccessDenied = 0b1000
	}

	/// <summary>
	/// Each state has its own bit so that several header problems can be combined in one value.
	/// </summary>
	enum AVDataHeaderState
	{
		Unknown = 0,
		Valid = 0b000001,           // The header is valid.
		HeaderMissing = 0b000010,   // The header is invalid (missing).
		InvalidData = 0b000100,     // The header only is invalid, the data can be valid.
		InvalidVersion = 0b001000,  // Invalid version (e.g. file saved by the newer version of avs).
		FileMissing = 0b010000,     // The file specified in the path and data type attribute cannot be found.
		InvalidType = 0b100000,     // Invalid type (e.g. data is Regions but has type="AVImage").
		NotAvData = 0b1000000,     // The file is not xml at all.
		AccessDenied = 0b10000000   // Access to the file was denied.
	}
}
