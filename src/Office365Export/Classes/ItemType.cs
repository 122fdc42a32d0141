namespace Office365Export.Classes
{
    /// <summary>
    /// All four flags start false, so a new instance selects no item type until at least one flag
    /// is set.
    /// </summary>
    public class ItemType
    {
        /// <summary>
        /// IsMails, if it is true, mails only are exported
        /// </summary>
        public bool IsMails= false;

        /// <summary>
        /// IsCalendar, if it is true, calendars only are exported
        /// </summary>
        public bool IsCalendars = false;

        /// <summary>
        /// IsTasks, if it is true, tasks only are exported
        /// </summary>
        public bool IsTasks = false;

        /// <summary>
        /// IsContacts, if it is true, contacts only are exported
        /// </summary>
        public bool IsContacts = false;
    }
}
