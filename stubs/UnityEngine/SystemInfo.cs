// Stand-in for Unity's SystemInfo (UnityEngine): the operating system description.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }
}
