// Stands in for Hardcodet.NotifyIcon.Wpf (not served here). H.NotifyIcon.Wpf, which this project
// references, already maps the XAML namespace http://www.hardcodet.net/taskbar to its own
// TaskbarIcon (ToolTipText, ContextMenu, TrayLeftMouseDown, Dispose), so a second TaskbarIcon
// under that namespace would make `tb:TaskbarIcon` ambiguous. This file adds what it lacks:
// Hardcodet's BalloonIcon and TaskbarIcon.ShowBalloonTip, handed on to ShowNotification.
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}

/// <summary>
/// In the global namespace so that callers reach ShowBalloonTip as they would Hardcodet's instance
/// method, without a using.
/// </summary>
public static class TaskbarIconBalloonExtensions
{
    public static void ShowBalloonTip(this H.NotifyIcon.TaskbarIcon icon, string title, string message,
        Hardcodet.Wpf.TaskbarNotification.BalloonIcon symbol)
    {
        icon.ShowNotification(title, message, symbol switch
        {
            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info => NotificationIcon.Info,
            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning => NotificationIcon.Warning,
            Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Error => NotificationIcon.Error,
            _ => NotificationIcon.None
        });
    }
}
