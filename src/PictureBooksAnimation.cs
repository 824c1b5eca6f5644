using System.Collections.Generic;
using calmefen;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pages of the opened picture books, in order; the first is the current one. Each page is its file's
/// picture; the current page's story text (its file name's text) is typed out a letter at a time and can
/// pause.
/// </summary>
public class PictureBooksAnimation : MonoBehaviour
{
    /// <summary>
    /// Letters typed per second.
    /// </summary>
    public float textSpeed = 20f;
    public Text textStory;

    private readonly List<GameObject> pages = new List<GameObject>();
    private bool paused;
    private float typed;

    private GameObject current
    {
        get { return pages.Count > 0 ? pages[0] : null; }
    }

    public void AddPictureBook(string fileName)
    {
        var page = Instantiate(ResourcesEx.LoadResourcesOrLocal<GameObject>("PictureBooks/" + fileName), transform);
        page.name = fileName;
        pages.Add(page);
    }

    /// <summary>
    /// Null when no page is open.
    /// </summary>
    public string GetCurrentPictureBookFileName()
    {
        return current == null ? null : current.name;
    }

    public void SetAllPictureBooksActive(bool active)
    {
        foreach (var page in pages)
        {
            page.SetActive(active);
        }
    }

    public void SetCurrentPictureBookActive(bool active)
    {
        if (current != null)
        {
            current.SetActive(active);
        }
    }

    public void PauseCurrentTextWritterAnimation()
    {
        paused = true;
    }

    public void ResumeCurrentTextWritterAnimation()
    {
        paused = false;
    }

    /// <summary>
    /// Turns to the current page: it shows, and its text is typed from the start.
    /// </summary>
    public void PlayTurnPageAnimation()
    {
        SetCurrentPictureBookActive(true);
        typed = 0;
    }

    /// <summary>
    /// Turns the current page away.
    /// </summary>
    public void PlayCurrentPageTurnAnimation()
    {
        SetCurrentPictureBookActive(false);
    }

    void Update()
    {
        if (paused || current == null)
        {
            return;
        }
        string text = calmefen.Base.Localization.GetText(current.name);
        if (typed >= text.Length)
        {
            return;
        }
        typed = Mathf.Min(typed + textSpeed * Time.deltaTime, text.Length);
        textStory.text = text.Substring(0, (int)typed);
    }
}
