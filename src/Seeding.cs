/// <summary>
/// One seed character per small number: 0-9 then A-Z (0..35).
/// </summary>
public static class Seeding
{
    /// <summary>
    /// Reads either case, since ToSeed upper-cases the seed; anything else reads as 0.
    /// </summary>
    public static int char2num(char c)
    {
        c = char.ToUpperInvariant(c);
        if (c >= '0' && c <= '9') { return c - '0'; }
        if (c >= 'A' && c <= 'Z') { return c - 'A' + 10; }
        return 0;
    }

    /// <summary>
    /// Out of range numbers are clamped to 0..35.
    /// </summary>
    public static char num2char(int n)
    {
        if (n < 0) { n = 0; }
        if (n > 35) { n = 35; }
        return n < 10 ? (char)('0' + n) : (char)('A' + n - 10);
    }
}
