using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORDABEX.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TORDABEX.Common.Entities
{
    /// <summary>
    /// The base class for generating work item definition objects derived from the external
    /// source.
    /// </summary>
    [Serializable()]
    public class Archetype : Dictionary<string, dynamic>
    {
        public Guid? Id;

        /// <summary>
        /// Instantiate an archetype with a GUID.
        /// </summary>
        /// <param name="id"></param>
        public Archetype(Guid? id = null)
        {
            // The parameterless form always ends with a non-null Id.
            Id = id ?? Guid.NewGuid();
        }

        /// <summary>
        /// Return a property or a default
        /// </summary>
        /// <param name="name">property name</param>
        /// <param name="def">default if there is no match</param>
        /// <returns>property value or default</returns>
        public dynamic Get(string name, dynamic def)
        {
            if (!this.ContainsKey(name)) return def;
            return this[name];
        }

        /// <summary>
        /// String based constructor deserializes into an archetype
        /// </summary>
        /// <param name="json"></param>
        public Archetype(string json)
        {
            // When json is null, the entries and Id are never set, so Id stays null. Every other
            // path through this constructor assigns a new Guid before parsing.
            if (json == null)
                return;
            Id = Guid.NewGuid();
            this.From(json);
        }

        /// <summary>
        /// Constructor that ingests a dynamic variable of the Dictionary type and turns it into
        /// an archetype.
        /// </summary>
        /// <param name="that">the dictionary object</param>
        public Archetype(Dictionary<string, dynamic> that)
        {
            if (that == null) return;
            // The id key is matched case-insensitively, and the first match wins. An id value that
            // is neither a Guid nor a parseable string leaves Id null.
            var ident = that.Keys.Where(k => k.ToLower() == "id").FirstOrDefault();
            if (ident == null)
            {
                Id = Guid.NewGuid();
            }
            else if
                (that[ident]?.GetType() == typeof(Guid?) ||
                that[ident]?.GetType() == typeof(Guid))
            {
                Id = that[ident];
            }
            else
            {
                Guid g;
                if (Guid.TryParse((string)that[ident], out g))
                    Id = g;
            }

            foreach (var k in that.Keys)
            {
                // Only values whose runtime type is exactly Dictionary<string, dynamic> become
                // nested archetypes; a null value is copied as it is. The id entry is copied as an
                // ordinary key as well.
                if (that[k]?.GetType() == typeof(Dictionary<string, dynamic>))
                {
                    this.Add(k, new Archetype((Dictionary<string, dynamic>)that[k]));
                }
                else
                {
                    this.Add(k, that[k]);
                }
            }
        }

        /// <summary>
        /// From a JSON object - we assume we have an object that is framed with {}
        /// </summary>
        /// <param name="json">the JSON</param>
        public void From(string json)
        {
            // The text "null" in any letter case, or empty text, adds no entries.
            if (json.ToLower() == "null" || json == "")
                return;
            var jo = JObject.Parse(json);
            foreach (var c in jo.Children())
            {
                this.From(c);
            }

        }
        /// <summary>
        /// Constructor to support json serialization from a parsed json object
        /// </summary>
        /// <param name="token"></param>
        public Archetype(JToken token)
        {
            // A token of Guid type produces an archetype with no entries, only its Id taken from
            // the token's text.
            if (token.Type == JTokenType.Guid)
            {
                Id = new Guid((token as JValue).ToString());
                return;
            }
            Id = Guid.NewGuid();
            this.From(token);
        }

        public void From(JProperty jp)
        {
            try
            {
                if (jp.Value.Type != JTokenType.Array)
                {
                    this.Set(jp);
                }
                else
                {
                    List<dynamic> items = new List<dynamic>();
                    foreach (var i in jp.Value as JArray)
                    {
                        // Array elements with children become nested archetypes, and scalar
                        // elements are stored as converted values. The result is a List<dynamic>,
                        // not a List<Archetype>.
                        if (i.HasValues)
                            items.Add(new Archetype(i));
                        else
                            items.Add(i.ToObject<dynamic>());
                    }
                    this.Set(jp.Name, items);
                }

            }
            catch (Exception)
            {
                // If reading the array fails, the whole property is stored through the non-array
                // path instead.
                this.Set(jp);
            }
        }
        public void Set(JProperty jp)
        {
            if (jp.Value.HasValues)
            {
                this.Set(jp.Name, new Archetype(jp.Value));
            }
            else
            {
                this.Set(jp.Name, jp.Value.ToObject<dynamic>());
            }

        }
        public void Set(string name, dynamic item)
        {
            if (this.ContainsKey(name))
                this[name] = item;
            else
                this.Add(name, item);
        }
        public void SetByPath(string path, dynamic item)
        {
            // '|' separates path segments. A missing head segment is first added as an empty
            // archetype.
            if (path.Contains("|"))
            {
                var head = path.Split('|')[0];
                if (!ContainsKey(head))
                {
                    this.Add(head, new Archetype());
                }
                ((Archetype)this[head]).SetByPath(path.Substring(head.Length + 1), item);
                return;
            }
            if (ContainsKey(path))
                this[path] = item;
            else
                Add(path, item);
        }

        public void From(JToken token)
        {
            if (token.Type == JTokenType.Property)
            {
                this.From(token.ToObject<JProperty>());
            }
            else if (token.Type == JTokenType.Object)
            {
                var jo = token.ToObject<JObject>();
                foreach (var c in jo.Children())
                {
                    this.From(c);
                }
            }

        }
        public string AsJson
        {
            get
            {
                // The JSON text is rebuilt from the current entries on every read.
                return JsonObjected(this).ToString();
            }
        }
        public JObject JsonObjected(Archetype that)
        {
            JObject rv = new JObject();
            foreach (var kv in that)
            {
                try
                {
                    if (kv.Value == null)
                        rv.Add(new JProperty(kv.Key, null));
                    else if (kv.Value.GetType() == typeof(Archetype))
                    {
                        rv.Add(new JProperty(kv.Key, JsonObjected((Archetype)kv.Value)));
                    }
                    else if (kv.Value.GetType() == typeof(List<Archetype>))
                    {
                        rv.Add(new JProperty(kv.Key, ((List<Archetype>)kv.Value).Select(s => JsonObjected(s)).ToList()));
                    }
                    else if (kv.Value is List<object>)
                    {
                        rv.Add(new JProperty(kv.Key, new JArray(((List<object>)kv.Value).Select(s => s is Archetype ? JsonObjected((Archetype)s) : s))));
                    }
                    else
                    {
                        rv.Add(new JProperty(kv.Key, kv.Value));
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // This is the fallback when a value cannot be put into a JProperty
                        // directly. If the fallback also fails, the entry is left out of the
                        // output without an error.
                        rv.Add(new JProperty(kv.Key, Globals.JsonFrom(kv.Value)));
                    }
                    catch
                    {
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Match an archetype against the prototype to make sure that all keys
        /// and values match.
        /// </summary>
        /// <param name="proto"></param>
        /// <returns></returns>
        public bool Matches(Archetype proto)
        {
            // Only the prototype's keys are checked, so extra keys on this archetype are allowed.
            // An empty prototype matches anything.
            foreach (var p in proto)
            {
                if (!this.ContainsKey(p.Key)) return false;
                if (p.Value is Archetype)
                {
                    var child = this[p.Key] as Archetype;
                    if (child != null && child.Matches((Archetype)p.Value)) continue;
                    return false;
                }

                // Values are compared with the dynamic != operator, so the result depends on the
                // runtime types of both values.
                if (this[p.Key] != p.Value)
                {
                    return false;
                }
            }

            return true;
        }

        internal static Archetype FromFile(string filename)
        {
            // A missing file gives an empty archetype with a new Id rather than an error.
            if(File.Exists(filename))
            {
                return new Archetype(File.ReadAllText(filename));
            }
            return new Archetype();
        }
        public static Archetype FromList(List<dynamic> value)
        {
            var retval = new Archetype();
            // Every element must be an Archetype, or the cast throws. Elements are keyed by their
            // "Name" entry, or else by "Item-" plus the current count, so the third unnamed
            // element becomes "Item-2". A repeated name makes Add throw.
            foreach (Archetype v in value)
                retval.Add((string)v.Get("Name", "Item-" + retval.Count.ToString()), v);

            return retval;
        }
    }
}
