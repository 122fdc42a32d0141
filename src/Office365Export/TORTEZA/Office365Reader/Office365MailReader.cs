namespace TORTEZA.Office365Reader
{
    /// <summary>
    /// The demo version's mail cap that AppManager keeps (AppManager.addMailItem sets it after 100 mails and
    /// then neither moves nor writes further mails). The reader itself is loaded by reflection from its own
    /// DLL and is not referenced by the program, so the program holds the flag under the name AppManager uses.
    /// </summary>
    internal static class Office365MailReader
    {
        public static bool m_isMailCountExceed = false;
    }
}
