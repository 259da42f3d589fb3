using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace WelreVio.Execution
{
	/// <summary>
	/// Helper class for performing callbacks from worker thread to window's (UI) thread.
	/// </summary>
	internal class ProgramExecutorThreadNotifications : IDisposable
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern uint GetCurrentThreadId();

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int RegisterWindowMessage(string msg);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		private static uint CurrentThreadId()
		{
			return Environment.OSVersion.Platform == PlatformID.Win32NT ? GetCurrentThreadId() : (uint)Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// Id of the window message for notifying parent thread about executor's result/state change.
		/// </summary>
		public static readonly int MessageId;

		static ProgramExecutorThreadNotifications()
		{
			// Registering by name returns the same id for every caller in the session, so the
			// handling window can match it in its message handler.
			// Off Windows there is no message registry; an id in the application range (WM_APP)
			// serves the one window that handles it.
			MessageId = Environment.OSVersion.Platform == PlatformID.Win32NT ? RegisterWindowMessage("AVS_ExecutionWorker_Callback") : 0x8000 + 1;
		}

		/// <summary>
		/// Thread id of window's (owner) thread.
		/// </summary>
		private readonly uint parentThreadId;

		/// <summary>
		/// Control which shall handle callback notifications.
		/// Its handle is cached below for performance reasons.
		/// </summary>
		private readonly Control handlingControl;

		/// <summary>
		/// Window handle of callback-handling window.
		/// </summary>
		private readonly IntPtr handlingControlHandle;

		private volatile bool threadNotified;
		private readonly Queue<Action> queue;
		private readonly object stateLock = new object();
		private bool pendingNotification;
		private int notificationsCounter;

		public ProgramExecutorThreadNotifications(Control handlingControl)
		{
			if (handlingControl == null)
			{
				throw new ArgumentNullException("handlingControl");
			}

			// The thread id and window handle are captured here, so construction must happen on
			// the UI thread; reading Handle also forces the window handle to exist before any
			// worker posts to it.
			if (handlingControl.InvokeRequired)
			{
				throw new InvalidOperationException("Window callback state initialization from non-UI thread.");
			}

			this.parentThreadId = CurrentThreadId();
			this.handlingControl = handlingControl;
			this.handlingControlHandle = handlingControl.Handle;

			this.threadNotified = false;
			this.queue = new Queue<Action>();

			// Pending notifications are processed when the application becomes idle.
			Application.Idle += Application_Idle;

			// Listen to internal idle info. Together with the previous handler we're generating
			// synthetic messages for the event loop when we need to do so.
			Win32IdleDetector.ForegroundIdle += ForegroundThread_Idle;
		}

		/// <summary>
		/// Both handlers are static events, so without unsubscribing they would keep this instance
		/// alive and keep posting to its window.
		/// </summary>
		public void Dispose()
		{
			Application.Idle -= Application_Idle;
			Win32IdleDetector.ForegroundIdle -= ForegroundThread_Idle;
		}

		/// <summary>
		/// A null action is ignored instead of being queued.
		/// </summary>
		public void Post(Action action)
		{
			if (action == null)
			{
				return;
			}

			lock (this.stateLock)
			{
				this.queue.Enqueue(action);

				// Only one message is kept in flight: threadNotified stays set until
				// ProcessNotifications finds the queue empty, so a burst of posts produces a
				// single PostMessage.
				if (!this.threadNotified)
				{
					this.threadNotified = true;
					PostMessage(this.handlingControlHandle, MessageId, IntPtr.Zero, IntPtr.Zero);
				}
			}
		}

		/// <summary>
		/// Process works submitted by background threads.
		/// </summary>
		public void ProcessNotifications()
		{
			// Queued actions touch UI state, so they must run on the thread that created the
			// handling control, whose id was captured in the constructor.
			if (CurrentThreadId() != this.parentThreadId)
			{
				throw new InvalidOperationException("Invalid cross thread call for worker notifications processing.");
			}

			int count;
			Action act;

			lock (stateLock)
			{
				if (this.queue.Count > 0)
				{
					// Four extra actions are allowed on top of what is queued now, so with 3
					// queued at most 7 run before control returns to the message loop; later posts
					// keep the same loop from starving input.
					count = this.queue.Count + 4;
					act = this.queue.Dequeue();
				}
				else
				{
					this.threadNotified = false;
					return;
				}
			}

			while (true)
			{
				try
				{
					act();
				}
				catch (Exception e)
				{
					// Report exceptions from the processed actions instead of letting them escape.
					Application.OnThreadException(e);
				}

				--count;
				bool res;
				lock (stateLock)
				{
					if (this.queue.Count > 0)
					{
						if (count <= 0)
						{
							// We want to invoke other methods from the queue, but we should leave the method to
							// possibly pump some key messages and prevent ProcessNotifications infinite recursion.
							// So we post a new request to the parent thread's main event loop.
							this.threadNotified = true;
							PostMessage(this.handlingControlHandle, MessageId, IntPtr.Zero, IntPtr.Zero);
							res = false;
						}
						else
						{
							act = this.queue.Dequeue();
							res = true;
						}
					}
					else
					{
						this.threadNotified = false;
						res = false;
					}
				}

				if (!res)
				{
					break;
				}
			}
		}

		public void NotificationReceived()
		{
			// Avoid infinite lock due to too many notifications received here.
			// If we've too many notifications received then pend them for later
			// when idle.
			var maxCount = 5;
			// With maxCount 5, the seventh consecutive message is not processed; it sets
			// pendingNotification and resets the counter, leaving the queue for the idle handlers.
			if (notificationsCounter > maxCount)
			{
				notificationsCounter = 0;
				pendingNotification = true;
			}
			else
			{
				notificationsCounter++;
				ProcessNotifications();
			}
		}

		/// <summary>
		/// Processes notifications pended while too many were received.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			if (pendingNotification)
			{
				pendingNotification = false;
				ProcessNotifications();
			}
		}

		/// <summary>
		/// This runs outside the UI thread's message processing, hence the lock and the second
		/// check of pendingNotification before posting.
		/// </summary>
		private void ForegroundThread_Idle()
		{
			if (pendingNotification)
			{
				// Send a synthetic message only when needed. Otherwise we are spoiling
				// the queue by too often posting idle messages.
				lock (stateLock)
				{
					if (pendingNotification)
					{
						pendingNotification = false;
						this.threadNotified = true;
						PostMessage(this.handlingControlHandle, MessageId, IntPtr.Zero, IntPtr.Zero);
					}
				}
			}
		}
	}
}
