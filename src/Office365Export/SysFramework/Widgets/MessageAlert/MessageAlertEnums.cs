namespace SysFramework.Widgets.SysMessageAlert
{
    /// <summary>Buttons offered by a SysMessageAlert.</summary>
    public enum Choice
    {
        YESNO, OK, NO, YES
    }

    /// <summary>Kind of message (its icon).</summary>
    public enum MessageAlertType
    {
        ERROR, WARNING, INFORMATION, QUESTION
    }

    /// <summary>Brand whose look the alert takes.</summary>
    public enum BRAND_NAME
    {
        PRINOVEX, QUARENOR, SYNOMEX
    }
}
