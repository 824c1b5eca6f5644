using System;
using calmefen;

/// <summary>
/// Jumps to an in-game screen named by a link (a notice's jump site): the view class of that name.
/// </summary>
public static class UIJump
{
    public static void Jump(string target)
    {
        var view = string.IsNullOrEmpty(target) ? null : Type.GetType(target);
        if (view == null) {
            Log.Warning("UIJump: no view " + target);
            return;
        }
        typeof(UIManager).GetMethod("OpenUI").MakeGenericMethod(view).Invoke(null, new object[] { null });
    }
}
