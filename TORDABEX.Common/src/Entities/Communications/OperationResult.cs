/*
 * Carries the outcome of an operation through data contracts and JSON. VoidOperationResult holds a
 * success flag, a list of messages and an optional exception, and OperationResult<T> adds a typed
 * Result. The constructors chain so that every path runs the parameterless one, which creates
 * Messages before any message is added.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TORDABEX.Common.Entities.Communications
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class OperationResult<T> : VoidOperationResult
    {
        /// <summary>
        /// Result is left at default(T): null for reference types, 0 for int.
        /// </summary>
        public OperationResult(bool ok, string message) : base(ok, message)
        {
            Result = default(T);
        }

        public OperationResult(bool ok, string message, Exception ex): base(ok, message, ex)
        {
            Result = default(T);
        }

        /// <summary>
        /// Adds no message, so Messages stays empty. When T is string, new
        /// OperationResult&lt;string&gt;(true, "x") binds to the message constructor instead,
        /// because C# prefers the overload whose declared parameter is not the type parameter.
        /// </summary>
        public OperationResult(bool ok, T result) : base(ok)
        {
            Result = result;
        }

        [DataMember]
        [JsonProperty]
        public T Result { get; set; }
    }

    [Serializable]
    [DataContract]
    [JsonObject]
    public class VoidOperationResult
    {
        [DataMember]
        [JsonProperty]
        public bool Ok { get; set; }

        [DataMember]
        [JsonProperty]
        public List<string> Messages { get; set; }

        [DataMember]
        [JsonProperty]
        public Exception Exception { get; set; }

        public VoidOperationResult()
        {
            Messages = new List<string>();
        }

        public VoidOperationResult(bool ok) : this()
        {
            Ok = ok;
        }

        public VoidOperationResult(bool ok, string message): this(ok)
        {
            Messages.Add(message);
        }

        public VoidOperationResult(bool ok, string message, Exception ex): this(ok,message)
        {
            Exception = ex;
        }

        /// <summary>
        /// Builds one string: the title, or the heading "Mensajes: " when the title is null or
        /// empty, then each message. Every part ends with Environment.NewLine. Example: no title
        /// and messages "a","b" give three lines.
        /// </summary>
        public string GetReadeableMessages(string title = null)
        {
            var interline = "";

            if(string.IsNullOrEmpty(title))
            {
                interline = "Mensajes: "+ Environment.NewLine;
            }
            else
            {
                interline = title + Environment.NewLine;
            }


            foreach(var m in Messages)
            {
                interline += m + Environment.NewLine;
            }

            return interline;
        }
    }
}
