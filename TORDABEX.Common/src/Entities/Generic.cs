using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TORDABEX.Common.Entities
{
    /// <summary>
    /// A string-to-object dictionary that carries data between parsers, snippets and services.
    /// Add is fluent and replaces an existing key.
    /// </summary>
    [Serializable]
    public class Generic : Dictionary<string, object>
    {
        public new Generic Add(string key, object value)
        {
            this[key] = value;
            return this;
        }

        /// <summary>
        /// The value under key, or null when the key is absent.
        /// </summary>
        public object Get(string key)
        {
            return ContainsKey(key) ? this[key] : null;
        }

        /// <summary>
        /// The value under key as the type of the default, or the default when the key is absent.
        /// </summary>
        public T Get<T>(string key, T def)
        {
            if (!ContainsKey(key))
                return def;
            return ConvertTo<T>(this[key]);
        }

        /// <summary>
        /// Values converted to T, as a plain dictionary.
        /// </summary>
        public Dictionary<string, T> ToBase<T>()
        {
            return this.ToDictionary(kv => kv.Key, kv => ConvertTo<T>(kv.Value));
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Objects become nested Generic values; arrays of strings become List&lt;string&gt; and
        /// other arrays List&lt;object&gt;.
        /// </summary>
        public static Generic FromJson(string json)
        {
            return (Generic)FromToken(JObject.Parse(json));
        }

        private static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Generic g = new Generic();
                    foreach (JProperty p in ((JObject)token).Properties())
                        g.Add(p.Name, FromToken(p.Value));
                    return g;
                case JTokenType.Array:
                    List<object> items = token.Select(FromToken).ToList();
                    if (items.Count > 0 && items.All(i => i is string))
                        return items.Cast<string>().ToList();
                    return items;
                default:
                    return ((JValue)token).Value;
            }
        }

        private static T ConvertTo<T>(object value)
        {
            if (value == null)
                return default(T);
            if (value is T typed)
                return typed;
            Type target = typeof(T);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return (T)Convert.ChangeType(value, target);
            if (value is IEnumerable list && target.IsGenericType && target.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(target);
                foreach (object item in list)
                    result.Add(item);
                return (T)result;
            }
            return JToken.FromObject(value).ToObject<T>();
        }
    }
}
