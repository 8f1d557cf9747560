/*
 * Wraps any object as UTF-8 JSON bytes together with its runtime type name, an id, an operation
 * id, tags and a record time. SetFrom, which the constructor also calls, fills these members, and
 * As<T> deserializes the bytes back. Only DataContract attributes mark the members here.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.DataLogic
{
    [Serializable]
    [DataContract]
    public class RawData
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid OperationId { get; set; }
        [DataMember]
        public string DataType { get; set; }
        [DataMember]
        public DateTime RecordDate { get; set; }
        [DataMember]
        public byte[] Raw { get; set; }
        [DataMember]
        public string Tags { get; set; }

        public RawData() { }

        public RawData(object item, Guid? operation = null, string tags ="_")
        {
            SetFrom(item, operation, tags);
        }
       
        public T As<T>()
        {
            // With no bytes stored, As<T> returns a new default T. Activator needs a parameterless
            // constructor for that and throws without one.
            if (Raw == null)
                return Activator.CreateInstance<T>();

            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(Raw));
        }

        public void SetFrom(object item, Guid? operation = null, string tags = "_")
        {
            var json = JsonConvert.SerializeObject(item);
            
            // An Id that is already set is kept across repeated SetFrom calls. Otherwise it comes
            // from a public Guid property named Id on the item, or a new Guid when that property
            // is absent, is not a Guid, or is empty.
            if (Id == Guid.Empty)
            {
                var prop = item.GetType().GetProperties().Where(p => p.Name == "Id").FirstOrDefault();
                if (prop != null && prop.PropertyType == typeof(Guid))
                {
                    Id = (Guid)prop.GetValue(item);
                    if (Id == Guid.Empty)
                    {
                        Id = Guid.NewGuid();
                    }
                }
                else
                {
                    Id = Guid.NewGuid();
                }
            }
            DataType = item.GetType().FullName;
            Raw = Encoding.UTF8.GetBytes(json);

            if (operation != null)
                OperationId = operation.Value;

            // "_" means leave Tags unchanged, so an explicit null does clear Tags.
            if (tags != "_")
                Tags = tags;

            // Only the first SetFrom stamps the time; later calls keep it.
            if (RecordDate == DateTime.MinValue)
                RecordDate = DateTime.UtcNow;
        }
    }
}
