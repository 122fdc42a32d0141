namespace Office365Export.Classes
{
    /// <summary>
    /// This class containes properties of AlertMessage control
    /// </summary>
    public class AlertParams
    {
        /// <summary>
        /// CompanyName attribute of AlertMessage control, just shows the name of the company 
        /// on AlertMessage control
        /// </summary>
        public string CompanyName;

        /// <summary>
        /// ProductName attribute of AlertMessage control, just shows the name of the ProductName 
        /// on AlertMessage control
        /// </summary>        
        public string ProductName;

        /// <summary>
        /// MessageText attribute of AlertMessage control, just shows the name of the MessageText 
        /// on AlertMessage control
        /// </summary>
        public string Message;

        public string LinkValue;
        /// <summary>
        /// Choice attribute of AlertMessage control, just set the type of Choice 
        /// on AlertMessage control
        /// </summary>
        public Common.Choice ChoiceBtn;

        /// <summary>
        /// IconType attribute of AlertMessage control, just set the type of IconType 
        /// on AlertMessage control
        /// </summary>        
        public Common.IconType ObjIconType;

        /// <summary>
        /// Constructor to set default values
        /// </summary>
        public AlertParams()
        {
            // All strings start empty rather than null, so a default instance never holds null
            // text, though these public fields can still be set to null afterwards.
            CompanyName = string.Empty;
            ProductName = string.Empty;
            Message = string.Empty;
            LinkValue = string.Empty;
            // Without further settings, an alert offers the OK choice with the information icon.
            ChoiceBtn = Common.Choice.OK;
            ObjIconType = Common.IconType.INFORMATION;
        }
    }
}
