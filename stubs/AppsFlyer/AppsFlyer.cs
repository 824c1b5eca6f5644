// Stand-in for the AppsFlyer analytics SDK: records the call in the log, sends nothing.
public static class AppsFlyer
{
    public static void setCustomerUserID(string id)
    {
        UnityEngine.Debug.Log("AppsFlyer: customer user id " + id);
    }

    public static void trackRichEvent(string eventName, System.Collections.Generic.Dictionary<string, string> values)
    {
        UnityEngine.Debug.Log("AppsFlyer: event " + eventName);
    }
}
