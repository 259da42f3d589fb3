/*
 * Holds objects in a cleanup list and disposes each IDisposable among them when the context is
 * disposed, ignoring the other entries. Cleanup runs only through Dispose(true).
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		private void Cleanup()
		{
			foreach (object a in _clean_up_list) {
				IDisposable d = a as IDisposable;
				if (d != null) {
					d.Dispose();
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				this.Cleanup();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
