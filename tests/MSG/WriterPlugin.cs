/*
 * Loads a writer plug-in the way the program does. Create reads the writer list XML under BinDir,
 * takes the first element whose Name matches case-insensitively, and hands its Dll path and
 * ClassName to WriterManager.GetWriter with a CreateWriterParams holding the sub-type and
 * destination. The static constructor hooks AssemblyResolve before Create can run, so libraries
 * the plug-in references load from that same folder. NewFolder gives callers a fresh, uniquely
 * named temporary directory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace Office365Export.Tests.MSG
{
    /// <summary>
    /// Creates a writer plug-in as the program does: its entry in the writer XML list (bin/XML/WriterList.xml),
    /// then TORTEZA.WriterManager's GetWriter(dll, factory class, {CreateWriterParams}). The plug-ins and their
    /// libraries live in bin/ (the tests run from bin/tests/), so they are resolved from there.
    /// </summary>
    internal static class WriterPlugin
    {
        /// <summary>
        /// CodeBase is a file URI, so Uri.LocalPath turns it into a path; ".." then climbs from the
        /// tests folder to its parent.
        /// </summary>
        internal static readonly string BinDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(WriterPlugin).Assembly.CodeBase).LocalPath), ".."));

        static WriterPlugin()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                // Only the simple name is used, so any requested version or culture maps to the
                // one DLL in BinDir; returning null lets resolution fail as it otherwise would.
                string strFile = Path.Combine(BinDir, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(strFile) ? Assembly.LoadFrom(strFile) : null;
            };
        }

        internal static IWriter Create(string p_strWriterName, WriterSubTypes p_objSubType, string p_strDestination)
        {
            XmlDocument objList = new XmlDocument();
            objList.Load(Path.Combine(BinDir, "XML", "WriterList.xml"));
            foreach (XmlElement objEntry in objList.SelectNodes("//*[@Name and @Dll and @ClassName]"))
            {
                if (!objEntry.GetAttribute("Name").Equals(p_strWriterName, StringComparison.OrdinalIgnoreCase))
                    continue;
                CreateWriterParams objParams = new CreateWriterParams();
                objParams.objWriterSubTypes = p_objSubType;
                objParams.p_strPath = p_strDestination;
                return (IWriter)new TORTEZA.WriterManager.WriterManager().GetWriter(
                    Path.Combine(BinDir, objEntry.GetAttribute("Dll")), objEntry.GetAttribute("ClassName"), new object[] { objParams });
            }
            // Reached when no entry has the name, including when the list has no matching elements
            // at all.
            throw new InvalidOperationException(p_strWriterName + " is not in the writer list");
        }

        internal static string NewFolder(string p_strName)
        {
            string strPath = Path.Combine(Path.GetTempPath(), p_strName + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strPath);
            return strPath;
        }
    }
}
