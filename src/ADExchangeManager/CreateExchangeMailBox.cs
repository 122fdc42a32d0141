/*
 * Finds Exchange servers and their mailbox stores in Active Directory over LDAP using the admin
 * credentials passed in, maps their long paths to short keys and back, and mail-enables a user by
 * writing Exchange attributes onto the user object. GetExchangeServerPathsAndMailsStorePaths reads
 * the configuration naming context from RootDSE, searches it for server objects and builds a map
 * from each server's legacyExchangeDN to the LDAP paths of its stores.
 * GetShortAndFullExchServPathAndMailStorePath turns that map into short-to-full lookup maps, which
 * the two GetFull methods read back. CreateMailBoxForUser takes a user path, a store path and a
 * server path as strings. Errors are caught inside each method, which then returns null, an empty
 * result or a partial result; most of them log through the shared static logger.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace TORTEZA.ADExchangeManager
{
    internal static class Constants
    {
        public class UserProperties
        {
        }

        public class CustomAttributesDataType
        {
        }

        public class CustomAttributeProperties
        {
        }

        public class General
        {
        }

        public class Schema
        {
        }

        public class LDAP
        {
        }
    }

    /// <summary>
    /// Carries four user and mailbox strings; the constructor sets each field to null, so an
    /// unfilled field reads as null rather than as an empty string.
    /// </summary>
    public class UserInfo
    {
        public string f_strUserName;
        public string f_strUserPrincipalName;
        public string f_strProxyAddresse;
        public string f_strmsExchHomeServerName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserInfo()
        {
            f_strUserName = null;
            f_strUserPrincipalName = null;
            f_strProxyAddresse = null;
            f_strmsExchHomeServerName = null;
        }
    }

    public class CreateExchangeMailBox
    {
        public const string CLASS_NAME = "CreateExchangeMailBox";
        /// <summary>
        /// Shared by every instance and created by the static constructor before any member runs;
        /// the catch blocks in this class write to it, apart from the version lookup, which
        /// discards its errors.
        /// </summary>
        public static Logger.ExceptionLogger m_objFile;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetRootDSEProperty(
          string AdminUserName,
          string AdminPassword,
          string DomainName,
          string propertyName)
        {
            string str = null;
            try
            {
                if (string.IsNullOrEmpty(DomainName))
                    throw new Exception("Domain name is empty.");

                if (!DomainName.Contains("."))
                    throw new Exception("Please provide domain extension in domain name.");

                if (string.IsNullOrEmpty(propertyName))
                    throw new Exception("Property name is empty.");

                DirectoryEntry directoryEntry = new DirectoryEntry()
                {
                    Path = "LDAP://" + DomainName + "/RootDSE",
                    Username = AdminUserName,
                    Password = AdminPassword
                };
                // The entry binds on this first property access; if the attribute has no values,
                // indexing [0] throws, and the catch block turns that into a null result.
                str = directoryEntry.Properties[propertyName][0].ToString();
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetRootDSEProperty), "DomainName:'" + DomainName + "' PropertyName:'" + propertyName + "'", ex);
            }
            return str;
        }

        /// <summary>
        /// Builds a search for every object of category msExchExchangeServer under the
        /// configuration naming context and returns the raw search results, or null if the search
        /// could not run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchResultCollection GetExchangeServerPaths(
          string AdminUserName,
          string AdminPassword,
          string DomainName)
        {
            string path = null;
            string[] Conditions = (string[])null;
            DirectoryEntry directoryEntry = null;
            try
            {
                if (string.IsNullOrEmpty(DomainName))
                    throw new Exception("Domain name is empty.");

                if (!DomainName.Contains("."))
                    throw new Exception("Please provide domain extension in domain name.");

                // If the RootDSE read fails it returns null, and concatenating null leaves the
                // path ending in "/", so the search then runs against the domain root entry
                // instead of the configuration partition.
                path = "LDAP://" + DomainName + "/" + this.GetRootDSEProperty(AdminUserName, AdminPassword, DomainName, "configurationNamingContext");
                directoryEntry = new DirectoryEntry(path)
                {
                    Username = AdminUserName,
                    Password = AdminPassword
                };
                Conditions = new string[1] { "objectCategory=msExchExchangeServer" };
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPaths), ex);
            }
            // If validation threw, Conditions and directoryEntry are still null; the filter then
            // comes out as "(&)" and the search overload logs the null root and returns null.
            // Callers therefore only ever see null for a failed lookup.
            return this.FindDirectoryEntries(Conditions, SearchScope.Subtree, directoryEntry);
        }

        /// <summary>
        /// Runs a subtree search for msExchStorageGroup objects below the given server entry and
        /// returns the results, or null if the search fails or the entry is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchResultCollection RetrieveStorageGroupsForExchangeServer(
          DirectoryEntry ExchangeServerDirectoryEntry)
        {
            string[] Conditions = (string[])null;
            try
            {
                Conditions = new string[1] { "objectCategory=msExchStorageGroup" };
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(RetrieveStorageGroupsForExchangeServer), ex);
            }
            return this.FindDirectoryEntries(Conditions, SearchScope.Subtree, ExchangeServerDirectoryEntry);
        }

        /// <summary>
        /// Runs a subtree search for msExchPrivateMDB objects, the mailbox stores, below the given
        /// storage group entry and returns the results or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchResultCollection RetrieveStoresOfExchangeServer(
          DirectoryEntry ExchangeStorageGroupDirEntry)
        {
            string[] Conditions = (string[])null;
            try
            {
                Conditions = new string[1] { "objectCategory=msExchPrivateMDB" };
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(RetrieveStoresOfExchangeServer), ex);
            }
            return this.FindDirectoryEntries(Conditions, SearchScope.Subtree, ExchangeStorageGroupDirEntry);
        }

        /// <summary>
        /// Wraps the conditions in one AND filter and hands it to the string overload, so the three
        /// retrieval methods only need to supply condition text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchResultCollection FindDirectoryEntries(
          string[] Conditions,
          SearchScope Scope,
          DirectoryEntry FromDirectoryEntry)
        {
            string Filter = null;
            try
            {
                Filter = this.CreateFilterAND(Conditions, "");
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(FindDirectoryEntries), ex);
            }
            return this.FindDirectoryEntries(Filter, Scope, FromDirectoryEntry);
        }

        /// <summary>
        /// Runs the search with the admin-bound entry as its root, so the results inherit that
        /// entry's credentials. Any exception from validation or from FindAll is logged and gives a
        /// null collection, and every caller checks for null before enumerating.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchResultCollection FindDirectoryEntries(
          string Filter,
          SearchScope Scope,
          DirectoryEntry FromDirectoryEntry)
        {
            DirectorySearcher directorySearcher = new DirectorySearcher();
            SearchResultCollection collection = null;
            int PageSize = 0;
            try
            {
                // An empty filter or a missing root is turned into a logged exception here; the
                // search is never run against a default root.
                if (string.IsNullOrEmpty(Filter))
                    throw new Exception("Filter is empty.");

                if (FromDirectoryEntry == null)
                    throw new Exception("From directory entry is null.");

                directorySearcher.SearchRoot = FromDirectoryEntry;
                directorySearcher.Filter = Filter;
                directorySearcher.SearchScope = Scope;
                if (PageSize > 0)
                    directorySearcher.PageSize = PageSize;
                // FindAll runs the query against the directory at this point, and bind or query
                // errors are thrown here.
                collection = directorySearcher.FindAll();
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(FindDirectoryEntries), ex);
            }
            return collection;
        }

        /// <summary>
        /// Builds an LDAP AND filter: for { "objectCategory=msExchStorageGroup" } and an empty
        /// pre-filter the result is "(&amp;(objectCategory=msExchStorageGroup))". The pre-filter
        /// text is placed after the conditions, inside the AND.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateFilterAND(string[] Conditions, string StringPreFilter)
        {
            string str = "(&";
            try
            {
                str += this.CreateFilter(Conditions, StringPreFilter);
                // When CreateFilter fails it returns null, and appending null adds nothing, so the
                // result is "(&)", which is not empty and gets past the empty-filter check in the
                // search.
                str += ")";
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(CreateFilterAND), ex);
            }
            return str;
        }

        /// <summary>
        /// Wraps each condition in parentheses and joins them with no separator, so { "a=1", "b=2"
        /// } becomes "(a=1)(b=2)" followed by the pre-filter. A null or empty array is logged and
        /// gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateFilter(string[] Conditions, string StringPreFilter)
        {
            string str = null;
            try
            {
                if (Conditions != null && Conditions.Length != 0)
                {
                    foreach (string condition in Conditions)
                        str = str + "(" + condition + ")";
                    str += StringPreFilter;
                }
                else
                    throw new Exception("condition is empty.");
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(CreateFilter), ex);
            }
            return str;
        }

        /// <summary>
        /// Mail-enables an existing user by setting the Exchange attributes on its directory entry
        /// and committing them in one write. It returns null on success. On failure it returns a
        /// message naming the inputs and the exception text, and sets Status to false. A user that
        /// already has msExchMailboxGuid is treated as a failure ("Mailbox already exists.") and is
        /// left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreateMailBoxForUser(
          string AdminUserName,
          string AdminPassword,
          string UserLDAPPath,
          string MailNickName,
          string MailID,
          string pathOfMailStore,
          string MSExchangeServerPath,
          out bool Status)
        {
            string str = null;
            // Status starts as true and is cleared only in the catch block, so it is false exactly
            // when a non-null message is returned.
            Status = true;
            DirectoryEntry objUserEntry = null;
            DirectoryEntry objMailStoreEntry = null;
            try
            {
                if (string.IsNullOrEmpty(MailID))
                    throw new Exception("MailID is empty.");

                // This is only a rough shape check: the address needs at least one "." and one
                // "@", in any positions.
                if (!MailID.Contains(".") || !MailID.Contains("@"))
                    throw new Exception("MailID is not proper");

                if (string.IsNullOrEmpty(UserLDAPPath))
                    throw new Exception("User LDAPPath is empty.");

                if (string.IsNullOrEmpty(pathOfMailStore))
                    throw new Exception("Path of mail store is empty.");

                if (string.IsNullOrEmpty(MSExchangeServerPath))
                    throw new Exception("MSExchange server path is null.");

                // Creating the DirectoryEntry does not contact the server, so checking the
                // nickname after this line still rejects bad input before any directory access
                // happens.
                objUserEntry = new DirectoryEntry(UserLDAPPath);
                objUserEntry.Username = AdminUserName;
                objUserEntry.Password = AdminPassword;
                if (string.IsNullOrEmpty(MailNickName))
                    throw new Exception("Mail nickname is empty.");

                // This first property read binds to the user; a wrong path or bad credentials
                // throw here, before anything is changed.
                string strSamAccountName = (string)objUserEntry.Properties["sAMAccountName"][0];
                // The presence of msExchMailboxGuid is used as the sign that the user already has
                // a mailbox, so running this twice for the same user fails the second time.
                if (!objUserEntry.Properties.Contains("msExchMailboxGuid"))
                {
                    // If displayName is missing or null, it is filled with the sAMAccountName; an
                    // existing non-null display name is kept.
                    if (!objUserEntry.Properties.Contains("displayName"))
                    {
                        objUserEntry.Properties["displayName"].Add(strSamAccountName);
                    }
                    else
                    {
                        if (objUserEntry.Properties["displayName"].Value == null)
                            objUserEntry.Properties["displayName"].Value = strSamAccountName;
                    }
                    objMailStoreEntry = new DirectoryEntry(pathOfMailStore);
                    objMailStoreEntry.Username = AdminUserName;
                    objMailStoreEntry.Password = AdminPassword;
                    // Binds to the store entry and reads its distinguishedName, which homeMDB
                    // needs; a bad store path throws here, before any commit.
                    string strMailStoreDN = (string)objMailStoreEntry.Properties["distinguishedName"][0];
                    // Keeps everything before the first lowercase "cn=" in the server path and
                    // appends the recipients container. For example,
                    // "/o=Org/ou=AG/cn=Configuration/cn=Servers/cn=SRV" with account "user1" gives
                    // "/o=Org/ou=AG/cn=Recipients/cn=user1". If there is no "cn=", IndexOf returns
                    // -1 and Substring throws, so the call fails.
                    string strLegacyExchangeDN = MSExchangeServerPath.Substring(0, MSExchangeServerPath.IndexOf("cn=")) + "cn=Recipients/cn=" + strSamAccountName;
                    objUserEntry.Properties["homeMDB"].Value = strMailStoreDN;
                    // Assigning Value replaces every existing proxy address with this single
                    // entry; the upper-case "SMTP:" prefix marks it as the primary address.
                    objUserEntry.Properties["proxyAddresses"].Value = "SMTP:" + MailID;
                    objUserEntry.Properties["msExchHomeServerName"].Value = MSExchangeServerPath;
                    objUserEntry.Properties["mailNickName"].Value = MailNickName;
                    objUserEntry.Properties["legacyExchangeDN"].Value = strLegacyExchangeDN;
                    objUserEntry.Properties["mail"].Value = MailID;
                    // Written as boolean true, and committed together with the other attributes.
                    objUserEntry.Properties["mDBUseDefaults"].Value = true;
                    Guid guid = Guid.NewGuid();
                    // A new random GUID is stored as its 16-byte array form; it also acts as the
                    // marker that the check above looks for on a later call.
                    objUserEntry.Properties["msExchMailboxGuid"].Add(guid.ToByteArray());
                    // All attribute changes are sent in this single commit, so a failure on any
                    // earlier line leaves the user object unchanged.
                    objUserEntry.CommitChanges();
                }
                else
                    throw new Exception("Mailbox already exists.");
            }
            catch (Exception ex)
            {
                // Both the log and the returned message include the four paths, so a caller can
                // show the failure without looking at the log.
                Status = false;
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(CreateMailBoxForUser), "MailID:'" + MailID + "' UserLDAPPath:'" + UserLDAPPath + "' MSExchangeServerPath:'" + MSExchangeServerPath + "' PathOfMailStore:'" + pathOfMailStore + "'", ex);
                str = "Error in CreateMailBoxForUser:: MailID:'" + MailID + "' UserLDAPPath:'" + UserLDAPPath + "' MSExchangeServerPath:'" + MSExchangeServerPath + "' PathOfMailStore:'" + pathOfMailStore + "' Due To:'" + ex.Message + "'";
            }
            finally
            {
                // Closes the store entry and then the user entry, whether or not the commit
                // succeeded; either one can still be null if validation failed before it was
                // created.
                if (objMailStoreEntry != null)
                {
                    objMailStoreEntry.Close();
                    objMailStoreEntry = null;
                }
                if (objUserEntry != null)
                {
                    objUserEntry.Close();
                    objUserEntry = null;
                }
            }
            return str;
        }

        /// <summary>
        /// Returns a map from each server's legacyExchangeDN to an ArrayList of store LDAP paths.
        /// For servers not detected as Exchange 2010 the stores are found by searching storage
        /// groups and then the stores within each group. For Exchange 2010 the paths are built from
        /// the server's msExchHostServerBL values. Null items and entries are logged and skipped. A
        /// thrown exception ends the whole walk, and the servers added before it are still
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<string, ArrayList> GetExchangeServerPathsAndMailsStorePaths(
          string AdminUserName,
          string AdminPassword,
          string DomainName)
        {
            Dictionary<string, ArrayList> dictionary = new Dictionary<string, ArrayList>();
            string key = null;
            ArrayList arrayList = null;
            try
            {
                if (string.IsNullOrEmpty(DomainName))
                    throw new Exception("Domain name is empty.");

                if (!DomainName.Contains("."))
                    throw new Exception("Please provide domain extension in domain name.");

                // A null or empty server search is turned into an exception, so the caller gets an
                // empty dictionary and a log entry.
                SearchResultCollection exchangeServerPaths = this.GetExchangeServerPaths(AdminUserName, AdminPassword, DomainName);
                if (exchangeServerPaths != null && exchangeServerPaths.Count > 0)
                {
                    IEnumerator enumerator1 = exchangeServerPaths.GetEnumerator();
                    while (enumerator1.MoveNext())
                    {
                        object current1 = enumerator1.Current;
                        if (current1 != null)
                        {
                            SearchResult searchResult = (SearchResult)current1;
                            DirectoryEntry directoryEntry = searchResult.GetDirectoryEntry();
                            if (directoryEntry != null)
                            {
                                directoryEntry.Username = AdminUserName;
                                directoryEntry.Password = AdminPassword;
                                // Each server is keyed by its legacyExchangeDN; servers without
                                // one are logged and left out of the map.
                                key = Convert.ToString(directoryEntry.Properties["legacyExchangeDN"].Value);
                                if (!string.IsNullOrEmpty(key))
                                {
                                    // Any result other than "Exchange 2010", including null for an
                                    // unreadable serial number, takes the storage-group path.
                                    string versionFromDirectoryEntry = this.GetExchangeServerVersionFromDirectoryEntry(directoryEntry);
                                    if (versionFromDirectoryEntry != "Exchange 2010")
                                    {
                                        // The server entry has just been given the admin
                                        // credentials, so the subtree search below it binds as the
                                        // admin.
                                        SearchResultCollection directoryEntries1 = this.RetrieveStorageGroupsForExchangeServer(directoryEntry);
                                        if (directoryEntries1 != null && directoryEntries1.Count > 0)
                                        {
                                            IEnumerator enumerator2 = directoryEntries1.GetEnumerator();
                                            // A new list is made for each server, and the stores
                                            // of all its storage groups are added to that one
                                            // list.
                                            arrayList = new ArrayList();
                                            while (enumerator2.MoveNext())
                                            {
                                                object current2 = enumerator2.Current;
                                                if (current2 != null)
                                                {
                                                    SearchResult searchResult1 = (SearchResult)current2;
                                                    DirectoryEntry directoryEntry1 = searchResult1.GetDirectoryEntry();
                                                    if (directoryEntry1 != null)
                                                    {
                                                        directoryEntry1.Username = AdminUserName;
                                                        directoryEntry1.Password = AdminPassword;
                                                        SearchResultCollection directoryEntries2 = this.RetrieveStoresOfExchangeServer(directoryEntry1);
                                                        if (directoryEntries2 != null && directoryEntries2.Count > 0)
                                                        {
                                                            IEnumerator enumerator3 = directoryEntries2.GetEnumerator();
                                                            while (enumerator3.MoveNext())
                                                            {
                                                                object current3 = enumerator3.Current;
                                                                if (current3 != null)
                                                                {
                                                                    SearchResult searchResult2 = (SearchResult)current3;
                                                                    DirectoryEntry directoryEntry2 = searchResult2.GetDirectoryEntry();
                                                                    if (directoryEntry2 != null)
                                                                    {
                                                                        directoryEntry2.Username = AdminUserName;
                                                                        directoryEntry2.Password = AdminPassword;
                                                                        // Only the store's LDAP path string is kept, not the
                                                                        // bound entry.
                                                                        arrayList.Add((object)directoryEntry2.Path);
                                                                    }
                                                                    else
                                                                        CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "Current store directory entry is null.");
                                                                }
                                                                else
                                                                    CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "Current store object is null.");
                                                            }
                                                        }
                                                        else
                                                            CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "unable to retrieve mailstore path for ExchangeServer:'" + directoryEntry1.Path + "'");
                                                    }
                                                    else
                                                        CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "Current storage group directory entry is null.");
                                                }
                                                else
                                                    CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "Current storage group object is null.");
                                            }
                                            // The server is added even when none of its storage
                                            // groups yielded a store, so its list can be empty. A
                                            // second server with the same legacyExchangeDN makes
                                            // Add throw, which ends the whole walk.
                                            dictionary.Add(key, arrayList);
                                        }
                                        else
                                            CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "unable to get mailstore path for ExchangeServer:'" + directoryEntry.Properties["legacyExchangeDN"].Value.ToString());
                                    }
                                    else
                                    {
                                        // For Exchange 2010 the store paths come from the values
                                        // of the msExchHostServerBL attribute instead of a
                                        // storage-group search.
                                        object obj = directoryEntry.Properties["msExchHostServerBL"].Value;
                                        if (obj != null)
                                        {
                                            int count = directoryEntry.Properties["msExchHostServerBL"].Count;
                                            if (count > 0)
                                            {
                                                arrayList = new ArrayList();
                                                for (int index = 0; index < count; ++index)
                                                {
                                                    object o = directoryEntry.Properties["msExchHostServerBL"][index];
                                                    if (o != null)
                                                    {
                                                        string str = o.ToString();
                                                        string s = str.Substring(str.IndexOf(',') + 1);
                                                        string Val = "LDAP://" + DomainName + "/" + s;
                                                        arrayList.Add(Val);
                                                    }
                                                }
                                                // A server whose attribute has zero values is not
                                                // added, and no log entry is written for it.
                                                dictionary.Add(key, arrayList);
                                            }
                                        }
                                        else
                                            CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "unable to retrieve mailstore paths for Exchange 2010:: DomainName:'" + DomainName + "' ExchangeServer:'" + directoryEntry.Path + "'");
                                    }
                                }
                                else
                                    CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "legacyExchangeDN is null for ExchangeServer:'" + directoryEntry.Path + "'");
                            }
                            else
                                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "Exchange server directory entry is null.");
                        }
                        else
                            CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "Current exchange path object is null.");
                    }
                }
                else
                    throw new Exception("unable to get exchange server paths");
            }
            catch (Exception ex)
            {
                // Reached by the validation errors, an empty server search and any exception
                // thrown inside the loops; the dictionary built so far is still returned.
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetExchangeServerPathsAndMailsStorePaths), "DomainName:'" + DomainName + "'", ex);
            }
            return dictionary;
        }

        /// <summary>
        /// Works out a product name from the SerialNumber attribute by looking at the text before
        /// its first '.'. It gives null when the entry is null, the attribute is missing, there is
        /// no '.', or nothing matches, and it discards all exceptions without logging.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetExchangeServerVersionFromDirectoryEntry(
          DirectoryEntry ExchangeServerDirEntry)
        {
            string strVersion = null;
            try
            {
                if (ExchangeServerDirEntry != null)
                {
                    object obj = ExchangeServerDirEntry.Properties["SerialNumber"].Value;
                    if (obj != null)
                    {
                        string strSerialNumber = obj.ToString();
                        // With no '.', IndexOf returns -1 and Substring(0, -1) throws; the empty
                        // catch block turns that into null. For example, "Version 8.3 (Build
                        // 83.6)" gives "Version 8".
                        string strMajorVersion = strSerialNumber.Substring(0, strSerialNumber.IndexOf('.'));
                        if (!string.IsNullOrEmpty(strMajorVersion))
                        {
                            // These are substring tests checked in order, and the first match
                            // wins: "Version 14" matches "14" before the "8" and "6" tests run,
                            // and "Version 8" gives "Exchange 2007".
                            if (strMajorVersion.Contains("14"))
                            {
                                strVersion = "Exchange 2010";
                            }
                            else if (strMajorVersion.Contains("8"))
                            {
                                strVersion = "Exchange 2007";
                            }
                            else if (strMajorVersion.Contains("6"))
                            {
                                strVersion = "Exchange 2003";
                            }
                            else
                                strVersion = null;
                        }
                    }
                }
                else
                    throw new Exception("Exchange server directory entry is null.");
            }
            catch (Exception)
            {
            }
            return strVersion;
        }

        /// <summary>
        /// Builds two lookup maps from the discovery result: short server path to legacyExchangeDN,
        /// and legacyExchangeDN to a map from short store path ("storage group/store") to the full
        /// store LDAP path. Errors are caught per store, per server and for the whole call, so one
        /// bad entry only skips that store or that server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetShortAndFullExchServPathAndMailStorePath(
          Dictionary<string, ArrayList> ExchangeServerPathsAndMailsStorePaths,
          string DomainName,
          out Dictionary<string, string> ShortAndFullExchServerPath,
          out Dictionary<string, Dictionary<string, string>> ExchServFullPathAndMailStoreShortAndFullPath)
        {
            ShortAndFullExchServerPath = new Dictionary<string, string>();
            ExchServFullPathAndMailStoreShortAndFullPath = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> dictionary = null;

            try
            {
                foreach (KeyValuePair<string, ArrayList> serverNameAndMailStorePath in ExchangeServerPathsAndMailsStorePaths)
                {
                    try
                    {
                        string key = serverNameAndMailStorePath.Key;
                        // Trace for "/o=Org/ou=AG/cn=Configuration/cn=Servers/cn=SRV": after "/o="
                        // the text is "Org/ou=AG/cn=Configuration/cn=Servers/cn=SRV", and "/ou="
                        // becomes "/". That gives organisation "Org", admin group "AG" and last
                        // segment "/cn=SRV", so the short path is "Org/AG/cn=SRV".
                        int num1 = key.IndexOf("/o=");
                        string str2 = key.Substring(num1 + 3).Replace("/ou=", "/");
                        string strOrganisation = str2.Substring(0, str2.IndexOf('/'));
                        string str4 = str2.Substring(str2.IndexOf('/') + 1);
                        string strAdminGroup = str4.Substring(0, str4.IndexOf('/'));
                        string str6 = str2.Substring(str2.LastIndexOf('/'));
                        string strShortServerPath = strOrganisation + "/" + strAdminGroup + str6;
                        // A second server with the same short path makes Add throw, and the
                        // per-server catch then skips all of that server's stores.
                        ShortAndFullExchServerPath.Add(strShortServerPath, serverNameAndMailStorePath.Key);
                        ArrayList array = serverNameAndMailStorePath.Value;
                        if (array.Count > 0)
                        {
                            // The store map is created only when the list is non-empty, so servers
                            // with no stores get no entry in the second output map.
                            dictionary = new Dictionary<string, string>();
                            for (int index = 0; index < array.Count; ++index)
                            {
                                try
                                {
                                    if (array[index] != null)
                                    {
                                        string str7 = Convert.ToString(array[index]);
                                        string str8 = System.Text.RegularExpressions.Regex.Replace(str7, System.Text.RegularExpressions.Regex.Escape("LDAP://" + DomainName + "/") + "|CN=", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                        int num2 = str8.IndexOf(',');
                                        string str9 = str8.Substring(num2 + 1);
                                        string strStorageGroup = str9.Substring(0, str9.IndexOf(','));
                                        // In that example the storage group is the second
                                        // comma-separated field, "SG1", and the store is the
                                        // first, "DB1", so the short key is "SG1/DB1". A path with
                                        // fewer than two commas throws, and only that store is
                                        // skipped.
                                        string strStoreName = str8.Substring(0, str8.IndexOf(','));
                                        string strShortStorePath = strStorageGroup + "/" + strStoreName;
                                        dictionary.Add(strShortStorePath, Convert.ToString(array[index]));
                                        // The server's store map is stored once a store has been
                                        // added successfully; storing it again on later stores is
                                        // harmless because it is the same map object. A duplicate
                                        // short store key throws before this line and skips only
                                        // that store.
                                        ExchServFullPathAndMailStoreShortAndFullPath[serverNameAndMailStorePath.Key] = dictionary;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetShortAndFullExchServPathAndMailStorePath), "for->ExchangeServerPathsAndMailsStorePaths", ex);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetShortAndFullExchServPathAndMailStorePath), "foreach->ServerNameAndMailStorePaths", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetShortAndFullExchServPathAndMailStorePath), ex);
            }
        }

        /// <summary>
        /// Looks up the full server path (the legacyExchangeDN) for a short path. An unknown key
        /// makes the indexer throw KeyNotFoundException, which is logged, and null is returned, as
        /// it is for an empty key or an empty map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFullExchServerPathFromShortExchServerPath(
          Dictionary<string, string> ShortAndFullExchServPath,
          string ShortExchServerPath)
        {
            string str = null;
            try
            {
                if (string.IsNullOrEmpty(ShortExchServerPath))
                    throw new Exception("ShortExchServerPath is empty.");

                if (ShortAndFullExchServPath != null && ShortAndFullExchServPath.Count > 0)
                    str = ShortAndFullExchServPath[ShortExchServerPath];
                else
                    throw new Exception("ShortAndFullExchServPath is null or empty.");
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetFullExchServerPathFromShortExchServerPath), ex);
            }
            return str;
        }

        /// <summary>
        /// Looks up the full store LDAP path under the given server's store map. Empty inputs, an
        /// empty outer or inner map, and an unknown short store path are logged and return null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFullMailStorePathFromShortMailStorePath(
          Dictionary<string, Dictionary<string, string>> ExchServFullPathAndMailStoreShortAndFullPath,
          string ShortMailStorePath,
          string FullExchServerPath)
        {
            string str = null;
            try
            {
                if (string.IsNullOrEmpty(FullExchServerPath))
                    throw new Exception("FullExchServerPath is empty.");

                if (string.IsNullOrEmpty(ShortMailStorePath))
                    throw new Exception("ShortMailStorePath is empty.");

                if (ExchServFullPathAndMailStoreShortAndFullPath != null && ExchServFullPathAndMailStoreShortAndFullPath.Count > 0)
                {
                    // A server path that is not in the map gives null without throwing, so that
                    // case, unlike the others, leaves no log entry.
                    if (ExchServFullPathAndMailStoreShortAndFullPath.ContainsKey(FullExchServerPath))
                    {
                        Dictionary<string, string> dictionary = ExchServFullPathAndMailStoreShortAndFullPath[FullExchServerPath];
                        if (dictionary != null && dictionary.Count > 0)
                        {
                            if (dictionary.ContainsKey(ShortMailStorePath))
                                str = dictionary[ShortMailStorePath];
                            else
                                throw new Exception("ShortMailStorePath not found in MailStoreShortPathAndFullPath.");
                        }
                        else
                            throw new Exception("MailStoreShortPathAndFullPath is null or empty.");
                    }
                }
                else
                    throw new Exception("ExchServFullPathAndMailStoreShortAndFullPath is null or empty.");
            }
            catch (Exception ex)
            {
                CreateExchangeMailBox.m_objFile.LogError(CLASS_NAME, nameof(GetFullMailStorePathFromShortMailStorePath), "FullExchServerPath:'" + FullExchServerPath + "'ShortMailStorePath:'" + ShortMailStorePath + "'", ex);
            }
            return str;
        }

        /// <summary>
        /// Runs once before the class is first used, so m_objFile is set before any catch block in
        /// this class can log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CreateExchangeMailBox()
        {
            CreateExchangeMailBox.m_objFile = new Logger.ExceptionLogger(nameof(CreateExchangeMailBox));
        }
    }
}
