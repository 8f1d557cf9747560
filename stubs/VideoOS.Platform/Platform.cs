// Stand-in for the video management server's plug-in SDK (a host program that is not served
// here). It holds what the DetNov plug-in calls: items by kind and by parent, the host log,
// message receivers, and the messages (events, alarms, item states) that the plug-in sends, which
// it records and prints so that a run shows them. Its licence service always refuses.
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public enum EnvironmentType
    {
        Standalone,
        Service,
        Administration,
        SmartClient
    }

    /// <summary>
    /// Identifies an item: its kind and its own id.
    /// </summary>
    public class FQID
    {
        public FQID(Guid kind, Guid objectId)
        {
            Kind = kind;
            ObjectId = objectId;
        }

        public Guid Kind { get; }
        public Guid ObjectId { get; }

        public override string ToString()
        {
            return Kind + "/" + ObjectId;
        }
    }

    public class Item
    {
        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; }
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The property, or null when it is not set.
        /// </summary>
        public string GetProperty(string key)
        {
            return Properties.ContainsKey(key) ? Properties[key] : null;
        }

        public string GetProperty(string key, string defaultValue)
        {
            return Properties.ContainsKey(key) ? Properties[key] : defaultValue;
        }
    }

    /// <summary>
    /// The host's configuration: the items it loaded, each with its parent.
    /// </summary>
    public class Configuration
    {
        private readonly List<KeyValuePair<Item, Item>> _items = new List<KeyValuePair<Item, Item>>();

        public static Configuration Instance { get; } = new Configuration();

        public void AddItem(Item item, Item parent = null)
        {
            _items.Add(new KeyValuePair<Item, Item>(item, parent));
        }

        public void Clear()
        {
            _items.Clear();
        }

        public List<Item> GetItemsByKind(Guid kind)
        {
            return _items.Where(i => i.Key.FQID.Kind == kind).Select(i => i.Key).ToList();
        }

        /// <summary>
        /// The children of parent that are of the kind.
        /// </summary>
        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            return _items.Where(i => i.Value == parent && i.Key.FQID.Kind == kind).Select(i => i.Key).ToList();
        }
    }

    /// <summary>
    /// The host's log, its message receivers and the messages it was sent.
    /// </summary>
    public class EnvironmentManager
    {
        private readonly List<KeyValuePair<MessageIdFilter, MessageReceiver>> _receivers = new List<KeyValuePair<MessageIdFilter, MessageReceiver>>();

        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        /// <summary>
        /// Every message sent, in order.
        /// </summary>
        public List<Message> Sent { get; } = new List<Message>();

        public void Log(bool error, string location, string message)
        {
            Console.WriteLine($"[VMS {(error ? "ERROR" : "log")}] {location}: {message}");
        }

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            var registration = new KeyValuePair<MessageIdFilter, MessageReceiver>(filter, receiver);
            _receivers.Add(registration);
            return registration;
        }

        public void UnRegisterReceiver(object registration)
        {
            _receivers.Remove((KeyValuePair<MessageIdFilter, MessageReceiver>)registration);
        }

        /// <summary>
        /// Records the message and hands it to each receiver registered for its id.
        /// </summary>
        public void SendMessage(Message message)
        {
            lock (Sent)
                Sent.Add(message);
            Console.WriteLine($"[VMS message] {message.MessageId} {message.RelatedFQID}: {message.Data}");
            foreach (var receiver in _receivers.Where(r => r.Key.MessageId == message.MessageId).ToList())
                receiver.Value(message, message.RelatedFQID, null);
        }
    }

    /// <summary>
    /// The host's licence service; this stand-in has no licence to give.
    /// </summary>
    public class LicenseManager
    {
        public static LicenseManager Instance { get; } = new LicenseManager();

        public bool IsLicensed(Guid pluginId, out string reason)
        {
            reason = $"No licence for plug-in {pluginId} is installed on this server.";
            return false;
        }
    }

    /// <summary>
    /// What a plug-in gives the host: its id, its name and its background plug-ins.
    /// </summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public virtual List<BackgroundPlugin> BackgroundPlugins => new List<BackgroundPlugin>();
        public abstract void Init();
        public abstract void Close();
    }
}

namespace VideoOS.Platform.Background
{
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }
        public abstract void Init();
        public abstract void Close();
    }
}

namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public static class MessageId
    {
        public static class Control
        {
            public const string TriggerCommand = "Control.TriggerCommand";
        }

        public static class Server
        {
            public const string NewEventCommand = "Server.NewEventCommand";
            public const string NewAlarmCommand = "Server.NewAlarmCommand";
            public const string ChangeItemStateCommand = "Server.ChangeItemStateCommand";
        }
    }

    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
    }

    public class Message
    {
        public Message(string messageId, object data = null)
        {
            MessageId = messageId;
            Data = data;
        }

        public string MessageId { get; }
        public object Data { get; set; }
        public FQID RelatedFQID { get; set; }
    }

    /// <summary>
    /// An event or alarm for the host: its name, its text and the item it happened at.
    /// </summary>
    public class EventData
    {
        public string Name { get; set; }
        public string Message { get; set; }
        public FQID Source { get; set; }
        public string SourceName { get; set; }
        public DateTime Time { get; set; }

        public override string ToString()
        {
            return $"{Name} at {SourceName} ({Message})";
        }
    }
}
