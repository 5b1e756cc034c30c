using System;
using System.Text;

/// <summary>
/// Reads the claims of a JSON Web Token. The game only reads its own token's claims, so the
/// signature is not checked.
/// </summary>
public static class JsonWebToken
{
    /// <summary>
    /// Returns the token's payload as JSON text.
    /// </summary>
    public static string Decode(string token, string key)
    {
        string[] parts = token.Split('.');
        if (parts.Length != 3)
        {
            throw new ArgumentException("Token must consist of 3 delimited dot parts");
        }

        return Encoding.UTF8.GetString(base64UrlDecode(parts[1]));
    }

    private static byte[] base64UrlDecode(string input)
    {
        string output = input.Replace('-', '+').Replace('_', '/');
        switch (output.Length % 4)
        {
            case 2: output += "=="; break;
            case 3: output += "="; break;
        }
        return Convert.FromBase64String(output);
    }
}
