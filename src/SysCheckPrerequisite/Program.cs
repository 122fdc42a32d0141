/*
 * Reports on standard output whether Outlook-related prerequisites are in place on this machine.
 * With no arguments it prints whether a Redemption RDOSession can be created and whether any mail
 * profile exists. With the single argument IsOutlook64Bit it prints whether the installed Outlook
 * is 64-bit, followed by the detected version. The bitness check reads the processor identifier
 * from the registry and then calls GetOutlookVersion, which probes the Office Outlook keys under
 * HKEY_LOCAL_MACHINE. It reads the Bitness value only for versions 14.0 to 16.0 on an x64
 * processor. Every method swallows exceptions and falls back to false or an empty string, so the
 * calling process only sees what was printed.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Redemption;

namespace SysCheckPrerequisite
{
    class Program
    {
        /// <summary>
        /// Output is one value per line. With no arguments it prints True or False for the
        /// Redemption check and then for the profile check. With IsOutlook64Bit it prints True or
        /// False and then the version string, which is empty when no Outlook key was found. Any
        /// other argument list prints nothing, and an exception anywhere ends the run silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main(string[] args)
        {
            try
            {

                if (args.Length == 0)
                {
                    bool check = CheckRedemption();
                    bool check2 = checkOutlookProfileConfig();
                    Console.WriteLine(check);
                    Console.WriteLine(check2);
                }
                else if (args.Length == 1 && args[0].ToString() == "IsOutlook64Bit")
                {
                    string outlookversion = "";
                    bool check3 = CheckOutlookIs64Bit(out outlookversion);
                    Console.WriteLine(check3);
                    Console.WriteLine(outlookversion);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns true only when the processor is x64, an Outlook version from 14.0 to 16.0 is
        /// found, and that version's Bitness value equals x64. Every other path, including an
        /// exception, returns false. The out parameter is filled from GetOutlookVersion on both
        /// processor branches, so the version is reported even when the answer is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckOutlookIs64Bit(out string f_strOutlookVersion)
        {
            string strOSProcessor = "";
            f_strOutlookVersion = "";
            object BitNess = null;

            bool bIs64Bit = false;
            try
            {

                RegistryKey cpuRegistryKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
                // An identifier containing 64 at any position after its first character selects
                // x64. Anything else, including 64 only at position zero, selects x86.
                if (cpuRegistryKey.GetValue("Identifier").ToString().IndexOf("64") > 0)
                {
                    strOSProcessor = "x64";
                }
                else
                {
                    strOSProcessor = "x86";
                }

                if (!String.IsNullOrEmpty(strOSProcessor))
                {
                    if (strOSProcessor == "x86")
                    {
                        bIs64Bit = false;
                        // Outlook 64 bit support available from Outlook 2010 onwards, so no need to check exact Outlook version here
                        f_strOutlookVersion = GetOutlookVersion();
                    }
                    else
                    {
                        f_strOutlookVersion = GetOutlookVersion();
                        
                        if (f_strOutlookVersion != null && !String.IsNullOrEmpty(f_strOutlookVersion))
                        {
                            // Versions 10.0, 11.0 and 12.0 leave the result false. For the others,
                            // the Bitness string read from that version's own Outlook key must
                            // equal x64 exactly, so x86 or a differently cased value gives false.
                            switch (f_strOutlookVersion)
                            {
                                case "10.0":
                                case "11.0":
                                case "12.0":
                                    break;
                                case "14.0":
                                    BitNess = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\14.0\\Outlook", "Bitness", null);
                                    if (!String.IsNullOrEmpty(BitNess.ToString()) && BitNess.ToString() == "x64")
                                    {
                                        bIs64Bit = true;
                                    }
                                    break;
                                case "15.0":
                                    BitNess = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\15.0\\Outlook", "Bitness", null);
                                    if (!String.IsNullOrEmpty(BitNess.ToString()) && BitNess.ToString() == "x64")
                                    {
                                        bIs64Bit = true;
                                    }
                                    break;
                                case "16.0":
                                    BitNess = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\16.0\\Outlook", "Bitness", null);
                                    if (!String.IsNullOrEmpty(BitNess.ToString()) && BitNess.ToString() == "x64")
                                    {
                                        bIs64Bit = true;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
            }

            return bIs64Bit;
        }

        /// <summary>
        /// Opens each known Outlook key in ascending version order and overwrites the result on
        /// every key that exists, so the highest version present wins. For example, with keys for
        /// both 14.0 and 16.0 it returns 16.0. It returns an empty string when none of the keys
        /// opens. An exception stops the scan and returns whatever was found before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOutlookVersion()
        {
            RegistryKey registryKey = null;
            string strOutlookVersion = "";
            try
            {

                string[] subkeyNames = { "SOFTWARE\\Microsoft\\Office\\10.0\\Outlook", "SOFTWARE\\Microsoft\\Office\\11.0\\Outlook", "SOFTWARE\\Microsoft\\Office\\12.0\\Outlook", "SOFTWARE\\Microsoft\\Office\\14.0\\Outlook", "SOFTWARE\\Microsoft\\Office\\15.0\\Outlook", "SOFTWARE\\Microsoft\\Office\\16.0\\Outlook" };

                foreach (string subkey in subkeyNames)
                {
                    registryKey = Registry.LocalMachine.OpenSubKey(subkey);

                    if (registryKey != null)
                    {
                        // The switch matches the key's full Name, which carries the
                        // HKEY_LOCAL_MACHINE prefix, not the relative path that was passed to
                        // OpenSubKey.
                        switch (registryKey.Name)
                        {
                            case "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\10.0\\Outlook":
                                strOutlookVersion = "10.0";
                                break;
                            case "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\11.0\\Outlook":
                                strOutlookVersion = "11.0";
                                break;
                            case "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\12.0\\Outlook":
                                strOutlookVersion = "12.0";
                                break;
                            case "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\14.0\\Outlook":
                                strOutlookVersion = "14.0";
                                break;
                            case "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\15.0\\Outlook":
                                strOutlookVersion = "15.0";
                                break;
                            case "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\16.0\\Outlook":
                                strOutlookVersion = "16.0";
                                break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
            }
            return strOutlookVersion;
        }

        /// <summary>
        /// Reports only whether constructing an RDOSession completes without throwing. The session
        /// is not used afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckRedemption()
        {
            try
            {
                RDOSession objSession = new RDOSession();

                return true;
            }
            catch (Exception Ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Creates its own RDOSession and returns true when the Profiles collection holds at least
        /// one entry. Zero profiles or any exception, including one thrown while creating the
        /// session, returns false. A false result therefore does not separate a failed session from
        /// an empty profile list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool checkOutlookProfileConfig()
        {
            try
            {
                RDOSession session = new RDOSession();

                RDOProfiles profiles = session.Profiles;

                if (profiles.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception Ex)
            {
                return false;
            }

        }


    }
}
