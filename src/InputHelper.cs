public static class InputHelper
{
    /// <summary>
    /// The number in the text, or -1 when the text is not one.
    /// </summary>
    public static int ParseInt(string text)
    {
        int value;
        return int.TryParse(text, out value) ? value : -1;
    }
}
