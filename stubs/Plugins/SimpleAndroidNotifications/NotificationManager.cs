// Stand-in for the local notifications plugin: keeps the pending notifications, as the project's
// NotificationParams, in Pending, and prints each one sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }

    public static class NotificationManager
    {
        private static int _lastId;
        private static readonly List<NotificationParams> _pending = new List<NotificationParams>();

        public static IReadOnlyList<NotificationParams> Pending { get; } = _pending.AsReadOnly();

        /// <summary>
        /// Returns the new notification's id.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            var notification = new NotificationParams
            {
                Id = ++_lastId,
                Delay = delay,
                Title = title,
                Message = message,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor
            };
            _pending.Add(notification);
            Debug.Log($"Notification {notification.Id} in {delay}: {title}: {message}");
            return notification.Id;
        }

        public static void Cancel(int id)
        {
            _pending.RemoveAll(notification => notification.Id == id);
        }

        public static void CancelAll()
        {
            _pending.Clear();
        }
    }
}
