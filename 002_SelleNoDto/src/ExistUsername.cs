namespace SelleNo.Dto
{
    /// <summary>
    /// Checks whether a username is already taken.
    /// </summary>
    public class ExistUsername
    {
        public string Username { get; set; }
    }
}
