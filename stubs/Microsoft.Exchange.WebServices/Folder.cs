// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: folders, their
// ids and the paged views. A folder is a directory of the mailbox's folder in the store; FindFolders lists its
// sub-directories and FindItems its item files, paged and filtered as the real service does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName
    {
        Calendar, Contacts, DeletedItems, Drafts, Inbox, Journal, Notes, Outbox, SentItems, Tasks, MsgFolderRoot,
        PublicFoldersRoot, Root, JunkEmail, SearchFolders, VoiceMail, RecoverableItemsRoot, RecoverableItemsDeletions,
        RecoverableItemsVersions, RecoverableItemsPurges, ArchiveRoot, ArchiveMsgFolderRoot, ArchiveDeletedItems,
        ArchiveRecoverableItemsRoot, ArchiveRecoverableItemsDeletions, ArchiveRecoverableItemsVersions,
        ArchiveRecoverableItemsPurges, SyncIssues, Conflicts, LocalFailures, ServerFailures, RecipientCache,
        QuickContacts, ConversationHistory, ToDoSearch,
    }

    public enum FolderTraversal { Shallow, Deep, SoftDeleted }
    public enum ItemTraversal { Shallow, SoftDeleted, Associated }
    public enum OffsetBasePoint { Beginning, End }
    public enum SortDirection { Ascending, Descending }

    #region Ids

    public abstract partial class ServiceId
    {
        internal ServiceId(string p_strUniqueId)
        {
            UniqueId = p_strUniqueId;
        }

        public string UniqueId { get; private set; }

        public bool IsValid { get { return !string.IsNullOrEmpty(UniqueId); } }

        public override string ToString()
        {
            return UniqueId ?? string.Empty;
        }

        public override bool Equals(object obj)
        {
            ServiceId l_objOther = obj as ServiceId;
            return l_objOther != null && l_objOther.GetType() == GetType() && string.Equals(l_objOther.ToString(), ToString(), StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }

    public partial class FolderId : ServiceId
    {
        public FolderId(string uniqueId)
            : base(uniqueId)
        {
        }

        public FolderId(WellKnownFolderName folderName)
            : base(null)
        {
            FolderName = folderName;
        }

        public WellKnownFolderName? FolderName { get; private set; }

        public override string ToString()
        {
            return FolderName.HasValue ? FolderName.Value.ToString() : base.ToString();
        }

        public static implicit operator FolderId(WellKnownFolderName folderName)
        {
            return new FolderId(folderName);
        }

        public static implicit operator FolderId(string uniqueId)
        {
            return new FolderId(uniqueId);
        }
    }

    public partial class ItemId : ServiceId
    {
        public ItemId(string uniqueId)
            : base(uniqueId)
        {
        }

        public static implicit operator ItemId(string uniqueId)
        {
            return new ItemId(uniqueId);
        }
    }

    public partial class ConversationId : ServiceId
    {
        public ConversationId(string uniqueId)
            : base(uniqueId)
        {
        }
    }

    #endregion

    #region Views

    public abstract partial class ViewBase
    {
        public PropertySet PropertySet { get; set; }
    }

    public abstract partial class PagedView : ViewBase
    {
        internal const int MAX_ENTRIES = 1000;
        private int m_iPageSize;
        private int m_iOffset;

        internal PagedView(int p_iPageSize, int p_iOffset, OffsetBasePoint p_objBasePoint)
        {
            PageSize = p_iPageSize;
            Offset = p_iOffset;
            OffsetBasePoint = p_objBasePoint;
        }

        public int PageSize
        {
            get { return m_iPageSize; }
            set
            {
                if (value <= 0)
                    throw new ArgumentException("The value must be greater than 0.");
                m_iPageSize = value;
            }
        }

        public int Offset
        {
            get { return m_iOffset; }
            set
            {
                if (value < 0)
                    throw new ArgumentException("The offset must be greater than 0.");
                m_iOffset = value;
            }
        }

        public OffsetBasePoint OffsetBasePoint { get; set; }

        /// <summary>Cuts one page from the whole list, as the server does; tells whether more are left.</summary>
        internal List<T> Page<T>(List<T> p_objAll, out bool p_blMore, out int? p_iNextOffset)
        {
            // Office 365 returns at most 1000 entries a request, whatever the page size asked
            int l_iPageSize = Math.Min(PageSize, MAX_ENTRIES);
            List<T> l_objPage;
            if (OffsetBasePoint == OffsetBasePoint.Beginning)
            {
                l_objPage = p_objAll.Skip(Offset).Take(l_iPageSize).ToList();
                p_blMore = Offset + l_objPage.Count < p_objAll.Count;
                p_iNextOffset = p_blMore ? (int?)(Offset + l_objPage.Count) : null;
            }
            else
            {
                int l_iEnd = Math.Max(0, p_objAll.Count - Offset);
                int l_iStart = Math.Max(0, l_iEnd - l_iPageSize);
                l_objPage = p_objAll.Skip(l_iStart).Take(l_iEnd - l_iStart).ToList();
                p_blMore = l_iStart > 0;
                p_iNextOffset = p_blMore ? (int?)(Offset + l_objPage.Count) : null;
            }
            return l_objPage;
        }
    }

    public partial class FolderView : PagedView
    {
        public FolderView(int pageSize) : this(pageSize, 0, OffsetBasePoint.Beginning) { }
        public FolderView(int pageSize, int offset) : this(pageSize, offset, OffsetBasePoint.Beginning) { }
        public FolderView(int pageSize, int offset, OffsetBasePoint offsetBasePoint) : base(pageSize, offset, offsetBasePoint) { }

        public FolderTraversal Traversal { get; set; }
    }

    public partial class OrderByCollection : IEnumerable<KeyValuePair<PropertyDefinitionBase, SortDirection>>
    {
        internal readonly List<KeyValuePair<PropertyDefinitionBase, SortDirection>> m_objOrder = new List<KeyValuePair<PropertyDefinitionBase, SortDirection>>();

        public int Count { get { return m_objOrder.Count; } }

        /// <summary>
        /// A property that is already in the collection is simply added again in this stub, while
        /// the library's Add throws ServiceLocalException for a duplicate property.
        /// </summary>
        public void Add(PropertyDefinitionBase propertyDefinition, SortDirection sortDirection)
        {
            m_objOrder.Add(new KeyValuePair<PropertyDefinitionBase, SortDirection>(propertyDefinition, sortDirection));
        }

        public void Clear()
        {
            m_objOrder.Clear();
        }

        public IEnumerator<KeyValuePair<PropertyDefinitionBase, SortDirection>> GetEnumerator() { return m_objOrder.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objOrder.GetEnumerator(); }
    }

    public partial class ItemView : PagedView
    {
        public ItemView(int pageSize) : this(pageSize, 0, OffsetBasePoint.Beginning) { }
        public ItemView(int pageSize, int offset) : this(pageSize, offset, OffsetBasePoint.Beginning) { }
        public ItemView(int pageSize, int offset, OffsetBasePoint offsetBasePoint) : base(pageSize, offset, offsetBasePoint) { }

        public ItemTraversal Traversal { get; set; }
        public OrderByCollection OrderBy { get; } = new OrderByCollection();
    }

    public partial class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(List<Folder> p_objFolders, int p_iTotal, bool p_blMore, int? p_iNextOffset)
        {
            Folders = new Collection<Folder>(p_objFolders);
            TotalCount = p_iTotal;
            MoreAvailable = p_blMore;
            NextPageOffset = p_iNextOffset;
        }

        public Collection<Folder> Folders { get; private set; }
        public int TotalCount { get; private set; }
        public bool MoreAvailable { get; private set; }
        public int? NextPageOffset { get; private set; }

        public IEnumerator<Folder> GetEnumerator() { return Folders.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Folders.GetEnumerator(); }
    }

    public partial class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        internal FindItemsResults(List<TItem> p_objItems, int p_iTotal, bool p_blMore, int? p_iNextOffset)
        {
            Items = new Collection<TItem>(p_objItems);
            TotalCount = p_iTotal;
            MoreAvailable = p_blMore;
            NextPageOffset = p_iNextOffset;
        }

        public Collection<TItem> Items { get; private set; }
        public int TotalCount { get; private set; }
        public bool MoreAvailable { get; private set; }
        public int? NextPageOffset { get; private set; }

        public IEnumerator<TItem> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
    }

    #endregion

    public partial class Folder : ServiceObject
    {
        #region Fields

        internal string m_strMailbox;
        internal string m_strMailboxPath;
        /// <summary>Path relative to the mailbox folder with '/' ("" = top of information store, "#root" = root).</summary>
        internal string m_strRelPath;

        #endregion

        public Folder(ExchangeService service)
            : base(service)
        {
        }

        #region Properties

        public FolderId Id { get { return Get<FolderId>(FolderSchema.Id); } }
        public FolderId ParentFolderId { get { return Get<FolderId>(FolderSchema.ParentFolderId); } }
        public int ChildFolderCount { get { return Get<int>(FolderSchema.ChildFolderCount); } }
        public string FolderClass { get { return Get<string>(FolderSchema.FolderClass); } set { Set(FolderSchema.FolderClass, value); } }
        public int TotalCount { get { return Get<int>(FolderSchema.TotalCount); } }
        public int UnreadCount { get { return Get<int>(FolderSchema.UnreadCount); } }

        /// <summary>The name shown; the callers may rename the object locally (it is never saved).</summary>
        public string DisplayName { get { return Get<string>(FolderSchema.DisplayName); } set { Set(FolderSchema.DisplayName, value); } }

        /// <summary>
        /// This stub returns a new empty collection on every read, so no extended property is ever
        /// loaded and anything added to it is lost; the library returns the folder's own
        /// collection, filled from the properties that were loaded.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties { get { return new ExtendedPropertyCollection(); } }

        internal string FullPath { get { return MailboxStore.FolderFullPath(m_strMailboxPath, m_strRelPath); } }

        #endregion

        #region Bind

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            return Bind(service, new FolderId(name), PropertySet.FirstClassProperties);
        }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name, PropertySet propertySet)
        {
            return Bind(service, new FolderId(name), propertySet);
        }

        public static Folder Bind(ExchangeService service, FolderId id)
        {
            return Bind(service, id, PropertySet.FirstClassProperties);
        }

        public static Folder Bind(ExchangeService service, FolderId id, PropertySet propertySet)
        {
            if (service == null)
                throw new ArgumentNullException("service");
            if (id == null)
                throw new ArgumentNullException("id");
            string l_strMailboxPath;
            string l_strMailbox = service.ResolveMailbox(out l_strMailboxPath);
            string l_strRelPath;
            if (id.FolderName.HasValue)
            {
                if (id.FolderName.Value.ToString().StartsWith("Archive"))
                    service.CheckVersion(ExchangeVersion.Exchange2010_SP1, "WellKnownFolderName value " + id.FolderName.Value);
                l_strRelPath = WellKnownPath(l_strMailboxPath, id.FolderName.Value);
            }
            else
            {
                string l_strKind, l_strIdMailbox;
                if (!MailboxStore.ParseId(id.UniqueId, out l_strKind, out l_strIdMailbox, out l_strRelPath) || l_strKind != "F")
                    throw new ServiceResponseException(ServiceError.ErrorInvalidIdMalformed, "Id is malformed.");
                if (!l_strIdMailbox.Equals(l_strMailbox, StringComparison.OrdinalIgnoreCase))
                    throw new ServiceResponseException(ServiceError.ErrorAccessDenied, "Access is denied. Check credentials and try again.");
            }
            if (l_strRelPath == null || (l_strRelPath != MailboxStore.ROOT_PATH && !Directory.Exists(MailboxStore.FolderFullPath(l_strMailboxPath, l_strRelPath))))
                throw new ServiceResponseException(ServiceError.ErrorFolderNotFound, "The specified folder could not be found in the store.");
            return Create(service, l_strMailbox, l_strMailboxPath, l_strRelPath, propertySet ?? PropertySet.FirstClassProperties);
        }

        /// <summary>The store path of a well-known folder, or null when the mailbox has none.</summary>
        private static string WellKnownPath(string p_strMailboxPath, WellKnownFolderName p_objName)
        {
            switch (p_objName)
            {
                case WellKnownFolderName.Root: return MailboxStore.ROOT_PATH;
                case WellKnownFolderName.MsgFolderRoot: return "";
                case WellKnownFolderName.ArchiveRoot:
                case WellKnownFolderName.ArchiveMsgFolderRoot: return MailboxStore.ARCHIVE_DIR;
                case WellKnownFolderName.ArchiveDeletedItems: return MailboxStore.ARCHIVE_DIR + "/Deleted Items";
            }
            string l_strName;
            switch (p_objName)
            {
                case WellKnownFolderName.SentItems: l_strName = "Sent Items"; break;
                case WellKnownFolderName.DeletedItems: l_strName = "Deleted Items"; break;
                case WellKnownFolderName.JunkEmail: l_strName = "Junk Email"; break;
                case WellKnownFolderName.ConversationHistory: l_strName = "Conversation History"; break;
                default: l_strName = p_objName.ToString(); break;
            }
            string l_strDir = Directory.GetDirectories(p_strMailboxPath).FirstOrDefault(d => Path.GetFileName(d).Equals(l_strName, StringComparison.OrdinalIgnoreCase));
            return l_strDir == null ? null : Path.GetFileName(l_strDir);
        }

        internal static Folder Create(ExchangeService p_objService, string p_strMailbox, string p_strMailboxPath, string p_strRelPath, PropertySet p_objPropertySet)
        {
            Folder l_objFolder;
            string l_strClass = MailboxStore.FolderClassOf(p_strMailboxPath, p_strRelPath);
            switch (l_strClass)
            {
                case "IPF.Appointment": l_objFolder = new CalendarFolder(p_objService); break;
                case "IPF.Contact": l_objFolder = new ContactsFolder(p_objService); break;
                case "IPF.Task": l_objFolder = new TasksFolder(p_objService); break;
                default: l_objFolder = new Folder(p_objService); break;
            }
            l_objFolder.m_strMailbox = p_strMailbox;
            l_objFolder.m_strMailboxPath = p_strMailboxPath;
            l_objFolder.m_strRelPath = p_strRelPath;
            l_objFolder.Reload(p_objPropertySet);
            return l_objFolder;
        }

        internal override void Reload(PropertySet p_objPropertySet)
        {
            m_objBag.Clear();
            m_objLoaded.Clear();
            string l_strDisplayName;
            string l_strParent = null;
            if (m_strRelPath == MailboxStore.ROOT_PATH)
                l_strDisplayName = "Root";
            else if (m_strRelPath.Length == 0 || m_strRelPath == MailboxStore.ARCHIVE_DIR)
            {
                l_strDisplayName = "Top of Information Store";
                if (m_strRelPath.Length == 0)
                    l_strParent = MailboxStore.ROOT_PATH;
            }
            else
            {
                int l_iSlash = m_strRelPath.LastIndexOf('/');
                l_strDisplayName = m_strRelPath.Substring(l_iSlash + 1);
                l_strParent = l_iSlash < 0 ? "" : m_strRelPath.Substring(0, l_iSlash);
            }
            List<string> l_objChildren = ChildPaths();
            List<string> l_objFiles = m_strRelPath == MailboxStore.ROOT_PATH ? new List<string>() : MailboxStore.ItemFiles(FullPath);
            m_objBag[FolderSchema.Id.Key] = new FolderId(MailboxStore.MakeId("F", m_strMailbox, m_strRelPath));
            if (l_strParent != null)
                m_objBag[FolderSchema.ParentFolderId.Key] = new FolderId(MailboxStore.MakeId("F", m_strMailbox, l_strParent));
            m_objBag[FolderSchema.DisplayName.Key] = l_strDisplayName;
            m_objBag[FolderSchema.FolderClass.Key] = MailboxStore.FolderClassOf(m_strMailboxPath, m_strRelPath);
            m_objBag[FolderSchema.ChildFolderCount.Key] = l_objChildren.Count;
            m_objBag[FolderSchema.TotalCount.Key] = l_objFiles.Count;
            m_objBag[FolderSchema.UnreadCount.Key] = l_objFiles.Count(MailboxStore.IsUnread);
            MarkLoaded(p_objPropertySet);
        }

        /// <summary>Relative paths of the visible sub-folders.</summary>
        internal List<string> ChildPaths()
        {
            // The root lists only the top of the information store here, while the service's root
            // folder also holds other system folders beside it.
            if (m_strRelPath == MailboxStore.ROOT_PATH)
                return new List<string> { "" };
            List<string> l_objChildren = new List<string>();
            foreach (string l_strDir in Directory.GetDirectories(FullPath).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                if (!MailboxStore.IsVisibleFolder(l_strDir))
                    continue;
                string l_strName = Path.GetFileName(l_strDir);
                l_objChildren.Add(m_strRelPath.Length == 0 ? l_strName : m_strRelPath + "/" + l_strName);
            }
            return l_objChildren;
        }

        #endregion

        #region FindFolders

        public FindFoldersResults FindFolders(FolderView view)
        {
            return FindFolders((SearchFilter)null, view);
        }

        public FindFoldersResults FindFolders(SearchFilter searchFilter, FolderView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            // every request goes to the server: check the access again
            string l_strMailboxPath;
            m_objService.ResolveMailbox(out l_strMailboxPath);
            if (m_strRelPath != MailboxStore.ROOT_PATH && !Directory.Exists(FullPath))
                throw new ServiceResponseException(ServiceError.ErrorFolderNotFound, "The specified folder could not be found in the store.");

            List<Folder> l_objAll = new List<Folder>();
            // A SoftDeleted traversal walks the folder like a shallow one in this stub, so it
            // lists the live child folders; the service returns the soft-deleted folders for that
            // traversal instead.
            CollectFolders(this, view.Traversal == FolderTraversal.Deep, view.PropertySet ?? PropertySet.FirstClassProperties, l_objAll);
            if (searchFilter != null)
                l_objAll = l_objAll.Where(f => searchFilter.Matches(f)).ToList();
            bool l_blMore;
            int? l_iNext;
            List<Folder> l_objPage = view.Page(l_objAll, out l_blMore, out l_iNext);
            return new FindFoldersResults(l_objPage, l_objAll.Count, l_blMore, l_iNext);
        }

        private static void CollectFolders(Folder p_objParent, bool p_blDeep, PropertySet p_objPropertySet, List<Folder> p_objResult)
        {
            foreach (string l_strChild in p_objParent.ChildPaths())
            {
                Folder l_objChild = Create(p_objParent.m_objService, p_objParent.m_strMailbox, p_objParent.m_strMailboxPath, l_strChild, p_objPropertySet);
                p_objResult.Add(l_objChild);
                if (p_blDeep)
                    CollectFolders(l_objChild, true, p_objPropertySet, p_objResult);
            }
        }

        #endregion

        #region FindItems

        public FindItemsResults<Item> FindItems(ItemView view)
        {
            return FindItems((SearchFilter)null, view);
        }

        public FindItemsResults<Item> FindItems(SearchFilter searchFilter, ItemView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            string l_strMailboxPath;
            m_objService.ResolveMailbox(out l_strMailboxPath);
            if (m_strRelPath != MailboxStore.ROOT_PATH && !Directory.Exists(FullPath))
                throw new ServiceResponseException(ServiceError.ErrorFolderNotFound, "The specified folder could not be found in the store.");

            m_objService.CheckVersion(view.PropertySet);
            List<Item> l_objAll = new List<Item>();
            // Only a shallow traversal reads item files here, so a SoftDeleted or Associated view
            // always gives an empty result; the service returns the soft-deleted or associated
            // (folder-associated) items for those traversals.
            if (m_strRelPath != MailboxStore.ROOT_PATH && view.Traversal == ItemTraversal.Shallow)
            {
                PropertySet l_objPropertySet = view.PropertySet ?? PropertySet.FirstClassProperties;
                foreach (string l_strFile in MailboxStore.ItemFiles(FullPath))
                {
                    Item l_objItem = ItemReader.Read(m_objService, m_strMailbox, m_strMailboxPath, RelPathOf(l_strFile), l_objPropertySet);
                    if (l_objItem != null)
                        l_objAll.Add(l_objItem);
                }
            }
            if (searchFilter != null)
                l_objAll = l_objAll.Where(i => searchFilter.Matches(i)).ToList();
            l_objAll = Sort(l_objAll, view.OrderBy);
            bool l_blMore;
            int? l_iNext;
            List<Item> l_objPage = view.Page(l_objAll, out l_blMore, out l_iNext);
            return new FindItemsResults<Item>(l_objPage, l_objAll.Count, l_blMore, l_iNext);
        }

        private string RelPathOf(string p_strFile)
        {
            string l_strName = Path.GetFileName(p_strFile);
            return m_strRelPath.Length == 0 ? l_strName : m_strRelPath + "/" + l_strName;
        }

        /// <summary>The server's order: as asked, else newest received first.</summary>
        private static List<Item> Sort(List<Item> p_objItems, OrderByCollection p_objOrder)
        {
            if (p_objOrder == null || p_objOrder.Count == 0)
                return p_objItems.OrderByDescending(i => i.RawValue(ItemSchema.DateTimeReceived) as DateTime? ?? DateTime.MinValue)
                                 .ThenBy(i => i.m_strRelPath, StringComparer.Ordinal).ToList();
            IOrderedEnumerable<Item> l_objSorted = null;
            IComparer<object> l_objComparer = Comparer<object>.Create((a, b) =>
            {
                if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
                if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
                return string.Compare(SearchFilter.PropertyText(a), SearchFilter.PropertyText(b), StringComparison.OrdinalIgnoreCase);
            });
            foreach (KeyValuePair<PropertyDefinitionBase, SortDirection> l_objKey in p_objOrder)
            {
                PropertyDefinitionBase l_objProperty = l_objKey.Key;
                Func<Item, object> l_objSelector = i => i.RawValue(l_objProperty);
                if (l_objSorted == null)
                    l_objSorted = l_objKey.Value == SortDirection.Ascending ? p_objItems.OrderBy(l_objSelector, l_objComparer) : p_objItems.OrderByDescending(l_objSelector, l_objComparer);
                else
                    l_objSorted = l_objKey.Value == SortDirection.Ascending ? l_objSorted.ThenBy(l_objSelector, l_objComparer) : l_objSorted.ThenByDescending(l_objSelector, l_objComparer);
            }
            return l_objSorted.ToList();
        }

        #endregion
    }

    public partial class CalendarFolder : Folder
    {
        public CalendarFolder(ExchangeService service) : base(service) { }
    }

    public partial class ContactsFolder : Folder
    {
        public ContactsFolder(ExchangeService service) : base(service) { }
    }

    public partial class TasksFolder : Folder
    {
        public TasksFolder(ExchangeService service) : base(service) { }
    }
}
