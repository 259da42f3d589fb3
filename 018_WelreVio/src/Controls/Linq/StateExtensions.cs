namespace WelreVio.Controls.Linq
{
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	/// <summary>
	/// Special extension methods for visual styled elements’ state.
	/// </summary>
	public static class StateExtensions
	{
		/// <summary>
		/// Determines whether state of a checkbox should be tagged as “checked”.
		/// </summary>
		/// <param name="state">State of a checkbox.</param>
		/// <returns>
		/// True if <paramref name="state"/> is any of four checked states: <see cref="CheckBoxState.CheckedDisabled"/>,
		/// <see cref="CheckBoxState.CheckedHot"/>, <see cref="CheckBoxState.CheckedNormal"/> or
		/// <see cref="CheckBoxState.CheckedPressed"/>; otherwise false.
		/// </returns>
		public static bool IsChecked(this CheckBoxState state)
		{
			// The four checked states are tested one by one, so the mixed (indeterminate) and
			// unchecked states count as not checked.
			if((state == CheckBoxState.CheckedNormal) || (state == CheckBoxState.CheckedHot) || (state == CheckBoxState.CheckedPressed) || (state == CheckBoxState.CheckedDisabled))
				return true;
			// Every other value, including a value outside the named states, falls through to
			// false.
			return false;
		}
	}
}
