using System;
using Garmetra;
using WelreVio.Program.Problems;
using TR = ZENLEVIO.Common.Translator;

namespace WelreVio.Program
{
	using Data = Garmetra.Data;

	/// <summary>
	/// A global parameter whose type is unknown (e.g. a removed user type); it keeps its connections
	/// until the type returns and it is converted to a valid parameter.
	/// </summary>
	public class ZombieGlobalParameterPort : GlobalParameterPort
	{
		internal ZombieGlobalParameterPort(ProgramModule parentModule, string identifier, PinDataType dataType, Data defaultData, GlobalParameterAccess access)
			: base(parentModule, identifier, dataType, defaultData, access)
		{
		}

		internal ZombieGlobalParameterPort(ProgramModule parentModule, string identifier)
			: base(parentModule, identifier, PinDataType.UnknownType, new Null(), GlobalParameterAccess.Public)
		{
		}

		internal ZombieGlobalParameterPort(ZombieGlobalParameterPort stencil, ProgramModule parentModule)
			: base(stencil, parentModule)
		{
		}

		public override bool IsValid => false;

		public override string TooltipTitle => TR.Tr("Invalid Global Parameter");

		public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
		{
			if (clonedParentModule == null)
				throw new NullReferenceException("Parent module can't be null");
			return new ZombieGlobalParameterPort(this, clonedParentModule);
		}

		public override Port FindSibling(ProgramModel clonedModel)
		{
			return CloneDeep(clonedModel.FindModuleByPath(parentModule.Path));
		}

		/// <summary>Replaces the zombie with a valid parameter of the same properties, as one undo step.</summary>
		public void ConvertToValidGlobalParameter()
		{
			ChangeService.BeginTransaction("Convert To Valid Global Parameter");
			try
			{
				var port = new GlobalParameterPort(ParentModule, Identifier, DataType, DefaultData, Access);
				ReplaceWith(port);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		public override IProgramProblem GetProblemDescription()
		{
			if (IsValid)
				throw new ApplicationException("Valid object can't return the problem description.");
			return new InvalidPortDescription(this);
		}

		public override void ReplaceWith(GlobalParameterBase port)
		{
			ChangeService.BeginTransaction();
			try
			{
				base.ReplaceWith(port);
				ChangeService.OnGlobalParameterChanged(port as GlobalParameterPort);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}
	}
}
