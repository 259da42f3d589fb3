using System;
using System.Collections.Generic;
using System.Threading;
using TallaRo;
using System.Linq;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Exception which is thrown when specified exe file is incompatible with TallaRo version.
    /// </summary>
    public class InvalidEditionException : ApplicationException
    {
        public InvalidEditionException(String message) : base(message)
        {
            
        }
    } 
    
    /// <summary>
    /// Class represents event args for log level.
    /// </summary>
    public class LogLevelEventArgs : EventArgs
    {
        private LogLevel logLevel;

        /// <summary>
        /// Logging level.
        /// </summary>
        public LogLevel LogLevel
        {
            get { return logLevel; }
            set { logLevel = value; }
        }
    }

    /// <summary>
    /// This class represents the extra data accociated with items in the log. This data 
    /// can be used by members of the WelreVio suite to provide extra information 
    /// about a log item. For example, this object could contain enough information to open
    /// an item in an external application when this item is double-clicked.
    /// </summary>
    public class ConsoleSelectionObject
    {
        /// <summary>
        /// Issue type.
        /// </summary>
        public readonly SelectionType SelectionType;
        
        /// <summary>
        /// Issue object.
        /// </summary>
        public readonly object SelectionObject;

        /// <summary>
        /// Is error.
        /// </summary>
        public readonly bool IsErrorMessage;

        /// <summary>
        /// This constructor can be used to create new object.
        /// </summary>
        /// <param name="selection">The selection. This can be any serializable object.</param>
        /// <param name="type">Issue type.</param>
        /// <param name="isErrorMessage">Is error.</param>
        public ConsoleSelectionObject(object selection, SelectionType type = SelectionType.Normal, bool isErrorMessage = true)
        {
            SelectionObject = selection;
            SelectionType = type;
            IsErrorMessage = isErrorMessage;
        }
    }

    /// <summary>
    /// Class represent single log item in Log console.
    /// </summary>
    public class LogItem
    {
        /// <summary>
        /// Log item level.
        /// </summary>
        private LogLevel logLevel;

        /// <summary>
        /// Time at which log item was created.
        /// </summary>
        private DateTime dateTime;

        /// <summary>
        /// Log item message.
        /// </summary>
        private string message;

        /// <summary>
        /// Id of thread which sent message.
        /// </summary>
        private uint threadId;

        /// <summary>
        /// Initializes a new instance of the LogItem class.
        /// </summary>
        public LogItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LogItem class.
        /// </summary>
        /// <param name="level">Log level.</param>
        /// <param name="msg">Message.</param>
        public LogItem(LogLevel level, string msg)
        {
            logLevel = level;
            message = msg;
        }

        /// <summary>
        /// This constructor is used for items delivered by Logger. Items made with the other
        /// constructors keep ThreadId 0.
        /// </summary>
        public LogItem(LogLevel level, DateTime dateTime, string msg, uint threadId)
        {
            logLevel = level;
            this.dateTime = dateTime;
            message = msg;
            this.threadId = threadId;
        }

        /// <summary>
        /// Console selection associated with message
        /// </summary>
        public ConsoleSelectionObject LogObject { get; set; }

        /// <summary>
        /// Log item level.
        /// </summary>
        public LogLevel Level
        {
            get { return logLevel; }
            set { logLevel = value; }
        }

        /// <summary>
        /// Time at which log item was created.
        /// </summary>
        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        /// <summary>
        /// Log item message.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// ThreadId ( used for GetLastError/GetLastWarning functions to filter logitems by thread only
        /// </summary>
        public uint ThreadId
        {
            // A filter value of 0 in GetLastMessage means any thread, so items with ThreadId 0
            // pass only that filter.
            get { return threadId; }
        }
    }

    /// <summary>
    /// Contains information about new log entry
    /// added to the list.
    /// </summary>
    public class LogItemEventArgs : EventArgs
    {
        /// <summary>
        /// New log item.
        /// </summary>
        public LogItem LogItem { get; private set; }

        /// <summary>
        /// Sets the object to the specified value.
        /// </summary>
        /// <param name="item">Log item info.</param>
        public LogItemEventArgs(LogItem item)
        {
            LogItem = item;
        }
    }

    /// <summary>
    /// Represents log used for storing information about errors, warnings and messages.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// WelreVio log instance used in whole application.
        /// </summary>
        private static Log instance;

        /// <summary>
        /// WelreVio log instance used in whole application.
        /// </summary>
        public static Log Instance
        {
            get
            {
                if (instance == null)
                    instance = new Log();
                // The first access creates the log, and constructing it subscribes to Logger
                // events.
                return instance;

            }
        }

        /// <summary>
        /// Stores all items stored in the log.
        /// </summary>
        private readonly List<LogItem> logItems;

        /// <summary>
        /// An object which is inserted into the next added item.
        /// </summary>
        private ConsoleSelectionObject sender;
        /// <summary>
        /// The pending sender is attached only to the next added item whose message equals this
        /// text.
        /// </summary>
        string senderMessage;

        /// <summary>
        /// Returns an IList object containing all log items.
        /// </summary>
        public IList<LogItem> LogItems
        {
            get
            {
                lock (itemsLock)
                {
                    // AsReadOnly wraps the live list and does not copy it. The lock guards only
                    // the creation of the wrapper.
                    return logItems.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Occurs when new item is added to the log.
        /// </summary>
        public event EventHandler<LogItemEventArgs> ItemAdded;

        /// <summary>
        /// Occurs when the log is cleared.
        /// </summary>
        public event EventHandler Cleared;

        /// <summary>
        /// Lock used for synchronizing log items container when adding and clearing log.
        /// </summary>
        private readonly object itemsLock = new object();

        /// <summary> 
        /// Constructor for this class. 
        /// </summary>
        private Log()
        {
            logItems = new List<LogItem>();
            // Every item reaches logItems through this callback. WriteMessage never adds to the
            // list directly.
            Logger.Instance.LogEvent += new LogCallback(Logger_LogEvent);
        }

        private void Logger_LogEvent(LogLevel level, string message, DateTime time, string ns, uint threadId)
        {
            OnItemAdded(new LogItem(level, time, message, threadId));
        }

        /// <summary>
        /// Raises itemAdded event on new loggin item.
        /// </summary>
        /// <param name="item">Added log item.</param>
        private void OnItemAdded(LogItem item)
        {
            lock (itemsLock)
            {
                // Matching is by message text. If other items arrive first, the sender stays
                // pending, and a later WriteMessage with an object replaces it.
                if ( sender != null && senderMessage == item.Message )
                {
                    item.LogObject = sender;
                    sender = null;
                    senderMessage = null;
                }

                logItems.Add(item);
            }
            // The event is raised outside the lock, so handlers can call back into the log without
            // holding itemsLock.
            if (ItemAdded != null)
                ItemAdded(this, new LogItemEventArgs(item));
        }

        /// <summary>
        /// Raises cleared event after log is cleared.
        /// </summary>
        void OnCleared()
        {
            if (Cleared != null)
                Cleared(this, EventArgs.Empty);
        }

        /// <summary>
        /// Update log console.
        /// </summary>
        public void Update()
        {
            // необходимо вызывать перед показом сообщений лога
            Logger.Instance.Sync();
        }

        /// <summary>
        /// Sets log level.
        /// </summary>
        /// <param name="level">the new level.</param>
        public void SetLevel(LogLevel level)
        {
            Logger.Instance.SetLogLevel(level);
        }

        /// <summary>
        /// Sets log directory.
        /// </summary>
        /// <param name="dirName">The new log directory.</param>
        public void SetDirectory(String dirName)
        {
            Logger.Instance.SetDirectory(dirName);
        }


        /// <summary>
        /// Flushes log.
        /// </summary>
        public void FlushLogToFile()
        {
        }


        /// <summary>
        /// Enables or disables writing log to file.
        /// </summary>
        /// <param name="writingToFile">Posibility of writing log to file.</param>
        public void SetWritingToFile(bool writingToFile)
        {
            Logger.Instance.SetWritingToFile(writingToFile);
        }

        /// <summary>
        /// This method adds a new item to the message log.
        /// </summary>
        /// <param name="logLevel">Log level</param>
        /// <param name="message">String to print to log.</param>
        /// <param name="messageObject">This argument is any serializable
        /// object which stores additional information about the item
        /// being added to the log. This information can be used by
        /// other suite objects to perform certain tasks, eg.
        /// opening a node of this filter in a Macro Editor on doubleclick.
        /// For no additional information, passing null is perfectly OK.
        /// This argument default to null.</param>
        /// <returns>
        /// Always returns true.
        /// </returns>
        public bool WriteMessage(LogLevel logLevel, string message, ConsoleSelectionObject messageObject = null)
        {
            if (messageObject != null)
            {
                lock (itemsLock)
                {
                    sender = messageObject;
                    senderMessage = message;
                }
            }

            // The item shows up in LogItems only when Logger raises LogEvent. Update calls
            // Logger.Sync before messages are shown.
            Logger.Instance.L(logLevel, message, null);
            return true;
        }

        public void L(LogLevel level, string message, string ns)
        {
        }

        public void L(LogLevel level, string message, string ns, string file, string func)
        {
        }

        public void DiscardRecentMessages()
        {
        }

        /// <summary>
        /// This method clears log list and calls flush and update methods.
        /// </summary>
        /// <returns>
        /// Always returns true.
        /// </returns>
        public bool Clear()
        {
            lock (itemsLock)
            {
                logItems.Clear();
            }
            // Cleared is raised after the list is emptied and outside the lock.
            FlushLogToFile();
            OnCleared();
            Update();

            return true;
        }

        /// <summary>
        /// Scans from the newest item to the oldest and returns the first match. Items whose
        /// LogObject is not an error are skipped. If the match has no LogObject, newSelectionObject
        /// is attached to it. Returns an empty string, never null, when nothing matches.
        /// </summary>
        private string GetLastMessage(DateTime startTime, uint threadId, ConsoleSelectionObject newSelectionObject, Predicate<LogLevel> p)
        {
            lock (itemsLock)
            {
                for (var i = logItems.Count - 1; i >= 0; i--)
                {
                    var item = logItems[i];
                    if ( item.DateTime >= startTime && (item.LogObject == null || item.LogObject.IsErrorMessage) && p(item.Level) && (threadId == 0 || item.ThreadId == threadId))
                    {
                        if (newSelectionObject != null && item.LogObject == null)
                            item.LogObject = newSelectionObject;

                        return item.Message;
                    }
                }
            }

            return string.Empty;
        }

        public string GetLastError(DateTime startTime, uint threadId = 0, ConsoleSelectionObject newSelectionObject = null)
        {
            // Debug items count as errors here, as they do in GetFirstError and GetRecentErrors.
            return GetLastMessage(startTime, threadId, newSelectionObject, (l) => l == LogLevel.Debug || l == LogLevel.Error);
        }

        public string GetLastWarning(DateTime startTime, uint threadId = 0, ConsoleSelectionObject newSelectionObject = null)
        {
            return GetLastMessage(startTime, threadId, newSelectionObject, (l) => l == LogLevel.Warning);
        }

        public string GetFirstError(DateTime startTime)
        {
            LogItem logItem;

            lock (itemsLock)
            {
                // Returns the oldest matching item; no thread filter is applied.
                logItem = logItems.FirstOrDefault(logItem1 => logItem1.DateTime >= startTime && (logItem1.Level == LogLevel.Debug || logItem1.Level == LogLevel.Error));
            }
            return logItem != null ? logItem.Message : string.Empty;
        }

        private string BuildLogEntriesInfo(Func<LogItem, bool> predicate)
        {
            List<string> result;
            lock (itemsLock)
            {
                // Takes at most the first 10 matches in insertion order, oldest first, joined by
                // newlines.
                result = logItems.Where(predicate).Take(10).Select(item => item.Message).ToList();
            }
            return string.Join(Environment.NewLine, result);
        }

        public string GetRecentErrors(DateTime startTime)
        {
            return
                BuildLogEntriesInfo(
                    logItem =>
                    logItem.DateTime >= startTime &&
                    (logItem.Level == LogLevel.Debug || logItem.Level == LogLevel.Error));
        }

        public string GetRecentWarnings(DateTime startTime)
        {
            return
                BuildLogEntriesInfo(
                    logItem => logItem.DateTime >= startTime && (logItem.Level == LogLevel.Warning));
        }

        //messaging
        public static void Warning(string format, params object[] formatParameters)
        {
            // The text always passes through string.Format, so literal braces must be doubled or a
            // FormatException is thrown.
            Instance.WriteMessage(LogLevel.Warning, string.Format(format, formatParameters));
        }

        public static void Error(string format, params object[] formatParameters)
        {
            Instance.WriteMessage(LogLevel.Error, string.Format(format, formatParameters));
        }

        public static void Info(string format, params object[] formatParameters)
        {
            Instance.WriteMessage(LogLevel.Info, string.Format(format, formatParameters));
        }

        public static bool HasThreadLoggedWarnings()
        {
            return Logger.Instance.HasThreadLoggedWarnings();
        }
    }
}
