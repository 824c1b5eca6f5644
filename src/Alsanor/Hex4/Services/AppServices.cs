using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The application's life cycle (pause, resume, quit).
    /// </summary>
    public interface ILifeCycleService
    {
    }

    public class LifeCycleService : MonoBehaviour, ILifeCycleService
    {
    }

    /// <summary>
    /// Texts in the current language.
    /// </summary>
    public interface ILocalizationService
    {
        string GetText(string key, params object[] args);
    }

    public class LocalizationService : MonoBehaviour, ILocalizationService
    {
        public string GetText(string key, params object[] args)
        {
            return calmefen.Base.Localization.GetTextFormat(key, args);
        }
    }

    /// <summary>
    /// Local notifications.
    /// </summary>
    public interface INotificationService
    {
    }

    public class NotificationService : MonoBehaviour, INotificationService
    {
    }

    /// <summary>
    /// The platform's achievements.
    /// </summary>
    public interface IAchievementsService
    {
    }

    public class AchievementsService : MonoBehaviour, IAchievementsService
    {
    }
}
