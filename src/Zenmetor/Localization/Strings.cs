namespace Zenmetor.Localization
{
    /// <summary>
    /// The game's texts. Keys are the English texts, and English is the one language shipped.
    /// </summary>
    public static class Strings
    {
        public static string GetString(string key)
        {
            return key;
        }
    }
}
