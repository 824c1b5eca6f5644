// Stand-in for the AppsFlyer analytics SDK: records the call in the log, sends nothing.
public static class AppsFlyer
{
    public static void setCustomerUserID(string id)
    {
        UnityEngine.Debug.Log("AppsFlyer: customer user id " + id);
    }
}
