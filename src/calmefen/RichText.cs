namespace calmefen
{
    /// <summary>
    /// A text that takes rich-text markup.
    /// </summary>
    public class RichText : UnityEngine.UI.Text
    {
    }
}
