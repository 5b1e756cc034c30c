/// <summary>
/// All currently implemented hashing options for the Json Web Token.
/// </summary>
public enum JwtHashAlgorithm
{
    /// <summary>
    /// Implicit values are 0 to 2. Reordering the members changes any stored numbers.
    /// </summary>
    RS256,
    HS384,
    HS512
}
