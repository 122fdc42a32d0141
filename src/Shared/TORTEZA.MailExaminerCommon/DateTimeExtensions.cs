namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Named only by an alias in 011's Methods.cs; no member is used.</summary>
    public static partial class DateTimeExtensions
    {
    }
}
