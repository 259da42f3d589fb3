using System;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Represents exclusive change sequence.
	/// </summary>
	public class ServiceTransaction : IDisposable
	{
		private bool disposed;

		private readonly ITransactable transactable;

		/// <summary>
		/// Constructor. Initializes the transaction at the same time.
		/// </summary>
		/// <param name="transactable">Service accepting this transaction.</param>
		public ServiceTransaction(ITransactable transactable) : this(transactable, true)
		{
		}

		internal ServiceTransaction(ITransactable transactable, bool begin)
		{
			this.transactable = transactable ?? throw new ArgumentNullException(nameof(transactable));

			// Every ServiceTransaction begins one level, nested ones too, so its Dispose ends only
			// that level; a transactable that has already entered passes false.
			if (begin)
				transactable.BeginTransaction(this);
		}

		/// <summary>
		/// Disposes unmanaged resources.
		/// </summary>
		/// <param name="disposing"><value>true</value> if called from Dispose directly, <value>false</value> otherwise.</param>
		private void Dispose(bool disposing)
		{
			// The flag makes a repeated Dispose harmless, so EndTransaction runs at most once per
			// instance.
			if (!disposed && disposing)
			{
				disposed = true;

				transactable.EndTransaction();
			}
		}

		/// <summary>
		/// Ends the transaction.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Provides counter-based nested transaction support.
	/// </summary>
	public class TransactionManager
	{
		/// <summary>
		/// Indicates whether a transaction is in progress.
		/// </summary>
		public bool IsInTransaction
		{
			get
			{
				return counter > 0;
			}
		}

		private int counter;

		/// <summary>
		/// Enters a transaction. Also increments an internal counter and allows nested transactions.
		/// </summary>
		/// <returns><value>true</value> if the transaction has been entered, <value>false</value> if transaction has already been entered before.</returns>
		public bool Enter()
		{
			// Returns true only for the outermost entry (counter going 0→1).
			return ++counter == 1;
		}

		/// <summary>
		/// Leaves current transaction. Decrements an internal counter.
		/// </summary>
		/// <returns><value>true</value> if the transaction (not one of possible nested ones) is finished and the service can process changes, <value>false</value> otherwise.</returns>
		public bool Leave()
		{
			// Only the outermost Leave returns true, meaning changes may now be processed; e.g.
			// Enter, Enter, Leave→false, Leave→true.
			if (counter == 1)
			{
				counter = 0;
				return true;
			}
			else if (counter > 1)
			{
				counter--;
			}

			// Leave with counter 0 is ignored and returns false, so extra Leaves never drive the
			// counter negative.
			return false;
		}
	}
}
