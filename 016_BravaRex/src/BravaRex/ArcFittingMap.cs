/*
 * Arc fitting map that also holds a FittingMap and disposes it together with itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public partial class ArcFittingMap : ArcFittingMapBase
	{
		private readonly FittingMap m_fittingMap;

		public void Placeholder()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// On an explicit dispose, the base releases its native data first; the nested finally
			// still disposes m_fittingMap if that throws.
			if (disposing)
			{
				try
				{
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						((IDisposable)this.m_fittingMap).Dispose();
					}
				}
			}
			else
			{
				// The finalizer path touches only native data and leaves the managed m_fittingMap
				// alone.
				base.Dispose(false);
			}
		}
	}
}
