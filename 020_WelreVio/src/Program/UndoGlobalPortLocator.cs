using System;

namespace WelreVio.Program
{
	/// <summary>
	/// Finds a global parameter, link or queue again for an undo action: by its identifier in the program,
	/// since the port object itself may have been replaced since the action was recorded.
	/// </summary>
	internal class UndoGlobalPortLocator : IUndoPortLocator, IEquatable<UndoGlobalPortLocator>
	{
		private readonly ProgramModel program;
		private readonly string identifier;

		public UndoGlobalPortLocator(GlobalParameterBase port)
		{
			if (port == null)
				throw new ArgumentNullException(nameof(port));
			program = port.ParentProgram;
			identifier = port.Identifier;
		}

		public Port GetPort()
		{
			var port = program.FindExternal(identifier);
			if (port == null)
				throw new InvalidOperationException(string.Format("Unable to locate global port \"{0}\".", identifier));
			return port;
		}

		public GlobalParameterBase GetGlobalParameter() => (GlobalParameterBase)GetPort();

		public bool Equals(UndoGlobalPortLocator other)
		{
			return other != null && other.program == program && other.identifier == identifier;
		}

		public override bool Equals(object obj) => Equals(obj as UndoGlobalPortLocator);

		public override int GetHashCode() => identifier.GetHashCode();
	}
}
