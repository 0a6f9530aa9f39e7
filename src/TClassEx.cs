/*
 * The encoding of the password kept in PlayerPrefs: every character is XOR-ed with the key, so
 * encoding twice with the same key gives the text back.
 */
using System.Text;

public static class TClassEx
{
    public static string ToEncString(string str, int key = -2)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder(str.Length);
        for (int i = 0; i < str.Length; i++)
        {
            sb.Append((char)(str[i] ^ (key & 0xFFFF)));
        }
        return sb.ToString();
    }
}
