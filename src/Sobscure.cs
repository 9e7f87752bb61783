using System.Collections.Generic;
using System.Text;

/// <summary>
/// Keyed text scrambling for the sealed message: UTF-8 bytes XORed with a stream from a small
/// xorshift generator seeded by the int, written 6 bits a character in letters, digits, '-' and
/// '.', so it can ride after the '&' of a seed. The wrong seed just reads other text.
/// </summary>
public static class Sobscure
{
    const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-.";

    public static string SeededEncrypt(int seed, string text)
    {
        if (text == null) { return ""; }
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        Scramble(seed, bytes);
        StringBuilder sb = new StringBuilder();
        int acc = 0, bits = 0;
        foreach (byte b in bytes)
        {
            acc = (acc << 8) | b;
            bits += 8;
            while (bits >= 6)
            {
                bits -= 6;
                sb.Append(chars[(acc >> bits) & 63]);
            }
            acc &= (1 << bits) - 1;
        }
        // Leftover bits are padded with zeros into one last character.
        if (bits > 0) { sb.Append(chars[(acc << (6 - bits)) & 63]); }
        return sb.ToString();
    }

    /// <summary>
    /// Returns "" for text with characters outside the alphabet.
    /// </summary>
    public static string SeededDecrypt(int seed, string text)
    {
        if (text == null) { return ""; }
        List<byte> bytes = new List<byte>();
        int acc = 0, bits = 0;
        foreach (char c in text)
        {
            int v = chars.IndexOf(c);
            if (v < 0) { return ""; }
            acc = (acc << 6) | v;
            bits += 6;
            if (bits >= 8)
            {
                bits -= 8;
                bytes.Add((byte)(acc >> bits));
            }
            acc &= (1 << bits) - 1;
        }
        byte[] b = bytes.ToArray();
        Scramble(seed, b);
        // Bad UTF-8 (from a wrong seed) decodes to replacement characters, it does not throw.
        return Encoding.UTF8.GetString(b);
    }

    /// <summary>
    /// XORs the bytes with the seed's stream; doing it twice gives the bytes back.
    /// </summary>
    static void Scramble(int seed, byte[] bytes)
    {
        uint x = (uint)seed * 2654435761u ^ 0x9E3779B9u;
        if (x == 0) { x = 1; }
        for (int i = 0; i < bytes.Length; i++)
        {
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            bytes[i] ^= (byte)(x >> 24);
        }
    }
}
