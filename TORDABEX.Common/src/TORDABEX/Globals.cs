using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.CSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORDABEX.Common.Entities;

namespace TORDABEX
{
    /// <summary>
    /// Settings, console output, JSON helpers and run-time snippets shared by every part.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// The colors that Print treats as the console's own.
        /// </summary>
        public static class MyConsole
        {
            public static ConsoleColor ForeColor = ConsoleColor.Black;
            public static ConsoleColor BackColor = ConsoleColor.Black;

            public static void StateDefaults(ConsoleColor fcolor, ConsoleColor bcolor)
            {
                ForeColor = fcolor;
                BackColor = bcolor;
            }
        }

        /// <summary>
        /// Snippet types compiled by LoadSnippetsFromFile, with the file each came from.
        /// </summary>
        public static Dictionary<Type, string> Snippets = new Dictionary<Type, string>();
        private static readonly Dictionary<string, DateTime> _loadedFiles = new Dictionary<string, DateTime>();
        private static readonly object _consoleLock = new object();

        /// <summary>
        /// This program's id: the setting MyId, or a new one for each run.
        /// </summary>
        public static Guid MyId = new Guid(MySetting("MyId", Guid.NewGuid().ToString()));

        /// <summary>
        /// Writes a line; colors equal to the stated defaults leave the console's own colors.
        /// </summary>
        public static void Print(string text, ConsoleColor fcolor = ConsoleColor.Black, ConsoleColor bcolor = ConsoleColor.Black)
        {
            lock (_consoleLock)
            {
                if (fcolor == MyConsole.ForeColor && bcolor == MyConsole.BackColor)
                {
                    Console.WriteLine(text);
                    return;
                }
                Console.ForegroundColor = fcolor;
                Console.BackgroundColor = bcolor;
                Console.WriteLine(text);
                Console.ResetColor();
            }
        }

        /// <summary>
        /// A key of the running program's appSettings, or the default when it is absent. The file
        /// is read on each call, so a changed setting counts from the next read.
        /// </summary>
        public static string MySetting(string key, string def = null)
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value ?? def;
        }

        /// <summary>
        /// This machine's first IPv4 address.
        /// </summary>
        public static string MyIP()
        {
            IPAddress address = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return (address ?? IPAddress.Loopback).ToString();
        }

        /// <summary>
        /// Runs the logic named "Class.Method" with the parameters and returns the texts of its
        /// "response" (a text or a list of texts).
        /// </summary>
        public static string[] RunLogic(string logic, params string[] pars)
        {
            Generic result = ExecuteCode(logic, new Generic().Add("parameters", pars));
            if (result.ContainsKey("ERRORS"))
                foreach (string error in (List<string>)result["ERRORS"])
                    Print(error, ConsoleColor.Magenta, ConsoleColor.Black);

            object response = result.Get("response");
            if (response is string text)
                return new[] { text };
            if (response is IEnumerable texts)
                return texts.Cast<object>().Select(t => t.ToString()).ToArray();
            return new string[0];
        }

        /// <summary>
        /// Calls the static method "Class.Method" of a snippet type or of this library with the
        /// input as a Generic and returns its Generic. A missing method or a throw is reported in
        /// the result's ERRORS.
        /// </summary>
        public static Generic ExecuteCode(string code, Dictionary<string, object> input)
        {
            Generic result = new Generic();
            Generic arguments = input as Generic;
            if (arguments == null)
            {
                arguments = new Generic();
                foreach (var kv in input)
                    arguments.Add(kv.Key, kv.Value);
            }

            int dot = (code ?? "").LastIndexOf('.');
            string typeName = dot > 0 ? code.Substring(0, dot) : "";
            string methodName = code?.Substring(dot + 1);
            MethodInfo method = Snippets.Keys.Reverse()
                .Concat(typeof(Globals).Assembly.GetTypes())
                .Where(t => t.Name == typeName || t.FullName == typeName)
                .Select(t => t.GetMethod(methodName ?? "", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(Generic) }, null))
                .FirstOrDefault(m => m != null);
            if (method == null)
            {
                IncludeError($"The method {code} was not found.", result);
                return result;
            }

            try
            {
                return method.Invoke(null, new object[] { arguments }) as Generic ?? result;
            }
            catch (TargetInvocationException e)
            {
                IncludeError($"{code}: {e.InnerException}", result);
            }
            return result;
        }

        /// <summary>
        /// Compiles a C# source file and records its types in Snippets, in place of the types of its
        /// earlier version. A file is compiled again only when it has changed; compile errors are
        /// printed.
        /// </summary>
        public static void LoadSnippetsFromFile(string file)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            string fullName = Path.GetFullPath(file);
            DateTime written = File.GetLastWriteTimeUtc(fullName);
            if (_loadedFiles.ContainsKey(fullName) && _loadedFiles[fullName] == written)
                return;

            CompilerParameters parameters = new CompilerParameters { GenerateInMemory = true };
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", "Microsoft.CSharp.dll" });
            parameters.ReferencedAssemblies.AddRange(new[] { typeof(Globals), typeof(JsonConvert), typeof(Utils.Log.Logger) }.Select(t => t.Assembly.Location).ToArray());
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults compiled = provider.CompileAssemblyFromFile(parameters, fullName);
                if (compiled.Errors.HasErrors)
                {
                    foreach (CompilerError error in compiled.Errors)
                        Print(error.ToString(), ConsoleColor.Magenta, ConsoleColor.Black);
                    return;
                }
                foreach (Type old in Snippets.Where(s => s.Value == fullName).Select(s => s.Key).ToList())
                    Snippets.Remove(old);
                foreach (Type t in compiled.CompiledAssembly.GetTypes())
                    Snippets[t] = fullName;
            }
            _loadedFiles[fullName] = written;
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string JsonFrom(object item)
        {
            return JsonConvert.SerializeObject(item);
        }

        /// <summary>
        /// Items of a type with a constructor from a JToken (such as Archetype) are built by it.
        /// </summary>
        public static List<T> JsonListOf<T>(string json)
        {
            ConstructorInfo fromToken = typeof(T).GetConstructor(new[] { typeof(JToken) });
            return JArray.Parse(json).Select(item => fromToken != null ? (T)fromToken.Invoke(new object[] { item }) : item.ToObject<T>()).ToList();
        }

        /// <summary>
        /// Adds the error to the list of texts under result["ERRORS"].
        /// </summary>
        public static void IncludeError(string error, Generic result)
        {
            if (!result.ContainsKey("ERRORS"))
                result.Add("ERRORS", new List<string>());
            ((List<string>)result["ERRORS"]).Add(error);
        }

        public static string EnumTag(Enum value)
        {
            return value.ToString();
        }

        /// <summary>
        /// The file's path in the running program's folder.
        /// </summary>
        public static string RelativeFile(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
        }

        public static bool FileExists(string file)
        {
            return File.Exists(file);
        }
    }
}
