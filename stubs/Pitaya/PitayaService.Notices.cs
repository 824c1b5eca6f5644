// Stand-in for the game server's notices (Pitaya.Services): the notices it was given in this run, matched to this
// device as the notice request does; none otherwise. It holds no picture files: a notice's picture is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Alsanor.Environment;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        Dictionary<int, Notice> allNotices { get; }
        List<int> matchNoticeList { get; }
        List<int> matchNoticePopUp { get; }
        void RequestNoticeList();
        void loadTextureFile(string folder, string fileName, Action<Sprite> onLoaded, bool cache);
    }

    public partial class PitayaService
    {
        /// <summary>The server's notices (as it sends them); only what this run was given.</summary>
        public JSONNode noticeArray { get; set; }
        public Dictionary<int, Notice> allNotices { get; } = new Dictionary<int, Notice>();
        public List<int> matchNoticeList { get; } = new List<int>();
        public List<int> matchNoticePopUp { get; } = new List<int>();

        /// <summary>
        /// Takes the server's notices; those for this platform, language and app version whose time window is open
        /// are matched in their order, and the pop-up ones not muted today pop up.
        /// </summary>
        public void RequestNoticeList()
        {
            allNotices.Clear();
            matchNoticeList.Clear();
            matchNoticePopUp.Clear();
            foreach (var node in noticeArray ?? new JSONArray()) {
                var notice = new Notice();
                notice.Update(node);
                allNotices[notice.ID] = notice;
            }
            foreach (var notice in allNotices.Values.Where(Matches).OrderBy(n => n.order)) {
                matchNoticeList.Add(notice.ID);
                if (notice.pop_up == (int)Notice.Pop_Up_Type.Auto_Pop_Up
                    && !(user.noticePopUpMask.TryGetValue(notice.ID, out var day) && day == GlobalUtility.TimeNow.Date)) {
                    matchNoticePopUp.Add(notice.ID);
                }
            }
        }

        private static bool Matches(Notice notice)
        {
            var platform = Application.platform == RuntimePlatform.IPhonePlayer ? Notice.PlatformType.IOS_Platform : Notice.PlatformType.Android_Platform;
            var current = calmefen.Localization.GetCurrentLanguage();
            var language = current == SystemLanguage.Japanese ? Notice.LanguageType.Japanese_Language
                : current == SystemLanguage.English ? Notice.LanguageType.English_Language : Notice.LanguageType.Chinese_Language;
            var version = Version.Parse(BuildEnvironmentConfig.current.appVersion);
            var now = GlobalUtility.TimeNow;
            return (notice.platform == 0 || notice.platform == (int)platform)
                && (notice.language == 0 || notice.language == (int)language)
                && (string.IsNullOrEmpty(notice.version_min) || version >= Version.Parse(notice.version_min))
                && (string.IsNullOrEmpty(notice.version_max) || version <= Version.Parse(notice.version_max))
                && (string.IsNullOrEmpty(notice.start_time) || now >= DateTime.Parse(notice.start_time, CultureInfo.InvariantCulture))
                && (string.IsNullOrEmpty(notice.end_time) || now <= DateTime.Parse(notice.end_time, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Would download a picture the server hosts; it hosts none here, so a blank placeholder named after it loads.
        /// </summary>
        public void loadTextureFile(string folder, string fileName, Action<Sprite> onLoaded, bool cache)
        {
            onLoaded(Resources.Load<Sprite>(folder + fileName));
        }
    }
}
