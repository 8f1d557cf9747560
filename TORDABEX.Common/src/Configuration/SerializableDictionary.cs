/*
 * Wraps a Dictionary behind IDictionary, passing every member on to the private inner field, and
 * adds conversion to and from XML. ToXml copies the entries into an array of
 * SerializableKeyValuePair and serializes that array with XmlSerializer into a UTF-8 string.
 * FromXml parses such a string back into an array and rebuilds the dictionary by adding each pair.
 * The two Convert overloads do the copying in each direction.
 */
using TORDABEX.Common.Configuration.RemoteConfiguration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace TORDABEX.Common.Configuration
{
    /// <summary>
    /// Added to avoid errors and allow us to call webAPI methods with complex data types
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [Attributes.ComplexConfigurationType]
    public class SerializableDictionary<TKey, TValue>
        : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Transforms xml to SerializableDictionary
        /// </summary>
        static internal SerializableDictionary<TKey, TValue> FromXml(string xml)
        {
            // The serializer targets the pair array, not this class, because XmlSerializer rejects
            // types that implement IDictionary.
            XmlSerializer ser = new XmlSerializer(typeof(SerializableKeyValuePair<TKey, TValue>[]));

            SerializableKeyValuePair<TKey, TValue>[] values;
            // The text is turned into UTF-8 bytes, matching the encoding that ToXml declares.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                values = (SerializableKeyValuePair<TKey, TValue>[])ser.Deserialize(ms);
            }

            SerializableDictionary<TKey, TValue> result = Convert(values);

            return result;
        }

        /// <summary>
        /// Adds pairs in array order; a repeated key makes Add throw ArgumentException, so the XML
        /// must not contain duplicate keys.
        /// </summary>
        static private SerializableDictionary<TKey, TValue> Convert(SerializableKeyValuePair<TKey, TValue>[] values)
        {
            SerializableDictionary<TKey, TValue> result = new SerializableDictionary<TKey, TValue>();

            foreach (var value in values)
            {
                result.Add(value.Key, value.Value);
            }

            return result;
        }

        /// <summary>
        /// Transforms SerializableDictionary to xml
        /// </summary>
        static internal string ToXml(SerializableDictionary<TKey, TValue> dictionary)
        {
            SerializableKeyValuePair<TKey, TValue>[] values = Convert(dictionary);

            XmlSerializer ser = new XmlSerializer(typeof(SerializableKeyValuePair<TKey, TValue>[]));

            string result;
            using (StringWriter sw = new Utf8StringWriter())
            {
                ser.Serialize(sw, values);
                result = sw.ToString();
            }

            return result;
        }

        /// <summary>
        /// The array is sized by Count and filled in the inner dictionary's enumeration order.
        /// </summary>
        static private SerializableKeyValuePair<TKey, TValue>[] Convert(SerializableDictionary<TKey, TValue> dictionary)
        {
            SerializableKeyValuePair<TKey, TValue>[] values = new SerializableKeyValuePair<TKey, TValue>[dictionary.Count];

            int index = 0;
            foreach (var item in dictionary)
            {
                values[index] = new SerializableKeyValuePair<TKey, TValue> { Key = item.Key, Value = item.Value };
                index++;
            }

            return values;
        }



        /// <summary>
        /// Ensures that the string writer outputs UTF-8
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            /// <summary>
            /// StringWriter reports UTF-16 by default, which XmlSerializer would write into the XML
            /// declaration; overriding Encoding makes the declaration say utf-8, and passing false
            /// omits the byte-order mark.
            /// </summary>
            public override Encoding Encoding
            {
                get { return new UTF8Encoding(false);  }
            }
        }

        public SerializableDictionary()
        {

        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key; the setter adds a new key or
        /// overwrites an existing one.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                return inner[key];
            }
            set
            {
                inner[key] = value;
            }
        }


        /// <summary>
        /// All state lives here; readonly keeps the backing dictionary the same object, while its
        /// contents still change.
        /// </summary>
        private readonly Dictionary<TKey, TValue> inner = new Dictionary<TKey, TValue>();



        public int Count
        {
            get { return inner.Count; }
        }

        public ICollection<TKey> Keys
        {
            get { return inner.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return inner.Values; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Throws ArgumentException on a duplicate key, unlike the indexer setter.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            return inner.ContainsKey(key);
        }

        public void Clear()
        {
            inner.Clear();
        }

        public bool Remove(TKey key)
        {
            return inner.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return inner.TryGetValue(key, out value);
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            inner.Add(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return this.inner.ContainsKey(item.Key);
        }

        /// <summary>
        /// Goes through the ICollection interface because Dictionary implements CopyTo explicitly.
        /// </summary>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)this.inner).CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return this.inner.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return this.inner.GetEnumerator();
        }

        /// <summary>
        /// Non-generic enumerator required by IEnumerable; it returns the same inner enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.inner.GetEnumerator();
        }
    }
}
