// Stand-in for the native share plug-in (SWorker): no LINE or Instagram app is installed here, so a post is not
// available.
using System;

namespace SWorker
{
    public enum SocialWorkerResult
    {
        Success,
        NotAvailable,
        Error
    }

    public static class SocialWorker
    {
        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            onResult(SocialWorkerResult.NotAvailable);
        }

        public static void PostInstagram(string imagePath, Action<SocialWorkerResult> onResult)
        {
            onResult(SocialWorkerResult.NotAvailable);
        }
    }
}
