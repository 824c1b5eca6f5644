namespace Achievement
{
    /// <summary>
    /// What an achievement counts; the number is the "type" of the achievement config.
    /// </summary>
    public enum Achievement_Type
    {
        Achievement_Type_Login = 1,
        Achievement_Type_Friend = 2,
        Achievement_Type_Invite_Friend = 3,
        Achievement_Type_Send_Energy = 4,
        Achievement_Type_Task = 5,
        Achievement_Type_Use_Boost = 6,
        Achievement_Type_Star = 7,
        Achievement_Type_Avatar = 8,
        Achievement_Type_Pass_Level = 9,
        Achievement_Type_Pass_Special_Level = 10,
        Achievement_Type_Normal_Clear_Times = 11,
        Achievement_Type_Share = 12
    }
}
