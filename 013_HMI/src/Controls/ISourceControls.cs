using System;

namespace HMI.Controls
{
	/// <summary>
	/// A control whose state reads as a logic value (e.g. for BoolAggregator).
	/// </summary>
	public interface IBooleanSourceControl
	{
		event EventHandler ValueChanged;
		bool GetValue();
	}

	/// <summary>
	/// A control whose value reads as text.
	/// </summary>
	public interface IValueSourceControl
	{
		event EventHandler ValueChanged;
		string GetValue();
	}
}
