// Stand-in for Redemption (Outlook's COM library): folders, the folder collection and the item collection of
// a store file (format described at the top of RDOSession.cs). Only the members the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Redemption
{
    /// <summary>A folder of a store.</summary>
    public class RDOFolder
    {
        internal readonly RDOPstStore m_objStore;
        internal readonly RDOFolder m_objParent;
        internal readonly string m_strClass;
        internal readonly List<RDOFolder> m_lstSubFolders = new List<RDOFolder>();
        internal readonly List<RDOMail> m_lstItems = new List<RDOMail>();

        internal RDOFolder(RDOPstStore p_objStore, RDOFolder p_objParent, string p_strName, string p_strClass)
        {
            m_objStore = p_objStore;
            m_objParent = p_objParent;
            Name = p_strName;
            m_strClass = p_strClass;
        }

        public string Name { get; private set; }

        public RDOItems Items { get { return new RDOItems(this, m_lstItems); } }

        public RDOFolders Folders { get { return new RDOFolders(this); } }

        /// <summary>The kind of item the folder holds, from its class.</summary>
        public rdoItemType DefaultItemType
        {
            get
            {
                switch (m_strClass)
                {
                    case "IPF.Appointment": return rdoItemType.olAppointmentItem;
                    case "IPF.Contact": return rdoItemType.olContactItem;
                    case "IPF.Task": return rdoItemType.olTaskItem;
                    case "IPF.Journal": return rdoItemType.olJournalItem;
                    case "IPF.StickyNote": return rdoItemType.olNoteItem;
                    default: return rdoItemType.olMailItem;
                }
            }
        }

        /// <summary>Path below the IPM root, e.g. \Inbox\Sub (the root itself is "\"); "%", "\" and "|" in names as %25, %5C, %7C.</summary>
        internal string FolderPath
        {
            get { return m_objParent == null ? "\\" : (m_objParent.m_objParent == null ? "" : m_objParent.FolderPath) + "\\" + Name.Replace("%", "%25").Replace("\\", "%5C").Replace("|", "%7C").Replace("\n", " "); }
        }

        internal RDOFolder FindSubFolder(string p_strName)
        {
            foreach (RDOFolder objFolder in m_lstSubFolders)
                if (string.Equals(objFolder.Name, p_strName, StringComparison.OrdinalIgnoreCase))
                    return objFolder;
            return null;
        }

        internal RDOFolder AddSubFolder(string p_strName, string p_strClass, bool p_blnWrite = true)
        {
            RDOFolder objFolder = new RDOFolder(m_objStore, this, p_strName, p_strClass);
            if (p_blnWrite)
                m_objStore.Append("FOLDER " + objFolder.FolderPath + " | " + p_strClass + "\n");
            m_lstSubFolders.Add(objFolder);
            return objFolder;
        }
    }

    /// <summary>The sub-folders of a folder.</summary>
    public class RDOFolders : IEnumerable
    {
        private readonly RDOFolder m_objOwner;

        internal RDOFolders(RDOFolder p_objOwner) { m_objOwner = p_objOwner; }

        /// <summary>Makes a sub-folder; throws (MAPI_E_COLLISION) when one of that name exists.</summary>
        public RDOFolder Add(string Name, object Type = null)
        {
            if (string.IsNullOrEmpty(Name))
                throw new ArgumentException("MAPI_E_INVALID_PARAMETER: no folder name");
            if (m_objOwner.FindSubFolder(Name) != null)
                throw new System.Runtime.InteropServices.COMException("MAPI_E_COLLISION: a folder named " + Name + " exists", unchecked((int)0x80040604));
            string strClass = m_objOwner.m_objParent == null ? "IPF.Note" : m_objOwner.m_strClass;
            if (Type != null)
            {
                switch ((rdoDefaultFolders)Convert.ToInt32(Type))
                {
                    case rdoDefaultFolders.olFolderCalendar: strClass = "IPF.Appointment"; break;
                    case rdoDefaultFolders.olFolderContacts: strClass = "IPF.Contact"; break;
                    case rdoDefaultFolders.olFolderJournal: strClass = "IPF.Journal"; break;
                    case rdoDefaultFolders.olFolderNotes: strClass = "IPF.StickyNote"; break;
                    case rdoDefaultFolders.olFolderTasks: strClass = "IPF.Task"; break;
                    default: strClass = "IPF.Note"; break;
                }
            }
            return m_objOwner.AddSubFolder(Name, strClass);
        }

        public int Count { get { return m_objOwner.m_lstSubFolders.Count; } }

        public IEnumerator GetEnumerator()
        {
            return new List<RDOFolder>(m_objOwner.m_lstSubFolders).GetEnumerator();
        }
    }

    /// <summary>The (saved) items of a folder, 1-based.</summary>
    public class RDOItems
    {
        private readonly RDOFolder m_objFolder;
        private readonly List<RDOMail> m_lstItems;

        internal RDOItems(RDOFolder p_objFolder, List<RDOMail> p_lstItems)
        {
            m_objFolder = p_objFolder;
            m_lstItems = p_lstItems;
        }

        /// <summary>Makes a new item (an rdoItemType, its number, or a message class); it joins the folder on Save().</summary>
        public RDOMail Add(object Type = null)
        {
            rdoItemType eType = m_objFolder.DefaultItemType;
            string strClass = null;
            if (Type is string)
            {
                strClass = (string)Type;
                string strLower = strClass.ToLowerInvariant();
                if (strLower.StartsWith("ipm.appointment")) eType = rdoItemType.olAppointmentItem;
                else if (strLower.StartsWith("ipm.contact")) eType = rdoItemType.olContactItem;
                else if (strLower.StartsWith("ipm.distlist")) eType = rdoItemType.olDistributionListItem;
                else if (strLower.StartsWith("ipm.task")) eType = rdoItemType.olTaskItem;
                else if (strLower.StartsWith("ipm.activity")) eType = rdoItemType.olJournalItem;
                else if (strLower.StartsWith("ipm.stickynote")) eType = rdoItemType.olNoteItem;
                else eType = rdoItemType.olMailItem;
            }
            else if (Type != null)
            {
                eType = (rdoItemType)Convert.ToInt32(Type);
            }
            RDOMail objItem = RDOMail.Create(eType);
            objItem.m_objFolder = m_objFolder;
            if (strClass != null)
                objItem.MessageClass = strClass;
            return objItem;
        }

        public int Count { get { return m_lstItems.Count; } }

        public RDOMail this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > m_lstItems.Count)
                    throw new IndexOutOfRangeException("MAPI_E_NOT_FOUND: item " + i + " of " + m_lstItems.Count);
                return m_lstItems[i - 1];
            }
        }

        /// <summary>The items whose property equals the value: "Name = 'value'" (conditions may be joined with AND).</summary>
        public RDOItems Restrict(string Filter)
        {
            List<RDOMail> lstResult = new List<RDOMail>();
            // Only "Name = 'value'" conditions are picked out of the filter, and any other part of
            // it (OR, <, >, LIKE and so on) is silently dropped, unlike Redemption, which
            // evaluates the whole SQL-like expression; for "[Subject] = 'Tom''s' AND Importance >
            // 1" only the Subject test is applied here, against the value Tom's.
            MatchCollection colConds = Regex.Matches(Filter ?? "", @"\[?(\w+)\]?\s*=\s*'((?:[^']|'')*)'");
            foreach (RDOMail objItem in m_lstItems)
            {
                bool blnMatch = colConds.Count > 0;
                foreach (Match objCond in colConds)
                {
                    string strActual = objItem.GetValueText(objCond.Groups[1].Value);
                    string strWanted = objCond.Groups[2].Value.Replace("''", "'");
                    DateTime dtA, dtW;
                    if (strActual != null && DateTime.TryParse(strActual, out dtA) && DateTime.TryParse(strWanted, out dtW))
                        blnMatch &= dtA == dtW;
                    else
                        blnMatch &= string.Equals(strActual, strWanted, StringComparison.OrdinalIgnoreCase);
                }
                if (blnMatch)
                    lstResult.Add(objItem);
            }
            return new RDOItems(m_objFolder, lstResult);
        }
    }
}
