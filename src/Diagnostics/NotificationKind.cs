/*
 * Kind of notification FormErro shows; From always sets Error.
 */
namespace SOLLATRA.LibCore.Diagnostics
{
    public enum NotificationKind
    {
        Error,
        Warning,
        Info,
        Success
    }
}
