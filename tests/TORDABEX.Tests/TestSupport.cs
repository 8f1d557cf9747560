using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TORDABEX.Tests
{
    /// <summary>
    /// Sets a key in the running program's appSettings until disposed.
    /// </summary>
    internal sealed class Setting : IDisposable
    {
        private readonly string _key;

        public Setting(string key, string value)
        {
            _key = key;
            Write(key, value);
        }

        public void Dispose()
        {
            Write(_key, null);
        }

        private static void Write(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            if (value != null)
                config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
        }
    }

    internal static class TestSupport
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tordabex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes C# source to a file for Globals.LoadSnippetsFromFile.
        /// </summary>
        public static string SnippetFile(string source)
        {
            string file = Path.Combine(NewFolder(), "Snippet.cs");
            File.WriteAllText(file, "using System; using System.Collections.Generic; using System.Linq; using Newtonsoft.Json; using TORDABEX.Common.Entities;\n" + source);
            return file;
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > until)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
