/*
 * A DescriptionAttribute that translates its stored text through Translator.Tr every time
 * Description is read.
 */
using System.ComponentModel;
using ZENLEVIO.Common;

namespace HMI.Controls
{
	internal class HMITranslatedDescriptionAttribute : DescriptionAttribute
	{
		public HMITranslatedDescriptionAttribute(string description) : base(description)
		{
		}

		public override string Description => Translator.Tr(DescriptionValue);
	}
}
