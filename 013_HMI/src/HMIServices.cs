using System;
using System.Drawing;
using System.Windows.Forms;
using HMI.Data;

namespace HMI
{
	/// <summary>
	/// A component that takes the HMI services (state manager, program control, virtual keyboard)
	/// when the form is created at run time.
	/// </summary>
	public interface IServiceConsumer
	{
		void SetHMIServiceProvider(IServiceProvider provider);
	}

	/// <summary>
	/// Called after a state file is loaded or saved; container is null for the whole form.
	/// </summary>
	public delegate void StateLoadEventHandler(string fileName, Control container);

	/// <summary>
	/// Saves and loads the values of the state ports of the form's components.
	/// </summary>
	public interface IStateManager
	{
		event StateLoadEventHandler StateLoaded;
		event StateLoadEventHandler StateSaved;

		void AddComponent(string name, object component);
		void SaveState(string fileName, Control container);
		void LoadState(string fileName, Control container);
		string ProjectDirectory { get; }
	}

	public class ProgramStateChangedEventArgs : EventArgs
	{
		public ProgramStateChangedEventArgs(bool isExecuting, bool canStart, bool canIterate, bool canStop)
		{
			IsExecuting = isExecuting;
			CanStart = canStart;
			CanIterate = canIterate;
			CanStop = canStop;
		}

		public bool IsExecuting { get; }
		public bool CanStart { get; }
		public bool CanIterate { get; }
		public bool CanStop { get; }
	}

	public delegate void ProgramStateChangedEventHandler(object sender, ProgramStateChangedEventArgs e);

	/// <summary>
	/// Program events the HMI controls follow. The application raises Opened once it is loaded and
	/// Closing before it closes; the controls name these also BeforeLoad and BeforeClose.
	/// </summary>
	public enum ProgramEventType
	{
		Started,
		Stopped,
		Opened,
		Closing,
		BeforeLoad = Opened,
		BeforeClose = Closing,
	}

	public class ProgramEventArgs : EventArgs
	{
		public ProgramEventArgs(ProgramEventType eventType)
		{
			EventType = eventType;
		}

		public ProgramEventType EventType { get; }
	}

	public delegate void ProgramEventHandler(object sender, ProgramEventArgs e);

	/// <summary>
	/// Starts, iterates and stops the program from the HMI and tells of its state.
	/// </summary>
	public interface IProgramControlService
	{
		event ProgramStateChangedEventHandler ProgramStateChanged;
		event ProgramEventHandler ProgramEvent;

		void StartProgram();
		void IterateProgram();
		void StopProgram();
	}

	/// <summary>
	/// Layout the virtual keyboard opens with; Automatic chooses it from the control.
	/// </summary>
	public enum VirtualKeyboardType
	{
		Automatic,
		Alphanumeric,
		Numeric,
		Alpha = Alphanumeric,
	}

	public interface IVirtualKeyboardService
	{
		bool IsShown { get; }
		void Show(VirtualKeyboardType type);
		void Show(Control control, VirtualKeyboardType type, bool relocate);
		void Show(Rectangle rectangle, VirtualKeyboardType type, bool relocate);
		void Hide();
	}

	/// <summary>
	/// Lists the HMI controls a library adds to the toolbox.
	/// </summary>
	public interface IUserHMIControlsProvider
	{
		Type[] GetCustomControlTypes();
	}

	/// <summary>
	/// Lists the Garmetra converters a library adds.
	/// </summary>
	public interface IUserGarmetraConvertersProvider
	{
		IGarmetraConverter[] GetCustomConverters();
	}
}
