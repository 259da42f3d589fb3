using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public partial class PathFittingMap : PathFittingMapBase
{

	/// <summary>
	/// Both paths below are disposed only on explicit disposal.
	/// </summary>
	private readonly FittingMap m_fittingMap;
	private readonly Path m_object;

	public void NoOperation()
	{
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				// Generated code to dispose base class instance
				base.Dispose(true);
			}
			finally
			{
				// Generated code to destruct fields created in constructor
				try
				{
					// Nested finally blocks make m_fittingMap disposed even if disposing m_object
					// throws.
					m_object?.Dispose();
				}
				finally
				{
					m_fittingMap?.Dispose();
				}
			}
		}
		else
		{
			// Generated code to dispose base class instance
			base.Dispose(false);
		}
	}
};

} // namespace BravaRex
