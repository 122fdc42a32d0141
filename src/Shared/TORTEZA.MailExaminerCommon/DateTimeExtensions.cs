namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Named only by an alias in the MSG writer's Methods.cs; no member is used.</summary>
    public static partial class DateTimeExtensions
    {
    }
}
