// Stand-in for the TFS client libraries (not served here). Server items "$/a/b" are the files
// <folder>/a/b; each workspace keeps its local copies in <folder>/.workspaces/<name>; check-ins
// are listed in <folder>/.history.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum RecursionType
    {
        None
    }

    public enum ItemType
    {
        Any
    }

    public enum Resolution
    {
        None,
        AcceptYours
    }

    public class VersionControlServer
    {
        internal readonly string Folder;

        internal VersionControlServer(string folder, string user)
        {
            Folder = folder;
            AuthorizedUser = user;
        }

        public string AuthorizedUser { get; }

        internal string LocalPathOf(string serverItem)
        {
            return Path.Combine(Folder, serverItem.TrimStart('$').Trim('/'));
        }

        public bool ServerItemExists(string path, ItemType itemType)
        {
            string local = LocalPathOf(path);
            return File.Exists(local) || Directory.Exists(local);
        }

        public ItemSet GetItems(string path, RecursionType recursion)
        {
            return new ItemSet { Items = File.Exists(LocalPathOf(path)) ? new[] { new Item(this, path) } : new Item[0] };
        }

        public Workspace GetWorkspace(string name, string owner)
        {
            Workspace workspace = new Workspace(this, name);
            if (!Directory.Exists(workspace.Root))
                throw new InvalidOperationException($"No workspace {name} for {owner} on this server.");
            return workspace;
        }

        public Workspace CreateWorkspace(string name)
        {
            Workspace workspace = new Workspace(this, name);
            Directory.CreateDirectory(workspace.Root);
            return workspace;
        }
    }

    public class ItemSet
    {
        public Item[] Items { get; set; }
    }

    public class Item
    {
        private readonly VersionControlServer _server;

        internal Item(VersionControlServer server, string serverItem)
        {
            _server = server;
            ServerItem = serverItem;
        }

        public string ServerItem { get; }

        public Stream DownloadFile()
        {
            return new MemoryStream(File.ReadAllBytes(_server.LocalPathOf(ServerItem)));
        }
    }

    public class PendingChange
    {
        public string ServerItem { get; internal set; }
        public string LocalItem { get; internal set; }
        internal bool IsAdd;
        /// <summary>
        /// The content this workspace last had of the item; null when it never had it.
        /// </summary>
        internal string BaseContent;
    }

    public class Conflict
    {
        public Resolution Resolution { get; set; }
        internal PendingChange Change;
    }

    public class Workspace
    {
        private readonly VersionControlServer _server;
        private readonly Dictionary<string, string> _mappings = new Dictionary<string, string>();
        private readonly List<PendingChange> _pending = new List<PendingChange>();
        private readonly List<Conflict> _resolved = new List<Conflict>();

        internal Workspace(VersionControlServer server, string name)
        {
            _server = server;
            Root = Path.Combine(server.Folder, ".workspaces", name);
        }

        internal string Root { get; }

        public string TryGetLocalItemForServerItem(string serverItem)
        {
            string local = _mappings.ContainsKey(serverItem) ? _mappings[serverItem] : Path.Combine(Root, serverItem.TrimStart('$').Trim('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            return local;
        }

        public void Map(string serverItem, string localItem)
        {
            _mappings[serverItem] = localItem;
        }

        public int PendAdd(string localItem)
        {
            _pending.Add(new PendingChange { LocalItem = localItem, ServerItem = ServerItemOf(localItem), IsAdd = true });
            return 1;
        }

        public int PendEdit(string localItem)
        {
            _pending.Add(new PendingChange { LocalItem = localItem, ServerItem = ServerItemOf(localItem), BaseContent = File.Exists(localItem) ? File.ReadAllText(localItem) : null });
            return 1;
        }

        /// <summary>
        /// A pending change conflicts when the server item changed since this workspace last had it,
        /// or when an add finds the item already on the server.
        /// </summary>
        public Conflict[] QueryConflicts(string[] paths, bool recursive)
        {
            return _pending
                .Where(p => paths.Contains(p.LocalItem) && _resolved.All(r => r.Change != p) && InConflict(p))
                .Select(p => new Conflict { Change = p })
                .ToArray();
        }

        public void ResolveConflict(Conflict conflict)
        {
            if (conflict.Resolution == Resolution.AcceptYours)
                _resolved.Add(conflict);
        }

        public PendingChange[] GetPendingChanges()
        {
            return _pending.ToArray();
        }

        public int CheckIn(PendingChange[] changes, string comment)
        {
            if (changes.Any(c => _resolved.All(r => r.Change != c) && InConflict(c)))
                throw new InvalidOperationException("Resolve the conflicts before checking in.");

            string history = Path.Combine(_server.Folder, ".history");
            int changeset = File.Exists(history) ? File.ReadAllLines(history).Length + 1 : 1;
            foreach (PendingChange change in changes)
            {
                string target = _server.LocalPathOf(change.ServerItem);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(change.LocalItem, target, true);
                File.AppendAllText(history, $"{changeset}\t{_server.AuthorizedUser}\t{change.ServerItem}\t{comment}{Environment.NewLine}");
                _pending.Remove(change);
            }
            return changeset;
        }

        private string ServerItemOf(string localItem)
        {
            string mapped = _mappings.FirstOrDefault(m => m.Value == localItem).Key;
            return mapped ?? "$/" + localItem.Substring(Root.Length).Replace('\\', '/').Trim('/');
        }

        private bool InConflict(PendingChange change)
        {
            string serverFile = _server.LocalPathOf(change.ServerItem);
            if (change.IsAdd)
                return File.Exists(serverFile);
            return change.BaseContent != null && File.ReadAllText(serverFile) != change.BaseContent;
        }
    }
}
