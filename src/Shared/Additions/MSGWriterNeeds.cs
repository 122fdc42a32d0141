// Additions to the item model for the MSG writer: MSGManagerForAspose reads the contact's user fields as
// Custom1..Custom4, the vCard writer as User1..User4; both names are kept, one value each.
namespace TORTEZA.SysMessagingItems
{
    public partial class ContactItem
    {
        /// <summary>
        /// Custom1..Custom4 hold no storage of their own. Each one reads and writes User1..User4,
        /// so a value set under either name shows under both.
        /// </summary>
        public string Custom1 { get { return User1; } set { User1 = value; } }
        public string Custom2 { get { return User2; } set { User2 = value; } }
        public string Custom3 { get { return User3; } set { User3 = value; } }
        public string Custom4 { get { return User4; } set { User4 = value; } }
    }
}
