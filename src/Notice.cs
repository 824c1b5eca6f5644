/*
 * Holds one notice record whose public properties are filled from a JSON node by Update. The
 * nested enums list named integer values, but the properties themselves stay plain ints and
 * strings.
 */
using Alsanor.Foundation.Json;

public class Notice
{
    public Notice()
    {
    }

    public int ID { get; set; }
    public int order { get; set; }
    public int platform { get; set; }
    public int language { get; set; }
    /// <summary>
    /// Versions, date and start and end times are kept as the raw strings from the JSON. Nothing
    /// here parses or compares them.
    /// </summary>
    public string version_min { get; set; }
    public string version_max { get; set; }
    public string date { get; set; }
    public string title { get; set; }
    public string subtitle { get; set; }
    public string content { get; set; }
    public string picture { get; set; }
    public int jump_type { get; set; }
    public string jump_site { get; set; }
    public string start_time { get; set; }
    public string end_time { get; set; }
    public int pop_up { get; set; }
    public int unlock_level { get; set; }
    public int dailyclose { get; set; }


    /// <summary>
    /// Overwrites every property from the node, key by key. Each read passes 0 or null as its
    /// fallback value.
    /// </summary>
    public void Update(JSONNode data)
    {
        // The JSON key is lowercase "id", unlike the property name.
        ID = data.GetInt("id", 0);
        order = data.GetInt("order", 0);
        platform = data.GetInt("platform", 0);
        language = data.GetInt("language", 0);
        version_min = data.GetString("version_min", null);
        version_max= data.GetString("version_max", null);
        date = data.GetString("date", null);
        title = data.GetString("title", null);
        subtitle = data.GetString("subtitle", null);
        content = data.GetString("content", null);
        picture = data.GetString("picture", null);
        jump_type = data.GetInt("jump_type", 0);
        jump_site = data.GetString("jump_site", null);
        start_time = data.GetString("start_time", null);
        // end_time is read from the "over_time" key, so the incoming JSON must use that name for
        // the end time.
        end_time = data.GetString("over_time", null);
        pop_up = data.GetInt("pop_up", 0);
        unlock_level = data.GetInt("unlock_level", 0);
        dailyclose = data.GetInt("dailyclose", 0);
    }

    public enum PlatformType
    {
        All_Platform = 0,
        Android_Platform = 1,
        IOS_Platform =2 
    }

    public enum LanguageType
    {
        All_Language = 0,
        Japanese_Language = 1,
        English_Language =2,
        Chinese_Language=3,
       
    }

    public enum JumpType
    {

        Cant_Jump = 0,
        Jump_To_View = 1,
        Jump_To_Web = 2,
    }

    public enum Pop_Up_Type
    {
        Dont_Auto_Pop_Up = 0,
        Auto_Pop_Up = 1,
    }
    public enum DaiLyCloseType
    {
        Cant_Daily_Close = 0,
        Can_Daily_Close = 1,
    }
}
