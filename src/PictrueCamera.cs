/*
 * Captures a screenshot of either the whole screen or the screen area under one UI element, saves
 * it as a PNG and then runs an optional callback. CamramPicture starts the coroutine with the
 * inspector-assigned tr. The coroutine waits for the end of the frame, reads the pixels, encodes
 * them, writes the file, frees the texture and finally invokes the action set through SetAction.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using Alsanor.Hex4;

public class PictrueCamera : MonoBehaviour
{
    public Transform tr = null;

    System.Action _pthotoComplteAction = null;
    public void SetAction(System.Action ac_)
    {
        _pthotoComplteAction = ac_;
    }

    public void CamramPicture()
    {
        StartCoroutine(ShareImageEnumerator(false, tr));
    }

    private IEnumerator ShareImageEnumerator(bool saveLocal_, Transform ret_)
    {
        //记录截图
        yield return new WaitForEndOfFrame();

        // With a target, the size is its RectTransform rect truncated to whole pixels; a
        // 300.7-wide rect captures 300 columns. Without a target, the full screen size is used.
        int width = (ret_ == null) ? Screen.width : (int)ret_.GetComponent<RectTransform>().rect.width;
        int height = (ret_ == null) ? Screen.height : (int)ret_.GetComponent<RectTransform>().rect.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        if (null == ret_)
        {
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        }
        else
        {
            var pos = Camera.main.WorldToScreenPoint(ret_.position);
            // Screen y is counted from the bottom, so the rect is offset by the screen height
            // minus the target's y; it is the target's size.
            tex.ReadPixels(new Rect(0, Screen.height - pos.y, width, height), 0, 0);
        }

        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();
        string filename = fileName(tex.width, tex.height);
        // CamramPicture passes false, so the file goes under the writable Application.persistentDataPath.
        string path = saveLocal_ ? Application.dataPath + "/" + filename : Application.persistentDataPath + "/" + filename;
        File.WriteAllBytes(path, screenshot);
        // Unity textures are not garbage collected, so each capture destroys its own texture once
        // the bytes are written.
        Destroy(tex);

        if(_pthotoComplteAction != null)
        {
            _pthotoComplteAction();
        }
    }

    private string fileName(int width, int height)
    {
        // A 1080x1920 capture is named "screen_1080x1920_" followed by the current time to the
        // second.
        return string.Format("screen_{0}x{1}_{2}.png",
            width, height,
            GlobalUtility.TimeNow.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

}
