// Stand-in for the HMI runtime's translation table: with no table, the text is given back.
namespace LanguageEditor
{
    public static class LanguageRuntime
    {
        public static string GetValue(string text)
        {
            return text;
        }
    }
}
