using JalbeTra;
using System;
using ServiceStack;

namespace SelleNo.Dto
{
    /// <summary>
    /// Reads the current terms, optionally for one account.
    /// </summary>
    public class GetTerms : IReturn<GetTermsResponse>
    {
        /// <summary> Probabilmente non serve e non va bene l'UserId dell'utente (Eventuale) </summary>
        public Guid? UserId { get; set; }

        /// <summary> Probabilmente non serve e non va bene l'ApiToken dell'utente (Eventuale) </summary>
        public string ApiToken { get; set; }

        /// <summary> Solo per la versione Backoffice </summary>
        public TermsApplication? Application { get; set; }

        /// <summary>
        /// True when the call comes from the app.
        /// </summary>
        public bool FromApp { get; set; }
    }
}
