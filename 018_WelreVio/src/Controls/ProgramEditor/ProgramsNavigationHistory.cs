/*
 * Records a linear back-and-forward history of program views shown in the navigator, fed by
 * selection changes, with currentIndex pointing at the current entry. Add drops any forward
 * entries before appending, so recording after going back discards the old future. Two counters
 * work together: one suspends history gathering so that navigation and its listeners do not record
 * new entries, and one suspends change events so that bulk removals raise CurrentItemChanged once
 * when resumed. The CanNavigate flags raise their events only when their value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	internal class ProgramsNavigationHistory
	{
		private List<ProgramViewSource> navigationHistory = new List<ProgramViewSource>();
		/// <summary>
		/// Index into navigationHistory. It is -1 when the history is empty.
		/// </summary>
		private int currentIndex;
		private bool canNavigateForward;
		private bool canNavigateBackward;
		/// <summary>
		/// Nesting depth of SuspendChangeEvents. While it is above zero, index changes only set
		/// hasPendingChangeEvents.
		/// </summary>
		private int indexChangeEventSuspensionCounter;
		private bool hasPendingChangeEvents;
		/// <summary>
		/// Nesting depth of SuspendHistoryGathering. Add records nothing while it is above zero.
		/// </summary>
		private int historyGatheringSuspensionCounter;

		private readonly SingleSelectionService<FilterContainer> selectionService;

		public ProgramsNavigationHistory(SingleSelectionService<FilterContainer> selectionService)
		{
			this.selectionService = selectionService;
			this.selectionService.Changed += SelectionService_Changed;
			// currentIndex starts at 0, so Clear moves it to -1 through the setter. This raises
			// the change path once and sets both CanNavigate flags to false.
			Clear();
		}

		public event EventHandler CanNavigateForwardChanged;

		public event EventHandler CanNavigateBackwardChanged;

		public event EventHandler CurrentItemChanged;

		public bool IsHistoryGatheringEnabled => historyGatheringSuspensionCounter <= 0;

		public bool IsEmpty => navigationHistory.Count == 0;

		public bool CanNavigateForward
		{
			get
			{
				return this.canNavigateForward;
			}
			private set
			{
				if (this.canNavigateForward != value)
				{
					this.canNavigateForward = value;
					CanNavigateForwardChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public bool CanNavigateBackward
		{
			get
			{
				return this.canNavigateBackward;
			}
			private set
			{
				if (this.canNavigateBackward != value)
				{
					this.canNavigateBackward = value;
					CanNavigateBackwardChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public ProgramViewSource CurrentItem
		{
			get
			{
				// Any index outside the list, such as -1 after Clear, yields
				// ProgramViewSource.Empty.
				if (currentIndex < 0 || currentIndex >= navigationHistory.Count)
				{
					return ProgramViewSource.Empty;
				}

				return navigationHistory[currentIndex];
			}
		}

		private int CurrentHistoryIndex
		{
			get
			{
				return currentIndex;
			}
			set
			{
				if (currentIndex != value)
				{
					this.currentIndex = value;
					OnCurrentItemChanged();
				}
			}
		}

		public void SuspendHistoryGathering()
		{
			++historyGatheringSuspensionCounter;
		}

		/// <summary>
		/// Clamped at zero. Otherwise an extra resume would leave a negative count, and a later
		/// suspend would not disable gathering.
		/// </summary>
		public void ResumeHistoryGathering()
		{
			--historyGatheringSuspensionCounter;
			if (historyGatheringSuspensionCounter < 0)
			{
				historyGatheringSuspensionCounter = 0;
			}
		}

		public void Clear()
		{
			this.navigationHistory.Clear();
			CurrentHistoryIndex = -1;
		}

		/// <summary>
		/// Skips empty views, views without an instance, cloned models, and a view equal to the
		/// current one. Example: [A,B,C] at index 0, then Add(D): B and C are removed, D is
		/// appended, and the result is [A,D] at index 1.
		/// </summary>
		public void Add(ProgramViewSource item)
		{
			if (!IsHistoryGatheringEnabled)
				return;
			if (item.IsEmpty || item.MacrofilterInstance == null || item.Macrofilter.ParentProgram.IsClonedModel)
			{
				return;
			}

			if (item != this.CurrentItem)
			{
				try
				{
					// Gathering stays suspended while the index moves. A CurrentItemChanged
					// listener that changes the selection therefore cannot re-enter Add.
					this.SuspendHistoryGathering();
					if (this.currentIndex < this.navigationHistory.Count - 1 && this.currentIndex >= 0)
					{
						this.navigationHistory.RemoveRange(this.currentIndex + 1, this.navigationHistory.Count - this.currentIndex - 1);
					}

					this.navigationHistory.Add(item);
					++CurrentHistoryIndex;
				}
				finally
				{
					this.ResumeHistoryGathering();
				}
			}
		}

		public bool NavigateBackward()
		{
			if (this.CanNavigateBackward)
			{
				--CurrentHistoryIndex;
				return true;
			}

			return false;
		}

		public bool NavigateForward()
		{
			if (this.CanNavigateForward)
			{
				++CurrentHistoryIndex;
				return true;
			}

			return false;
		}

		public void RemoveVariant(MacrofilterVariant variant)
		{
			this.RemoveItems(viewSource => viewSource.MacrofilterVariant == variant);
		}

		public void RemoveMacrofilter(Macrofilter macrofilter)
		{
			this.RemoveItems(viewSource => viewSource.Macrofilter == macrofilter);
		}

		public void RemoveMacrofilterInstance(MacrofilterInstance macrofilterInstance)
		{
			this.RemoveItems(viewSource => viewSource.MacrofilterInstance == macrofilterInstance);
		}

		/// <summary>
		/// The current selection must be a ProgramViewSource, or the cast throws.
		/// </summary>
		private void SelectionService_Changed()
		{
			if (IsHistoryGatheringEnabled)
				Add((ProgramViewSource)this.selectionService.Current);
		}

		private bool AreChangeEventsSuspended
		{
			get
			{
				return indexChangeEventSuspensionCounter > 0;
			}
		}

		/// <summary>
		/// Removes matching entries from the end and lowers the index for each removal at or before
		/// it. It then clamps the index to 0 if entries remain, merges adjacent duplicates, and
		/// raises at most one deferred change. Example: [A,B,A,C] at index 3, removing A, gives
		/// [B,C] at index 1, which is still C.
		/// </summary>
		private void RemoveItems(Predicate<ProgramViewSource> predicate)
		{
			this.SuspendChangeEvents();

			// When the single entry matches, history is cleared and the pending change is raised
			// at once. The rest of the method then works on an empty list, and its second resume
			// is absorbed by the clamp at zero.
			if (this.navigationHistory.Count == 1 && this.navigationHistory.All(nh => predicate(nh)))
			{
				this.Clear();
				this.ResumeChangeEvents();
			}

			for (int i = this.navigationHistory.Count - 1; i >= 0; i--)
			{
				if (predicate(this.navigationHistory[i]))
				{
					if (i <= this.CurrentHistoryIndex)
					{
						--this.CurrentHistoryIndex;
					}

					this.navigationHistory.RemoveAt(i);
				}
			}

			if (this.CurrentHistoryIndex < 0 && this.navigationHistory.Count > 0)
			{
				this.CurrentHistoryIndex = 0;
			}

			this.CompactHistory();
			this.ResumeChangeEvents();
		}

		/// <summary>
		/// While events are suspended, the change is only flagged. Otherwise gathering is suspended
		/// so that listeners who update the selection are not recorded, and the flags are refreshed
		/// before the event is raised.
		/// </summary>
		private void OnCurrentItemChanged()
		{
			if (this.AreChangeEventsSuspended)
			{
				this.hasPendingChangeEvents = true;
				return;
			}

			try
			{
				this.SuspendHistoryGathering();
				this.hasPendingChangeEvents = false;
				this.UpdateNavigationFunctions();
				CurrentItemChanged?.Invoke(this, EventArgs.Empty);
			}
			finally
			{
				this.ResumeHistoryGathering();
			}
		}

		/// <summary>
		/// Example: with 3 entries and index 1, both directions are allowed. At index 2 only
		/// backward is allowed, and at -1 neither is.
		/// </summary>
		private void UpdateNavigationFunctions()
		{
			this.CanNavigateBackward = this.currentIndex > 0;
			this.CanNavigateForward = this.currentIndex < this.navigationHistory.Count - 1;
		}

		private void SuspendChangeEvents()
		{
			++this.indexChangeEventSuspensionCounter;
		}

		/// <summary>
		/// Flags are refreshed even when no change is pending. This covers removals after the
		/// current entry, which shrink the forward range without moving the index.
		/// </summary>
		private void ResumeChangeEvents()
		{
			--this.indexChangeEventSuspensionCounter;
			if (this.indexChangeEventSuspensionCounter <= 0)
			{
				this.indexChangeEventSuspensionCounter = 0;

				if (this.hasPendingChangeEvents)
				{
					this.OnCurrentItemChanged();
				}

				this.UpdateNavigationFunctions();
			}
		}

		/// <summary>
		/// Lists entries joined by " =&gt; ", with the current one wrapped in brackets.
		/// </summary>
		private string GetDebugInfo()
		{
			var result = new StringBuilder();

			for (int i = 0; i < this.navigationHistory.Count; i++)
			{
				if (i == this.currentIndex)
				{
					result.Append("[");
				}

				result.Append(this.navigationHistory[i].ToString());

				if (i == this.currentIndex)
				{
					result.Append("]");
				}

				result.Append(" => ");
			}

			return result.ToString();
		}

		/// <summary>
		/// Removes an entry equal (==) to the one before it, scanning from the end. Example:
		/// [A,A,B] at index 2 becomes [A,B] at index 1.
		/// </summary>
		private void CompactHistory()
		{
			this.SuspendHistoryGathering();
			this.SuspendChangeEvents();
			try
			{
				for (int i = this.navigationHistory.Count - 1; i > 0; --i)
				{
					if (this.navigationHistory[i - 1] == this.navigationHistory[i])
					{
						if (i <= this.CurrentHistoryIndex)
						{
							--this.CurrentHistoryIndex;
						}

						this.navigationHistory.RemoveAt(i);
					}
				}
			}
			finally
			{
				this.ResumeChangeEvents();
				this.ResumeHistoryGathering();
			}
		}
	}
}
