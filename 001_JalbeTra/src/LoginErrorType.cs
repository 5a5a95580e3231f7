/*
 * Lists the login outcomes, with 0 meaning no error.
 */
using System.ComponentModel;

namespace JalbeTra
{
    /// <summary>
    /// Uses System.ComponentModel Description, which GetEnumDescription does not read, so it
    /// returns an empty string here.
    /// </summary>
    public enum LoginErrorType
    {

        [Description("Nessuno")]
        None = 0,
        [Description("Credenziali errate")]
        CredentialError = 1,
        [Description("Utente non confermato")]
        UserNotValidated = 2,
    }
}
