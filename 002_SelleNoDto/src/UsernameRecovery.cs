namespace SelleNo.Dto
{
    /// <summary>
    /// Sends the username back through whichever contact is given.
    /// </summary>
    public class UsernameRecovery : IHasReturnVoid
    {
        //Username può essere o l'email o il numero di telefono
        //Uno dei due
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
    }
}
