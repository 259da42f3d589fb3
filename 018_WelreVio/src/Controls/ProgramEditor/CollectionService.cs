/*
 * Holds a set of distinct values and raises Changed with the elements added or removed since the
 * last notification. Between BeginTransaction and EndTransaction, Add skips its incompatibility
 * check and OnChanged only marks pending changes. When transactionManager.Leave() returns true,
 * EndTransaction removes items that clash with the last recorded element still present. It then
 * fires a single Changed and clears the recorded sender. Subclasses define clashes by overriding
 * GetIncompatibleItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
  /// <summary>
  /// Carries the arguments of a close request together with a flag that handlers can set to cancel
  /// the close.
  /// </summary>
  public class EditorClosingEventArgs : EventArgs
  {
    /// <summary>
    /// Gets or sets the value indicating that the closing process 
    /// should be cancelled.
    /// </summary>
    /// <seealso cref="IEditorSession.Close(InlineEditorCloseReason, EventArgs)"/>
    public bool Cancel { get; set; }
    public EventArgs RequestArgs { get; }

    public EditorClosingEventArgs(EventArgs requestArgs)
      : this(requestArgs, false)
    {
    }

    public EditorClosingEventArgs(EventArgs requestArgs, bool cancel)
    {
      RequestArgs = requestArgs;
      Cancel = cancel;
    }
  }

  public class CollectionServiceChangeEventArgs<T> : EventArgs
  {
    readonly List<T> elements;
    public IEnumerable<T> Elements
    {
      get
      {
        return elements;
      }
    }
    internal CollectionServiceChangeEventArgs(ICollection<T> elements)
    {
      // ToList copies the elements, so later changes to the service's working list don't alter
      // these args; null becomes an empty list.
      this.elements = elements?.ToList() ?? new List<T>();
    }
  }

  /// <summary>
  /// Membership follows Context equality through a HashSet, so adding an equal value a second time
  /// is a no-op.
  /// </summary>
  internal abstract class CollectionService<Context> : ITransactable
    where Context : IEquatable<Context>
  {
    readonly HashSet<Context> references = new HashSet<Context>();
    /// <summary>
    /// Elements recorded since the last Changed event; it is null right after each notification and
    /// is created on the next record.
    /// </summary>
    List<Context> currentTransactionElements;
    readonly TransactionManager transactionManager = new TransactionManager();
    object currentChangeSender;
    /// <summary>
    /// Set by OnChanged inside a transaction, so EndTransaction knows whether one deferred Changed
    /// event is owed.
    /// </summary>
    bool hasPendingChanges;

    public event EventHandler<CollectionServiceChangeEventArgs<Context>> Changed;
    public bool IsInTransaction
    {
      get { return transactionManager.IsInTransaction; }
    }
    protected object CurrentTransactionChangeSender
    {
      get { return currentChangeSender ?? this; }
    }
    public bool Empty
    {
      get { return !references.Any(); }
    }

    public int Size
    {
      get { return references.Count(); }
    }

    protected IEnumerable<Context> References
    {
      get { return references; }
    }

    /// <summary>
    /// All current items are recorded before the set is emptied, so handlers receive what was
    /// removed; an empty set raises no event.
    /// </summary>
    public void Clear()
    {
      if (references.Any())
      {
        AppendCurrentTransactionSet(references);
        references.Clear();
        OnChanged();
      }
    }

    protected void AddRange(IEnumerable<Context> references)
    {
      using (var _ = new ServiceTransaction(this))
      {
        foreach (Context reference in references)
        {
          Add(reference);
        }
      }
    }

    protected void Add(Context context)
    {
      var removeCount = 0;

      // Outside a transaction, items that clash with the new item are removed before the new one
      // is added; inside one, this check waits until EndTransaction.
      if (!IsInTransaction && references.Any())
      {
        // Items equal to the new one are excluded so a value is never judged incompatible with
        // itself.
        var incompatibles = GetIncompatibleItems(references.Where(r => !r.Equals(context)), context).ToList();
        removeCount = RemoveAll(c => incompatibles.Contains(c));
      }

      var added = false;
      // A duplicate is neither recorded nor reported, but Changed still fires if clashing items
      // were removed above.
      if (references.Add(context))
      {
        AppendCurrentTransactionSet(context);
        added = true;
      }
      if (added || removeCount > 0)
      {
        OnChanged();
      }
    }

    /// <summary>
    /// By default nothing clashes; subclasses override this to name items that must give way to the
    /// reference.
    /// </summary>
    protected virtual IEnumerable<Context> GetIncompatibleItems(IEnumerable<Context> elements, Context reference)
    {
      yield break;
    }

    /// <summary>
    /// Returns false and raises nothing when the value is absent.
    /// </summary>
    protected bool Remove(Context context)
    {
      if (references.Remove(context))
      {
        OnChanged();
        return true;
      }
      return false;
    }

    protected int RemoveAll(Predicate<Context> predicate)
    {
      // Matches are recorded before RemoveWhere, because once removed they can no longer be
      // enumerated from the set.
      AppendCurrentTransactionSet(references.Where(r => predicate(r)));
      int removeCount = references.RemoveWhere(predicate);
      if (removeCount > 0)
      {
        OnChanged();
      }
      return removeCount;
    }

    private void AppendCurrentTransactionSet(IEnumerable<Context> elements)
    {
      if (currentTransactionElements == null)
      {
        currentTransactionElements = new List<Context>();
      }
      currentTransactionElements.AddRange(elements);
    }
    private void AppendCurrentTransactionSet(Context element)
    {
      if (currentTransactionElements == null)
      {
        currentTransactionElements = new List<Context>();
      }
      currentTransactionElements.Add(element);
    }

    protected void OnChanged()
    {
      if (IsInTransaction)
      {
        hasPendingChanges = true;
      }
      else
      {
        hasPendingChanges = false;
        // The args copy the recorded list, so resetting it to null afterwards leaves handlers'
        // data intact.
        Changed?.Invoke(currentChangeSender ?? this, new CollectionServiceChangeEventArgs<Context>(currentTransactionElements));
        currentTransactionElements = null;
      }
    }

    public ServiceTransaction BeginTransaction()
    {
      ServiceTransaction transaction = null;
      InternalBeginTransaction(this, ref transaction);
      return transaction;
    }

    public void BeginTransaction(ServiceTransaction transaction)
    {
      if (transaction == null)
      {
        throw new ArgumentNullException(nameof(transaction));
      }
      InternalBeginTransaction(this, ref transaction);
    }

    public ServiceTransaction BeginTransaction(Control sender)
    {
      ServiceTransaction transaction = null;
      InternalBeginTransaction(sender, ref transaction);
      return transaction;
    }

    /// <summary>
    /// The sender is stored only when Enter() returns true, so a later call that gets false keeps
    /// the earlier sender.
    /// </summary>
    private void InternalBeginTransaction(object sender, ref ServiceTransaction transaction)
    {
      if (transactionManager.Enter())
      {
        currentChangeSender = sender;
      }
      if (transaction == null)
      {
        transaction = new ServiceTransaction(this, false);
      }
    }

    public void EndTransaction()
    {
      if (transactionManager.Leave())
      {
        // Example: a transaction adds A then B and both remain; B is the reference, and
        // GetIncompatibleItems(all items but B, B) decides what leaves. The check needs at least
        // two items and at least one recorded element still present.
        if (references.Count > 1 && currentTransactionElements != null && currentTransactionElements.Any(e => references.Contains(e)))
        {
          // The last element changed in the transaction that is still held is the reference; items
          // that clash with it are removed.
          var last = currentTransactionElements.Last(e => references.Contains(e));
          var incompatibles = GetIncompatibleItems(references.Except(new[] { last }), last).ToList();
          if (incompatibles.Any())
          {
            references.ExceptWith(incompatibles);
            hasPendingChanges = true;
          }
        }
        if (hasPendingChanges)
        {
          OnChanged();
        }
        // The sender is reset when the outermost transaction ends.
        currentChangeSender = null;
      }
    }
  }
}
