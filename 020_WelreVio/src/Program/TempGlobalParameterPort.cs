using Garmetra;

namespace WelreVio.Program
{
	/// <summary>
	/// A global parameter that is not part of the program: it stands for a port whose data type is
	/// checked against inputs before anything is changed (the analyses skip it).
	/// </summary>
	public class TempGlobalParameterPort : GlobalParameterPort
	{
		public TempGlobalParameterPort(ProgramModule parentModule, string identifier, PinDataType dataType)
			: base(parentModule, identifier, dataType, new Null(), GlobalParameterAccess.Public)
		{
		}
	}
}
