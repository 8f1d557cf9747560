using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Core;
using TORDABEX.Utils.Log;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORDABEX.Tests
{
    /// <summary>
    /// Logger is static: each test sets the host method and switches it needs.
    /// </summary>
    public class LoggerTests : IDisposable
    {
        private readonly List<Tuple<bool, string, string>> _hostLines = new List<Tuple<bool, string, string>>();
        private readonly MemoryAppender _memory;

        public LoggerTests()
        {
            Logger.InitializeLog4Net(typeof(LoggerTests).Assembly, new FileInfo("log4net.config"));
            _memory = LogManager.GetRepository(typeof(LoggerTests).Assembly).GetAppenders().OfType<MemoryAppender>().Single();
            _memory.Clear();
            Logger.LogInMilestone(true, (error, where, text) => _hostLines.Add(Tuple.Create(error, where, text)));
        }

        public void Dispose()
        {
            Logger.LogInEventViewer = false;
            Logger.LogInMilestone(false, null);
        }

        [Fact]
        public void EachLevelReachesTheHostMethodAndLog4net()
        {
            Logger.LogDebug(typeof(LoggerTests), "debug line");
            Logger.LogInfo(typeof(LoggerTests), "info line");
            Logger.LogWarning(typeof(LoggerTests), "warning line");
            Logger.LogError(typeof(LoggerTests), "error line");
            Logger.LogException(typeof(LoggerTests), new InvalidOperationException("broken"));
            Logger.LogFatal(typeof(LoggerTests), "fatal line");

            string source = typeof(LoggerTests).ToString();
            Assert.Equal(new[]
            {
                Tuple.Create(false, Logger.WHERE, source + " - info line"),
                Tuple.Create(false, Logger.WHERE, source + " - warning line"),
                Tuple.Create(true, Logger.WHERE, source + " - error line"),
            }, _hostLines.Take(3));
            Assert.StartsWith(source + " - Exception: broken", _hostLines[3].Item3);
            Assert.True(_hostLines[3].Item1);
            Assert.Equal(Tuple.Create(true, Logger.WHERE, source + " - FATAL - fatal line"), _hostLines[4]);
            Assert.Equal(5, _hostLines.Count);

            LoggingEvent[] events = _memory.GetEvents();
            Assert.Equal(new[] { Level.Debug, Level.Info, Level.Warn, Level.Error, Level.Fatal, Level.Fatal }, events.Select(e => e.Level));
            Assert.All(events, e => Assert.Equal(typeof(LoggerTests).FullName, e.LoggerName));
            Assert.Equal("warning line", events[2].RenderedMessage);
            Assert.IsType<InvalidOperationException>(events[4].ExceptionObject);
        }

        [Fact]
        public void WithoutAHostMethodTheMissingMethodIsReportedAndLog4netStillLogs()
        {
            Logger.LogInMilestone(true, null);

            Logger.LogWarning(typeof(LoggerTests), "warning line");

            LoggingEvent[] events = _memory.GetEvents();
            Assert.Equal(2, events.Length);
            Assert.Equal(typeof(Logger).FullName, events[0].LoggerName);
            Assert.Contains("Can't log into Milestone, it isn't initialized", events[0].RenderedMessage);
            Assert.Equal(Level.Warn, events[1].Level);

            _memory.Clear();
            Logger.LogInMilestone(false, null);
            Logger.LogError(typeof(LoggerTests), "error line");
            Assert.Equal(new[] { Level.Error }, _memory.GetEvents().Select(e => e.Level));
        }

        [Fact]
        public void ThreadsLoggingForNewTypesAtOnceLoseNoMessage()
        {
            Logger.LogInMilestone(false, null);
            Type[] types = typeof(object).Assembly.GetExportedTypes().GroupBy(t => t.Name).Select(g => g.First()).Take(400).ToArray();

            foreach (Type type in types)
            {
                System.Threading.Tasks.Parallel.For(0, 4, i => Logger.LogDebug(type, "concurrent"));
            }

            LoggingEvent[] events = _memory.GetEvents();
            Assert.All(events, e => Assert.Equal(Level.Debug, e.Level));
            Assert.Equal(types.Length * 4, events.Length);
        }

        [Fact]
        public void TheEventLogIsWrittenOnlyWhenSwitchedOn()
        {
            string store = Path.Combine(Path.GetTempPath(), "tordabex-eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + store);
            try
            {
                Logger.LogWarning(typeof(LoggerTests), "not in the event log");
                Logger.LogInEventViewer = true;
                Logger.LogWarning(typeof(LoggerTests), "warning entry");
                Logger.LogFatal(typeof(LoggerTests), "fatal entry");

                EventLogEntry[] entries = new EventLog(Logger.EVENT_LOG_NAME).Entries.Cast<EventLogEntry>().ToArray();
                Assert.Equal(new[] { "warning entry", "FATAL - fatal entry" }, entries.Select(e => e.Message));
                Assert.Equal(new[] { "Warning", "Error" }, entries.Select(e => e.EntryType.ToString()));
                Assert.All(entries, e => Assert.Equal(nameof(LoggerTests), e.Source));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            }
        }
    }
}
