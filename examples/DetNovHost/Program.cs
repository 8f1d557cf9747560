using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TORDABEX.DetNovMonitor.Definitions;
using TORDABEX.DetNovMonitor.MonitorDetNov;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;

namespace DetNovHost
{
    /// <summary>
    /// Does the VMS's part for the DetNov plug-in: loads the panel items and their child items
    /// from items.json, creates the plug-in definition, starts its background plug-ins for the
    /// standalone environment, hands each trigger command typed ("MuteSounder", "ActivateSounder",
    /// "PSUMute" or "ResetDetNov", then the item's name) to the registered receivers, and closes
    /// them on "quit".
    /// </summary>
    public class Program
    {
        public class ItemEntry
        {
            public string Name;
            public string IPAddress;
            public int Port;
            public string RecordType;
            public int RecordNumber;
            public List<ItemEntry> Children = new List<ItemEntry>();
        }

        public static void Main()
        {
            var items = new List<Item>();
            foreach (ItemEntry entry in JsonConvert.DeserializeObject<List<ItemEntry>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "items.json"))))
            {
                var panel = new Item(new FQID(CommonDefinitions.DeviceItemKind, Guid.NewGuid()), entry.Name);
                panel.Properties[DetNovSettingsKey.IPAddress] = entry.IPAddress;
                panel.Properties[DetNovSettingsKey.Port] = entry.Port.ToString();
                Configuration.Instance.AddItem(panel);
                items.Add(panel);
                foreach (ItemEntry childEntry in entry.Children)
                {
                    var child = new Item(new FQID(CommonDefinitions.RecordKind[childEntry.RecordType], Guid.NewGuid()), childEntry.Name);
                    child.Properties[DetNovSettingsKey.RecordNumber] = childEntry.RecordNumber.ToString();
                    Configuration.Instance.AddItem(child, panel);
                }
            }

            var definition = new MonitorDetNovDefinition();
            definition.Init();
            List<BackgroundPlugin> started = definition.BackgroundPlugins.Where(b => b.TargetEnvironments.Contains(EnvironmentType.Standalone)).ToList();
            foreach (BackgroundPlugin plugin in started)
                plugin.Init();

            Console.WriteLine("Type a command and an item name (e.g. MuteSounder Panel A), or quit.");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                Item target = items.FirstOrDefault(i => words.Length > 1 && i.Name == words[1]) ?? items.First();
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand, words[0]) { RelatedFQID = target.FQID });
            }

            foreach (BackgroundPlugin plugin in started)
                plugin.Close();
            definition.Close();
        }
    }
}
