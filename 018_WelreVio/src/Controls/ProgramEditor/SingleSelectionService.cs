/*
 * Holds one selected value of struct type T and raises Changed when it changes, with support for
 * batching changes in transactions. Assigning an equal value does nothing, and no notification
 * fires while a transaction is open. When Enter reports true, the current value is saved as a
 * snapshot. When Leave reports true, Changed fires once if the value differs from that snapshot.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
	class SingleSelectionService<T> : ITransactable where T: struct, IEquatable<T>
	{
		T selectedItem;
		readonly TransactionManager transactionManager = new TransactionManager();
		T transactionStartItem;

		public event Action Changed;


		public T Current
		{
			get { return selectedItem; }
			set
			{
				if (!selectedItem.Equals(value))
				{
					selectedItem = value;
					OnSelectionChanged();
				}
			}
		}

		void OnSelectionChanged()
		{
			if (!IsInTransaction)
			{
				Changed?.Invoke();
			}
		}

		#region ITransactable Members
		public bool IsInTransaction
		{
			get { return transactionManager.IsInTransaction; }
		}

		void InternalBeginTransaction(ref ServiceTransaction transaction)
		{
			// save the state
			if (transactionManager.Enter())
			{
				transactionStartItem = selectedItem;
			}
			
			// create a transaction description
			if (transaction == null)
			{
				transaction = new ServiceTransaction(this, false);
			}
		}

		/// <summary>
		/// Begins a transaction.
		/// </summary>
		public void BeginTransaction(ServiceTransaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			InternalBeginTransaction(ref transaction);
		}

		/// <summary>
		/// Begins the transaction.
		/// </summary>
		public ServiceTransaction BeginTransaction()
		{
			ServiceTransaction result = null;
			InternalBeginTransaction(ref result);
			return result;
		}

		/// <summary>
		/// Ends the transaction.
		/// </summary>
		public void EndTransaction()
		{
			if (transactionManager.Leave())
			{
				// A change undone inside the transaction, such as A→B→A, raises no event.
				if (!transactionStartItem.Equals(selectedItem))
				{
					OnSelectionChanged();
				}
			}
		} 
		#endregion
	}
}
