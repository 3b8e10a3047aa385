/// <summary>
/// Text to number conversions that fall back to a default instead of throwing.
/// </summary>
public static class ConvertUtility
{
    public static int ConvertToInt(string text, int defaultValue = 0)
    {
        int result;
        return int.TryParse(text, out result) ? result : defaultValue;
    }
}
