/*
 * Event converter for plain EventArgs that exposes no parameters. The description list is empty
 * and every ConvertParameter call throws IndexOutOfRangeException, because no index is valid.
 */
using System;
using System.Collections.Generic;
using Garmetra;
using HMI.Controls;
using System.Windows.Forms;

namespace HMI.Data.Converters
{
	internal class EventArgsConverter : IGarmetraEventConverter
	{
		#region IGarmetraConverter members
		public System.Type GetEventArgsType()
		{
			return typeof(EventArgs);
		}

		public IList<EventParameterDescription> ParametersDescription { get { return emptyDesc; } }

		/// <summary>
		/// One empty array is created per converter and returned on every ParametersDescription
		/// read.
		/// </summary>
		private readonly EventParameterDescription[] emptyDesc = new EventParameterDescription[0];

		public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data destinationData)
		{
			throw new IndexOutOfRangeException();
		}
	
		#endregion
	}
}
