/*
 * Holds the state of a search session in one place: query text, folder paths, filters, paging,
 * result processors and many multicast handler fields. The shown methods read or replace the
 * per-item-type visibility map, and add or remove handlers on several of those fields. Each add or
 * remove method uses the same lock-free compare-and-swap loop, so subscribers on different threads
 * can change one field at the same time without losing an update. The method names do not always
 * match the field they touch, so each pair is tied to its backing field below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using PrinoVex.ISearch;

namespace App.MailPreview
{
	internal partial class EventHub
	{
		private string queryText;

		private List<string> folderPaths;

		/// <summary>
		/// Shared by reference through GetTypeVisibility and SetTypeVisibility, so every holder of
		/// the dictionary sees the same entries.
		/// </summary>
		private Dictionary<MessagingItemType, bool> typeVisibility;

		private string activeSearchId;

		private List<char> delimiters;

		private List<ISearch.Filter> filters;

		internal QueryBuilderClass queryBuilder;

		private Dictionary<MessagingItemType, HighlightGroup> highlightTokensByType;

		private int pageIndex;

		private ManualResetEvent idleEvent;

		private MailResultProcessor currentOperation;

		private ProcessAttachmentResult attachmentProcessor;

		private CalendarSearchProcess calendarSearchProcess;

		private AppointmentResultProcessor appointmentResultsHandler;

		private ArrayList pendingItems;

		/// <summary>
		/// Backing field for AddProgressChanged and RemoveProgressChanged.
		/// </summary>
		private ProcessingStateHandler beforeHideProcessing;

		/// <summary>
		/// Backing field for AddResultFound and RemoveResultFound.
		/// </summary>
		private BodyProvider emailBodyProvider;

		/// <summary>
		/// Backing field for AddCompleted and RemoveCompleted.
		/// </summary>
		private BeginSearchHandler beginSearchHandler;

		private FailedHandler failed;

		private StateChangedHandler stateChanged;

		/// <summary>
		/// Backing field for AddFilterChanged and RemoveFilterChanged.
		/// </summary>
		private FilterChangedHandler completedCallback;

		private CancelHandler cancelled;

		private ItemSelectedHandler itemSelected;

		private PageLoadedHandler pageLoaded;

		private ExportHandler exported;

		private ResultSorter sessionEnded;

		private DataReceivedHandler dataReceived;

		private DataSentHandler dataSent;

		private ErrorRaisedHandler afterHideProcessing;

		private ConnectionOpenedHandler connectionOpened;

		private ConnectionClosedHandler connectionClosed;

		private MessageReceivedHandler messageReceived;

		private MessageSentHandler messageSent;

		private FacetCounter facets;

		private FieldNameMapper fieldNameMapper;

		private ResultCursor cursor;

		private SearchTimer timer;

		private ItemAddedHandler buffer;

		private ItemRemovedHandler SearchCancelled;

		private GetSearchResultsHandler ProgressChanged;

		private ResultPreviewer ResultsReady;

		private ContentFilter SearchStatusChanged;

		/// <summary>
		/// Returns the live dictionary, not a copy, so a caller's edits change this hub's
		/// visibility state directly.
		/// </summary>
		internal Dictionary<MessagingItemType, bool> GetTypeVisibility()
		{
			return typeVisibility;
		}

		/// <summary>
		/// Swaps the reference with no null check and no interlocked write, unlike the handler
		/// methods below.
		/// </summary>
		internal void SetTypeVisibility(Dictionary<MessagingItemType, bool> value)
		{
			typeVisibility = value;
		}

		/// <summary>
		/// Adds a handler to beforeHideProcessing without a lock by retrying until no other thread
		/// has changed the field between the read and the write.
		/// </summary>
		internal void AddProgressChanged(ProcessingStateHandler value)
		{
			// Snapshot of the current invocation list, used as the expected value for the first
			// swap attempt.
			ProcessingStateHandler val = beforeHideProcessing;
			ProcessingStateHandler val2;
			do
			{
				val2 = val;
				// Delegate.Combine builds a new delegate and leaves the old one unchanged; on a
				// null field it returns value itself, and adding the same handler twice lists it
				// twice.
				ProcessingStateHandler value2 = (ProcessingStateHandler)Delegate.Combine(val2, value);
				// CompareExchange stores value2 only if the field still equals val2, and it
				// returns the field's earlier value. For example, if another thread added handler
				// B after our read of A, the call returns A+B, the write is skipped, and the next
				// pass combines onto A+B so that B is kept.
				val = Interlocked.CompareExchange(ref beforeHideProcessing, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Same retry loop as the add method, using Delegate.Remove on beforeHideProcessing.
		/// </summary>
		internal void RemoveProgressChanged(ProcessingStateHandler value)
		{
			ProcessingStateHandler val = beforeHideProcessing;
			ProcessingStateHandler val2;
			do
			{
				val2 = val;
				// Delegate.Remove drops the last matching entry. It returns the list unchanged if
				// value is absent, and returns null when the only handler is removed.
				ProcessingStateHandler value2 = (ProcessingStateHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref beforeHideProcessing, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to emailBodyProvider with the same compare-and-swap retry.
		/// </summary>
		internal void AddResultFound(BodyProvider value)
		{
			BodyProvider val = emailBodyProvider;
			BodyProvider val2;
			do
			{
				val2 = val;
				BodyProvider value2 = (BodyProvider)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref emailBodyProvider, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from emailBodyProvider; a handler that was never added leaves the field as it
		/// was.
		/// </summary>
		internal void RemoveResultFound(BodyProvider value)
		{
			BodyProvider val = emailBodyProvider;
			BodyProvider val2;
			do
			{
				val2 = val;
				BodyProvider value2 = (BodyProvider)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref emailBodyProvider, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to beginSearchHandler with the same retry loop.
		/// </summary>
		internal void AddCompleted(BeginSearchHandler value)
		{
			BeginSearchHandler val = beginSearchHandler;
			BeginSearchHandler val2;
			do
			{
				val2 = val;
				BeginSearchHandler value2 = (BeginSearchHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref beginSearchHandler, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from beginSearchHandler; removing its last handler sets the field to null.
		/// </summary>
		internal void RemoveCompleted(BeginSearchHandler value)
		{
			BeginSearchHandler val = beginSearchHandler;
			BeginSearchHandler val2;
			do
			{
				val2 = val;
				BeginSearchHandler value2 = (BeginSearchHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref beginSearchHandler, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to the failed field using the shared compare-and-swap pattern.
		/// </summary>
		internal void AddFailed(FailedHandler value)
		{
			FailedHandler val = failed;
			FailedHandler val2;
			do
			{
				val2 = val;
				FailedHandler value2 = (FailedHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref failed, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from the failed field; a duplicate subscription needs one removal per add.
		/// </summary>
		internal void RemoveFailed(FailedHandler value)
		{
			FailedHandler val = failed;
			FailedHandler val2;
			do
			{
				val2 = val;
				FailedHandler value2 = (FailedHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref failed, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to stateChanged with the same retry loop.
		/// </summary>
		internal void AddStateChanged(StateChangedHandler value)
		{
			StateChangedHandler val = stateChanged;
			StateChangedHandler val2;
			do
			{
				val2 = val;
				StateChangedHandler value2 = (StateChangedHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref stateChanged, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from stateChanged.
		/// </summary>
		internal void RemoveStateChanged(StateChangedHandler value)
		{
			StateChangedHandler val = stateChanged;
			StateChangedHandler val2;
			do
			{
				val2 = val;
				StateChangedHandler value2 = (StateChangedHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref stateChanged, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to completedCallback, the field behind the filter-changed methods.
		/// </summary>
		internal void AddFilterChanged(FilterChangedHandler value)
		{
			FilterChangedHandler val = completedCallback;
			FilterChangedHandler val2;
			do
			{
				val2 = val;
				FilterChangedHandler value2 = (FilterChangedHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref completedCallback, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from completedCallback.
		/// </summary>
		internal void RemoveFilterChanged(FilterChangedHandler value)
		{
			FilterChangedHandler val = completedCallback;
			FilterChangedHandler val2;
			do
			{
				val2 = val;
				FilterChangedHandler value2 = (FilterChangedHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref completedCallback, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to the cancelled field with the same retry loop.
		/// </summary>
		internal void AddCancelled(CancelHandler value)
		{
			CancelHandler val = cancelled;
			CancelHandler val2;
			do
			{
				val2 = val;
				CancelHandler value2 = (CancelHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref cancelled, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from the cancelled field.
		/// </summary>
		internal void RemoveCancelled(CancelHandler value)
		{
			CancelHandler val = cancelled;
			CancelHandler val2;
			do
			{
				val2 = val;
				CancelHandler value2 = (CancelHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref cancelled, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to itemSelected with the same retry loop.
		/// </summary>
		internal void AddItemSelected(ItemSelectedHandler value)
		{
			ItemSelectedHandler val = itemSelected;
			ItemSelectedHandler val2;
			do
			{
				val2 = val;
				ItemSelectedHandler value2 = (ItemSelectedHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref itemSelected, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from itemSelected.
		/// </summary>
		internal void RemoveItemSelected(ItemSelectedHandler value)
		{
			ItemSelectedHandler val = itemSelected;
			ItemSelectedHandler val2;
			do
			{
				val2 = val;
				ItemSelectedHandler value2 = (ItemSelectedHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref itemSelected, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to pageLoaded with the same retry loop.
		/// </summary>
		internal void AddPageLoaded(PageLoadedHandler value)
		{
			PageLoadedHandler val = pageLoaded;
			PageLoadedHandler val2;
			do
			{
				val2 = val;
				PageLoadedHandler value2 = (PageLoadedHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref pageLoaded, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Removes from pageLoaded.
		/// </summary>
		internal void RemovePageLoaded(PageLoadedHandler value)
		{
			PageLoadedHandler val = pageLoaded;
			PageLoadedHandler val2;
			do
			{
				val2 = val;
				PageLoadedHandler value2 = (PageLoadedHandler)Delegate.Remove(val2, value);
				val = Interlocked.CompareExchange(ref pageLoaded, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}

		/// <summary>
		/// Adds to the exported field; concurrent callers each retry until their combine lands on
		/// the newest list.
		/// </summary>
		internal void AddExported(ExportHandler value)
		{
			ExportHandler val = exported;
			ExportHandler val2;
			do
			{
				val2 = val;
				ExportHandler value2 = (ExportHandler)Delegate.Combine(val2, value);
				val = Interlocked.CompareExchange(ref exported, value2, val2);
			}
			while (!ReferenceEquals(val, val2));
		}
	}
}
