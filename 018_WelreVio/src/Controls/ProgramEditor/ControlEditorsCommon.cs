using TallaRo.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Base class for services providing inline editors in program tree.
	/// </summary>
	/// <typeparam name="ValueType">Type of value being edited through this service.</typeparam>
	/// <typeparam name="ControlType">
	/// Type of control used to handle <typeparamref name="ValueType"/>. It must be subclass of <see cref="Control"/> and have public
	/// parameterless constructor.
	/// </typeparam>
	internal abstract class ControlEditorServiceBase<ValueType, ControlType> : IDisposable
		where ControlType : Control, new()
	{
		private IValueSession<ValueType> currentSession;

		/// <summary>
		/// Parent canvas hosting inline editor.
		/// </summary>
		protected IProgramCanvas Canvas { get; }

		/// <summary>
		/// Indicates whether service is deactivated and disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Indicates whether service is currently active (i.e. value editing is in progress).
		/// </summary>
		public bool IsActive
		{
			get
			{
				// Active exactly while a session is held; the Closed handler set in BeginSession
				// clears it, so IsActive turns false as soon as the session closes.
				return CurrentSession != null;
			}
		}

		/// <summary>
		/// Called when <see cref="IsActive"/> property changes its value.
		/// </summary>
		public event Action IsActiveChanged;

		/// <summary>
		/// Session object (or <value>null</value>) if <see cref="IsActive"/> is <value>false</value>.
		/// </summary>
		public IValueSession<ValueType> CurrentSession
		{
			get
			{
				return currentSession;
			}
			private set
			{
				// Raises IsActiveChanged only on a real change, so assigning null twice (Closed
				// handler, then Dispose) fires at most once.
				if (currentSession != value)
				{
					currentSession = value;
					// Listeners run after the field is updated, so reading IsActive or
					// CurrentSession inside the handler sees the new state.
					IsActiveChanged?.Invoke();
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="canvas">Parent canvas hosting inline editor.</param>
		/// <exception cref="ArgumentNullException"><paramref name="canvas"/> is <value>null</value>.</exception>
		public ControlEditorServiceBase(IProgramCanvas canvas)
		{
			if (canvas == null)
				throw new ArgumentNullException(nameof(canvas));

			Canvas = canvas;
		}

		/// <summary>
		/// Closes the editor session if necessary.
		/// </summary>
		/// <param name="force">
		/// Whether to always deactivate the service (<value>true</value>) or to allow vetoing session closing
		/// (<value>false</value>).
		/// </param>
		/// <returns><value>true</value> if session was already closed or has been closed, <value>false</value> otherwise.</returns>
		public bool Deactivate(bool force)
		{
			if (CurrentSession == null)
				return true;

			if (force)
			{
				// A forced close first asks politely; if the session vetoes the abandon, Reverted
				// is used, and true is returned whatever that second Close yields.
				if (!CurrentSession.Close(InlineEditorCloseReason.Abandoned, EventArgs.Empty))
					CurrentSession.Close(InlineEditorCloseReason.Reverted, EventArgs.Empty);
				return true;
			}
			else
			{
				// Without force the session may veto, and the caller gets false while the session
				// stays current.
				return CurrentSession.Close(InlineEditorCloseReason.Abandoned, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Disposes the service, dropping the current session in the process.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Creates and starts new editor session.
		/// </summary>
		/// <param name="boundsGetter">
		/// Function getting current value bounds (in "program" client coordinates). If <value>null</value> value bounds are assumed to be
		/// <see cref="Rectangle.Empty"/>.
		/// </param>
		/// <param name="fontFinder">Function returning font currently used to render value.</param>
		/// <param name="controlInit">Control initialization action. It's called right after control is created.</param>
		/// <returns>Created session object.</returns>
		public IValueSession<ValueType> BeginSession(Func<Rectangle> boundsGetter, Func<Font> fontFinder, Action<ControlType> controlInit)
		{
			// Assigned before the control is placed, so IsActiveChanged fires before the editor is
			// visible. A session already open here is closed before being replaced.
			Deactivate(true);
			CurrentSession = CreateEditorSession(boundsGetter, fontFinder, controlInit);

			Control canvasControl = Canvas.GetControl();
			// Layout is suspended while the host is sized and added, so the canvas lays out once
			// instead of per step.
			canvasControl.SuspendLayout();

			// obtain current value bounds
			Rectangle valueBounds = boundsGetter != null ? boundsGetter() : Rectangle.Empty;
			// With a null boundsGetter the size is Rectangle.Empty, so the editor starts at 0×0
			// until its own size changes, which the host then follows.
			CurrentSession.Control.Size = valueBounds.Size;
			CurrentSession.Control.Visible = true;

			// adjust bounds to match current canvas location
			valueBounds.Location = Canvas.ProgramToControl(valueBounds.Location);

			// create container control and add it to canvas' controls
			SessionControlHost cc = new SessionControlHost(CurrentSession.Control, CurrentSession);
			// The host gets program-space size but canvas-space location; only Location went
			// through ProgramToControl.
			cc.SetBounds(valueBounds.X, valueBounds.Y, valueBounds.Width, valueBounds.Height);
			canvasControl.Controls.Add(cc);

			// ResumeLayout(false) applies no pending layout, so the bounds set above stay as
			// given.
			canvasControl.ResumeLayout(false);

			// drop the session when it gets closed
			IValueSession<ValueType> session = CurrentSession;
			CurrentSession.Closed += (reason, value) =>
			{
				// Writes through the setter, so IsActiveChanged fires; the subscription is made
				// after the host is added, so a Close raised during setup would not clear it.
				if (CurrentSession == session)
					CurrentSession = null;
			};

			// activate editor control
			CurrentSession.Control.Focus();

			return CurrentSession;
		}

		/// <summary>
		/// If a session is currently active, closes it with given reason.
		/// </summary>
		/// <param name="reason">Reason for closing the session.</param>
		/// <param name="requestArgs">
		/// Arbitrary data passed to session closed event listeners. Usually an instance derived from <see cref="EventArgs"/>.
		/// </param>
		public void EndSession(InlineEditorCloseReason reason, EventArgs requestArgs)
		{
			// A no-op when nothing is active.
			CurrentSession?.Close(reason, requestArgs);
		}

		/// <summary>
		/// Returns type of editor control provided by the sevice.
		/// </summary>
		/// <returns>Type of editor control.</returns>
		public Type GetEditorType()
		{
			return typeof(ControlType);
		}

		/// <summary>
		/// Called when service is being deactivated/disposed.
		/// </summary>
		protected virtual void OnDisposing()
		{
		}

		/// <summary>
		/// Creates editor session object providing necessary values and event handlers.
		/// </summary>
		/// <param name="boundsGetter">Function returning bounds of value being edited (in program client coordinates).</param>
		/// <param name="fontFinder">Function returning font used to render value presentation.</param>
		/// <param name="controlInit">Action performed over created control to initialize it.</param>
		/// <returns>Created session instance.</returns>
		protected abstract IValueSession<ValueType> CreateEditorSession(Func<Rectangle> boundsGetter, Func<Font> fontFinder, Action<ControlType> controlInit);

		private void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				// Set first so a second Dispose, including one reached from OnDisposing, does
				// nothing.
				IsDisposed = true;

				if (disposing)
				{
					OnDisposing();
					// Drops the reference without closing the session; the editor control stays on
					// the canvas unless OnDisposing removes it.
					CurrentSession = null;
				}
			}
		}
	}

	/// <summary>
	/// Provides <see cref="AutoTextBox"/> control as an inline value editor.
	/// </summary>
	internal class InlineSciEditorService : ControlEditorServiceBase<string, AutoTextBox>, IInlineValueService<string, AutoTextBox>, IProgramEditorService
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parentCanvas">Parent canvas hosting editor control.</param>
		public InlineSciEditorService(IProgramCanvas parentCanvas)
			: base(parentCanvas)
		{
		}

		/// <summary>
		/// Creates <see cref="AutoTextBox"/> for use as the service editor control.
		/// </summary>
		/// <param name="boundsGetter">Function obtaining current value object bounds.</param>
		/// <param name="font">Function finding font used to render value presentation.</param>
		/// <param name="controlInit">Custom control initialization routine.</param>
		/// <returns>Created <see cref="AutoTextBox"/> instance.</returns>
		protected override IValueSession<string> CreateEditorSession(Func<Rectangle> boundsGetter, Func<Font> font, Action<AutoTextBox> controlInit)
		{
			return
				TextEditorSession.Create<AutoTextBox>(
					boundsGetter,
					font,
					controlInit);
		}
	}
}
