// Stand-in for the Twitter SDK (TwitterKit.Unity): no one is signed in here; a log-in fails and nothing is posted.
using System;

namespace TwitterKit.Unity
{
    public class TwitterSession
    {
    }

    public class ApiError
    {
        public int code;
        public string message;
    }

    public static partial class Twitter
    {
        /// <summary>
        /// The signed-in session; none here.
        /// </summary>
        public static TwitterSession Session
        {
            get { return null; }
        }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            failureCallback(new ApiError { message = "not signed in" });
        }

        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            failureCallback(new ApiError { message = "not signed in" });
        }
    }
}
