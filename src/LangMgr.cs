/*
 * The game's texts in the player's language. The texts are written in Chinese, the one language
 * shipped, so a text is its own translation.
 */
public static class LangMgr
{
    public static string GetText(string text)
    {
        return text;
    }
}
