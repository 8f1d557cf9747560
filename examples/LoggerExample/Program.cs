using System;
using System.IO;
using TORDABEX.Utils.Log;

namespace LoggerExample
{
    /// <summary>
    /// Writes one line at each level: the host log method prints to the console, and log4net
    /// writes to the file named in log4net.config.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            Logger.InitializeLog4Net(typeof(Program).Assembly, new FileInfo("log4net.config"));
            Logger.LogInMilestone(true, (error, where, message) => Console.WriteLine($"[host {(error ? "error" : "info")}] {where}: {message}"));

            Logger.LogDebug(typeof(Program), "Debug goes to log4net only");
            Logger.LogInfo(typeof(Program), "Panel polling started");
            Logger.LogWarning(typeof(Program), "Panel answered late");
            Logger.LogError(typeof(Program), "Panel did not answer");
            Logger.LogException(typeof(Program), new TimeoutException("No answer in 5 seconds"), false);
            Logger.LogFatal(typeof(Program), "Polling stopped");

            Console.WriteLine("log4net wrote " + Path.GetFullPath("LoggerExample.log"));
        }
    }
}
