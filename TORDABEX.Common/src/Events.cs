/*
 * Holds tag-string helpers and small lists that load from and save to JSON files. Fileable keeps a
 * whole list in memory, reading it through Globals on load and writing it back only when Save is
 * called. Literals and LocalData build lookups and updates on that list, for texts by culture and
 * for Archetype items matched against a prototype.
 */
namespace TORDABEX.Common
{
    using TORDABEX.Common.Entities;
    using Notifications = TORDABEX.Common.Entities.Notifications;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Tags are words in one space-separated string; the alarm tags come from Globals.EnumTag over
    /// the alarm states.
    /// </summary>
    public static class Tags
    {
        public static string AlarmNew = Globals.EnumTag(Notifications.AlarmState.AlarmNew);
        public static string AlarmInProgress = Globals.EnumTag(Notifications.AlarmState.InProgress);
        public static string AlarmSilenced = Globals.EnumTag(Notifications.AlarmState.NewSilenced);
        public static string AlarmDiscarded = Globals.EnumTag(Notifications.AlarmState.Discarded);
        public static string AlarmArchived = Globals.EnumTag(Notifications.AlarmState.Archived);
        public static string AlarmHistorified = Globals.EnumTag(Notifications.AlarmState.Historified);
        public static string AlarmUnattended = "Unattended";
        public static string ViderRender = "videorender";
        public static string Extralizer = "extralizer";
        public static string BotWorks = "BotWorks";

        /// <summary>
        /// Joins with single spaces and trims only the ends, so Set("a", "", "b") gives "a  b" with
        /// two spaces.
        /// </summary>
        public static string Set(params string[] tags)
        {
            return string.Join(" ", tags).Trim();
        }
        /// <summary>
        /// Each pass splits on spaces, drops exact, case-sensitive matches of the trimmed tag and
        /// rejoins with single spaces, so Remove("a  b c", "b ") gives "a c"; a null source throws.
        /// </summary>
        public static string Remove(string source, params string[] tags)
        {
            foreach (string t in tags)
            {
                source = string.Join(" ", source.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(s => s != t.Trim()));
            }
            return source;
        }

    }
    /// <summary>
    /// A List filled from its constructor arguments in the given order.
    /// </summary>
    public class Listable<T> : List<T>
    {
        public Listable(params T[] items) : base()
        {
            base.AddRange(items);
        }

    }
    public class Fileable<T>
    {
        public string FileName = "";
        public List<T> Items = new List<T>();
        /// <summary>
        /// A missing file is created on the first load, and a store whose file can't be created
        /// starts empty; a file that exists but can't be read throws, so that a later Save can't
        /// overwrite what it holds.
        /// </summary>
        public Fileable(string jsonfile, bool relativefile = false)
        {
            // If resolving the relative path throws, FileName stays empty, Reload fails, and the
            // store starts empty without a file.
            try
            {
                if (relativefile)
                    FileName = Globals.RelativeFile(jsonfile);
                else
                    FileName = jsonfile;
            }
            catch { }
            if (!Reload() && File.Exists(FileName))
                throw new InvalidDataException($"{FileName} can't be read as a list of {typeof(T).Name}.");
        }
        /// <summary>
        /// Overwrites the file with the whole Items list, so entries in the file but not in Items
        /// are lost.
        /// </summary>
        public void Save()
        {
            string json = Globals.JsonFrom(Items);
            File.WriteAllText(FileName, json);
        }
        /// <summary>
        /// Replaces Items with the file's contents, dropping unsaved changes; on any failure it
        /// returns false and Items keeps what it held.
        /// </summary>
        public bool Reload()
        {
            try
            {
                // A missing file is first written from the current Items, so the read that follows
                // gets them back.
                if (!File.Exists(FileName))
                    Save();

                string json = File.ReadAllText(FileName);
                Items = Globals.JsonListOf<T>(json);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
    public class Literals : Fileable<Literal>
    {
        /// <summary>
        /// Cultures for Set; Get matches against CurrentCulture by culture name.
        /// </summary>
        public static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-GB");
        public static readonly CultureInfo Español = CultureInfo.GetCultureInfo("es-ES");
        public static readonly CultureInfo French = CultureInfo.GetCultureInfo("fr-FR");
        public static readonly CultureInfo Euskara = CultureInfo.GetCultureInfo("eu-ES");
        public static readonly CultureInfo Catala = CultureInfo.GetCultureInfo("ca-ES");
        /// <summary>
        /// The path is used as given, not resolved as relative.
        /// </summary>
        public Literals(string filename) : base(filename)
        {

        }
        public string Get(string keybase)
        {
            // Matches the current culture's exact name, so an "es-ES" entry is not found under
            // "es", and the key ignoring case; with no match the key comes back, so Get("Save")
            // gives "Save".
            Literal lit = Items.Where(q => q.Culture.Name == CultureInfo.CurrentCulture.Name && q.KeyBase.ToLower() == keybase.ToLower()).FirstOrDefault();
            return lit != null ? lit.Value : keybase;
        }
        /// <summary>
        /// Changes only Items in memory until Save. With the key case-sensitive here but not in
        /// Get, "Save" and "save" become two entries and Get returns whichever comes first.
        /// </summary>
        public void Set(string keybase, CultureInfo culture, string value)
        {
            // The match is case-sensitive on the key.
            Literal lit = Items.Where(q => q.Culture.Name == culture.Name && q.KeyBase == keybase).FirstOrDefault();
            if (lit != null)
                lit.Value = value;
            else
                Items.Add(new Literal { Value = value, Culture = culture, KeyBase = keybase });
        }
    }
    [Serializable]
    public class Literal
    {
        public string KeyBase;
        public string Value;
        public CultureInfo Culture;
    }

    public class LocalData : Fileable<Archetype>
    {
        public LocalData(string filename) : base(filename)
        {

        }
        /// <summary>
        /// Matching is left to Archetype.Matches; the new list holds the stored items themselves,
        /// so changes to them change the store.
        /// </summary>
        public List<Archetype> Get(Archetype proto)
        {
            return Items.Where(q => q.Matches(proto)).ToList();
        }
        /// <summary>
        /// The first stored item with the same Id is removed and the new item appended at the end,
        /// so list order changes.
        /// </summary>
        public void Set(Archetype item)
        {
            Archetype lit = Items.Where(q => q.Id == item.Id).FirstOrDefault();
            if (lit != null)
                Items.Remove(lit);

            Items.Add(item);
        }
        /// <summary>
        /// Applies SetByPath to every item Get returns, in memory only.
        /// </summary>
        public void Set(Archetype proto, string path, object item)
        {
            foreach (var istoset in Get(proto))
                istoset.SetByPath(path, item);
        }
    }
}
