/*
 * Static logging front end that sends each message to up to three sinks: a host callback
 * registered through LogInMilestone, a log4net logger, and the Windows event log. Each level
 * method tries the sinks in that order, each inside its own try block, so one failing sink does
 * not stop the others. A sink failure is reported through LogException, which swallows its own
 * failures and never calls itself, so reporting cannot loop. Loggers and event log handles are
 * created on first use for each source type and cached by the type's simple name in static
 * dictionaries. The flags and the callback are read on every call, so changing them affects later
 * calls.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace TORDABEX.Utils.Log
{
    public class Logger
    {
        /// <summary>
        /// Passed unchanged as the second argument of every host callback call.
        /// </summary>
        public const string WHERE = "DetNovDevices";
        /// <summary>
        /// Name of the event log under which new event sources are registered and to which every
        /// cached EventLog writes.
        /// </summary>
        public const string EVENT_LOG_NAME = "DetNovDevices";
        private const int MAX_CHARACTERS_ALLOWED_IN_EVENTLOG = 32765;

        /// <summary>
        /// Both caches are static and shared by all callers in the process; each is locked while it
        /// is read or filled.
        /// </summary>
        private static readonly Dictionary<string, EventLog> _eventLogs = new Dictionary<string, EventLog>();
        private static readonly Dictionary<string, ILog> _log4netLogs = new Dictionary<string, ILog>();
        /// <summary>
        /// Host callback taking an error flag, the WHERE value and the text. The flag is true for
        /// LogError, LogException and LogFatal, and false for LogInfo and LogWarning.
        /// </summary>
        private static System.Action<bool, string /* Where */, string /* message */> _milestoneLogMethod;
        /// <summary>
        /// Starts true, so until LogInMilestone supplies a callback or turns this off, each Info,
        /// Warning, Error or Fatal call also reports a missing-callback exception through
        /// LogException.
        /// </summary>
        private static bool _logInMilestone = true;
        private static bool _logInEventViewer = false;

        /// <summary>
        /// Sets the flag and the callback together. Passing enableLog true with a null callback
        /// keeps the missing-callback report on every level call.
        /// </summary>
        public static void LogInMilestone(bool enableLog, System.Action<bool, string /* Where */, string /* message */> milestoneLogMethod)
        {
            _logInMilestone = enableLog;
            _milestoneLogMethod = milestoneLogMethod;
        }

        public static bool LogInEventViewer { get => _logInEventViewer; set => _logInEventViewer = value; }
        public static bool DoLogInMilestone => _logInMilestone;

        /// <summary>
        /// Only static members exist, so the class is never instantiated.
        /// </summary>
        private Logger() { }

        public static void InitializeLog4Net(Assembly assembly, FileInfo configFile)
        {
            // The empty string array selects the names overload, so this only configures the
            // repository and caches no loggers.
            InitializeLog4Net(assembly, configFile, new string[] { });
        }

        public static void InitializeLog4Net(Assembly assembly, FileInfo configFile, System.Type[] types)
        {
            // Configures the repository of the given assembly. ConfigureAndWatch also reloads the
            // configuration when the file changes.
            var logRepo = LogManager.GetRepository(assembly);
            XmlConfigurator.ConfigureAndWatch(logRepo, configFile);
            foreach (System.Type type in types)
            {
                var log = LogManager.GetLogger(type);
                lock (_log4netLogs)
                {
                    // An existing key is left alone, so the first logger cached under a type's
                    // Name stays in use, and repeated initialisation adds no duplicates.
                    if (!_log4netLogs.ContainsKey(type.Name))
                    {
                        _log4netLogs.Add(type.Name, log);
                    }
                }
            }
        }

        /// <summary>
        /// Loggers are taken from the configured repository by plain name. A name equal to a type's
        /// Name is later returned by GetLog4netLogger for that source type, instead of the logger
        /// it would create itself.
        /// </summary>
        public static void InitializeLog4Net(Assembly assembly, FileInfo configFile, string[] names)
        {
            var logRepo = LogManager.GetRepository(assembly);
            XmlConfigurator.ConfigureAndWatch(logRepo, configFile);
            foreach (string name in names)
            {
                var log = LogManager.GetLogger(logRepo.Name, name);
                lock (_log4netLogs)
                {
                    if (!_log4netLogs.ContainsKey(name))
                    {
                        _log4netLogs.Add(name, log);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one cached EventLog per source Name. On first use it registers the source under
        /// EVENT_LOG_NAME if the machine lacks it. Any exception from the source check or creation
        /// propagates to the caller's catch block, and nothing is cached in that case.
        /// </summary>
        private static EventLog GetEventLog(System.Type source)
        {
            lock (_eventLogs)
            {
                if (_eventLogs.ContainsKey(source.Name))
                {
                    return _eventLogs[source.Name];
                }
                // The source is created only when it does not exist. An existing source keeps
                // whatever log it was registered to, but entries are still written with Log set to
                // EVENT_LOG_NAME.
                if (!EventLog.SourceExists(source.Name))
                {
                    EventLog.CreateEventSource(source.Name, EVENT_LOG_NAME);
                }
                EventLog eventLog = new EventLog();
                eventLog.Source = source.Name;
                eventLog.Log = EVENT_LOG_NAME;
                _eventLogs.Add(source.Name, eventLog);
                return eventLog;
            }
        }

        /// <summary>
        /// Fills the cache lazily with LogManager.GetLogger(type) when no logger is stored under
        /// type.Name yet. It then returns the cached one, which may be a logger pre-registered by
        /// name in InitializeLog4Net.
        /// </summary>
        private static ILog GetLog4netLogger(System.Type type)
        {
            lock (_log4netLogs)
            {
                if (!_log4netLogs.ContainsKey(type.Name))
                {
                    var logger = LogManager.GetLogger(type);
                    _log4netLogs.Add(type.Name, logger);
                }
                return _log4netLogs[type.Name];
            }
        }

        /// <summary>
        /// Walks the InnerException chain recursively, outermost first. For example, an exception
        /// wrapping one inner exception gives two "Exception:" blocks. A null exception returns an
        /// empty string, which ends the recursion. With withStackTrace false, only the message
        /// lines remain.
        /// </summary>
        private static string GetExceptionsMessages(System.Exception ex, bool withStackTrace = true)
        {
            if (ex == null)
            {
                return "";
            }
            string message = "Exception: " + ex.Message + "\n";
            if (withStackTrace)
            {
                // An exception that was created but never thrown has a null StackTrace. This is
                // the case for the missing-callback exceptions built in the level methods.
                if (ex.StackTrace == null)
                {
                    message += "Stacktrace is null\n";
                }
                else
                {
                    message += "Stacktrace: \n<<\n" + ex.StackTrace + "\n>>\n";
                }
            }
            message += GetExceptionsMessages(ex.InnerException, withStackTrace);
            return message;
        }

        /// <summary>
        /// Debug goes only to log4net. The host callback and the event log are never used at this
        /// level.
        /// </summary>
        public static void LogDebug(System.Type source, string message)
        {
            try
            {
                var logger = GetLog4netLogger(source);
                logger.Debug(message);
            }
            catch (System.Exception e)
            {
                // A log4net failure is reported at Fatal level through LogException, which also
                // reaches the other enabled sinks.
                LogException(
                        typeof(Logger),
                        $"Error in LogDebug(source={source},message{message})",
                        e);
            }
        }

        /// <summary>
        /// Sinks are tried in a fixed order: the host callback if enabled, then log4net, then the
        /// event log if enabled. Each has its own try block and reports failures through
        /// LogException.
        /// </summary>
        public static void LogInfo(System.Type source, string message)
        {
            if (_logInMilestone)
            {
                try
                {
                    if (_milestoneLogMethod == null)
                    {
                        // A missing callback does not throw. It is logged as an exception under
                        // typeof(Logger), and log4net and the event log still receive the message.
                        LogException(typeof(Logger), new System.Exception("Can't log into Milestone, it isn't initialized"), true);
                    }
                    else
                    {
                        // The false flag marks this as a non-error for the host. The source type's
                        // full name prefixes the text, but the other sinks get the message without
                        // it.
                        _milestoneLogMethod(false, WHERE, (source.ToString() + " - " + message));
                    }
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogInfo(source={source},message{message})",
                            e);
                }
            }

            try
            {
                var logger = GetLog4netLogger(source);
                logger.Info(message);
            }
            catch (System.Exception e)
            {
                LogException(
                        typeof(Logger),
                        $"Error in LogInfo(source={source},message{message})",
                        e);
            }
            if (_logInEventViewer)
            {
                try
                {
                    // Split the message into chunks of at most MAX_CHARACTERS_ALLOWED_IN_EVENTLOG
                    // characters, one event entry each. For example, a 70000-character message
                    // gives (70000 - 1) / 32765 + 1 = 3 passes, with chunks of 32765, 32765 and
                    // 2470 characters; an empty message still gives one empty entry. Only LogInfo
                    // splits; the other methods write the whole message as one entry.
                    for (int index = 0; index < ((System.Math.Max(message.Length - 1, 0) / MAX_CHARACTERS_ALLOWED_IN_EVENTLOG) + 1); index++)
                    {
                        string messageSubstring = message.Substring(
                                index * MAX_CHARACTERS_ALLOWED_IN_EVENTLOG,
                                System.Math.Min(MAX_CHARACTERS_ALLOWED_IN_EVENTLOG, message.Length - (index * MAX_CHARACTERS_ALLOWED_IN_EVENTLOG)));
                        // GetEventLog is called on each pass, but after the first pass it returns
                        // the cached instance.
                        var eventLog = GetEventLog(source);
                        eventLog.WriteEntry(
                                messageSubstring,
                                EventLogEntryType.Information);
                    }
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogInfo(source={source},message{message})",
                            e);
                }
            }
        }

        /// <summary>
        /// Warnings reach the host log as non-errors, log4net at warning level and the event log
        /// as a warning entry.
        /// </summary>
        public static void LogWarning(System.Type source, string message)
        {
            if (_logInMilestone)
            {
                try
                {
                    if (_milestoneLogMethod == null)
                    {
                        LogException(typeof(Logger), new System.Exception("Can't log into Milestone, it isn't initialized"), true);
                    }
                    else
                    {
                        _milestoneLogMethod(false, WHERE, (source.ToString() + " - " + message));
                    }
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogWarning(source={source},message{message})",
                            e);
                }
            }

            try
            {
                var logger = GetLog4netLogger(source);
                logger.Warn(message);
            }
            catch (System.Exception e)
            {
                LogException(
                        typeof(Logger),
                        $"Error in LogWarning(source={source},message{message})",
                        e);
            }

            if (_logInEventViewer)
            {
                try
                {
                    var eventLog = GetEventLog(source);
                    eventLog.WriteEntry(
                            message,
                            EventLogEntryType.Warning);
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogWarning(source={source},message{message})",
                            e);
                }
            }
        }

        /// <summary>
        /// Same sink order as LogInfo, with true passed to the callback and Error level used in
        /// log4net and the event log. The message is written whole, without the splitting done in
        /// LogInfo.
        /// </summary>
        public static void LogError(System.Type source, string message)
        {
            if (_logInMilestone)
            {
                try
                {
                    if (_milestoneLogMethod == null)
                    {
                        LogException(typeof(Logger), new System.Exception("Can't log into Milestone, it isn't initialized"), true);
                    }
                    else
                    {
                        _milestoneLogMethod(true, WHERE, (source.ToString() + " - " + message));
                    }
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogError(source={source},message{message})",
                            e);
                }
            }

            try
            {
                var logger = GetLog4netLogger(source);
                logger.Error(message);
            }
            catch (System.Exception e)
            {
                LogException(
                        typeof(Logger),
                        $"Error in LogError(source={source},message{message})",
                        e);
            }

            if (_logInEventViewer)
            {
                try
                {
                    var eventLog = GetEventLog(source);
                    eventLog.WriteEntry(
                            message,
                            EventLogEntryType.Error);
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogError(source={source},message{message})",
                            e);
                }
            }

        }

        /// <summary>
        /// Formats the exception chain with GetExceptionsMessages and then delegates, still passing
        /// the exception object on to log4net.
        /// </summary>
        public static void LogException(System.Type source, System.Exception ex, bool withStackTrace = true)
        {
            string message = GetExceptionsMessages(ex, withStackTrace);
            LogException(source, message, ex);
        }

        /// <summary>
        /// Last-resort path used by the other methods: it logs at log4net Fatal level and as an
        /// event log Error entry. Every sink failure is swallowed, and a null callback is skipped
        /// silently. Because of this, calling it from a catch block cannot recurse.
        /// </summary>
        public static void LogException(System.Type source, string message, System.Exception ex)
        {
            if (_logInMilestone)
            {
                try
                {
                    if (_milestoneLogMethod != null)
                    {
                        _milestoneLogMethod(true, WHERE, (source.ToString() + " - " + message));
                    }
                }
                catch (System.Exception)
                { }
            }
            try
            {
                var logger = GetLog4netLogger(source);
                // log4net receives both the text and the exception object, so its layout can
                // render the exception as well.
                logger.Fatal(message, ex);
            }
            catch (System.Exception)
            { }
            if (_logInEventViewer)
            {
                try
                {
                    var eventLog = GetEventLog(source);
                    eventLog.WriteEntry(
                            message,
                            EventLogEntryType.Error);
                }
                catch (System.Exception)
                { }
            }

        }

        /// <summary>
        /// Same structure as LogError. The host and event log texts carry a "FATAL - " prefix,
        /// while log4net gets the bare message at Fatal level.
        /// </summary>
        public static void LogFatal(System.Type source, string message)
        {
            if (_logInMilestone)
            {
                try
                {
                    if (_milestoneLogMethod == null)
                    {
                        LogException(typeof(Logger), new System.Exception("Can't log into Milestone, it isn't initialized"), true);
                    }
                    else
                    {
                        // Here the prefix is placed between the source name and the message,
                        // giving "source - FATAL - message".
                        _milestoneLogMethod(true, WHERE, (source.ToString() + " - FATAL - " + message));
                    }
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogFatal(source={source},message{message})",
                            e);
                }
            }

            try
            {
                var logger = GetLog4netLogger(source);
                logger.Fatal(message);
            }
            catch (System.Exception e)
            {
                LogException(
                        typeof(Logger),
                        $"Error in LogFatal(source={source},message{message})",
                        e);
            }

            if (_logInEventViewer)
            {
                try
                {
                    var eventLog = GetEventLog(source);
                    eventLog.WriteEntry(
                            "FATAL - " + message,
                            EventLogEntryType.Error);
                }
                catch (System.Exception e)
                {
                    LogException(
                            typeof(Logger),
                            $"Error in LogFatal(source={source},message{message})",
                            e);
                }
            }

        }
    }

}
