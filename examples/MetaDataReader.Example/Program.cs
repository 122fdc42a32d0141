// Example for TORTEZA.MessagingHelper.MetaDataReader (in the shared library): prints the metadata of the
// file named on the command line (PDF, Office, image, JPEG EXIF or only the basic file properties).
// Usage: mono bin/MetaDataReader.Example.exe <file>
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;

namespace MetaDataReaderExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Exit codes: 2 for bad usage or a missing file, 1 when the reader returns null, 0
            // after printing.
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: MetaDataReader.Example.exe <existing file>");
                return 2;
            }
            MetaDataProperties l_objProps = new MetaDataReader().ReadAttachmentMetaData(args[0]);
            if (l_objProps == null)
            {
                Console.WriteLine("no metadata read");
                return 1;
            }
            Console.WriteLine("[" + l_objProps.GetType().Name + "] " + args[0]);
            // every public field and property that holds a value
            foreach (MemberInfo l_objMember in l_objProps.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                object l_objValue;
                // Indexed properties are skipped because GetValue without index arguments throws
                // for them. Methods, events, constructors and nested types fall through to
                // continue.
                if (l_objMember is PropertyInfo && ((PropertyInfo)l_objMember).GetIndexParameters().Length == 0)
                    l_objValue = ((PropertyInfo)l_objMember).GetValue(l_objProps, null);
                else if (l_objMember is FieldInfo)
                    l_objValue = ((FieldInfo)l_objMember).GetValue(l_objProps);
                else
                    continue;
                // Null values and empty strings are left out.
                if (l_objValue == null || (l_objValue is string && ((string)l_objValue).Length == 0)) continue;
                // leave out values never set (0, false, DateTime.MinValue)
                if (l_objValue.GetType().IsValueType && !l_objValue.GetType().IsEnum && l_objValue.Equals(Activator.CreateInstance(l_objValue.GetType()))) continue;
                // Dictionaries are printed one entry per line. Otherwise only the type name from
                // ToString would appear.
                if (l_objValue is IDictionary)
                {
                    foreach (DictionaryEntry l_objEntry in (IDictionary)l_objValue)
                        Console.WriteLine("  " + l_objMember.Name + "[" + l_objEntry.Key + "] = " + l_objEntry.Value);
                    continue;
                }
                Console.WriteLine("  " + l_objMember.Name + " = " + l_objValue);
            }
            return 0;
        }
    }
}
