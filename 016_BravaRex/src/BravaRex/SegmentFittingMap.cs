/*
 * Explicit dispose frees the base native object first, then the fitting map even if that throws;
 * finalization frees only the base.
 */
namespace BravaRex
{
	public partial class SegmentFittingMap : NativeSegmentFittingWrapper
	{
		private readonly FittingMap m_fittingMap;

		public void Refresh()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					base.Dispose(true);
				}
				finally
				{
					m_fittingMap?.Dispose();
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
