namespace JalbeTra
{
    /// <summary>
    /// Values are implicit, None = 0 up to SHA512 = 5, so reordering renumbers them.
    /// </summary>
    public enum PasswordEncriptyon
    {
        None,
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
}
