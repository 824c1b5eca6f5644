// Stand-in for the Facebook SDK's sharing (Facebook.Unity): no one is signed in here, so a share fails with an
// error and posts nothing.
using System;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface IShareResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string PostId { get; }
    }

    public static partial class FB
    {
        private class ShareResult : IShareResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public string PostId { get; set; }
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            callback(new ShareResult { Error = "not signed in" });
        }
    }
}
