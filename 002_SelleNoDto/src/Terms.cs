using JalbeTra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleNo.Dto
{
    /// <summary>
    /// Get all terms since the last accepted terms for the user
    /// </summary>
    public class GetTermsResponse
    {
        /// <summary>
        /// All the terms from the account creation
        /// </summary>
        public List<GenericTerms> Terms { get; set; }
    }

    /// <summary>
    /// Save user acceptance of the terms
    /// </summary>
    /// <remarks>The same endpoint gets used in the public website, so the ApiToken is necessary for 
    /// validating the UserId, so that one user don't save terms for another</remarks>
    public class AcceptTerms : IHasReturnVoid
    {
        /// <summary>
        /// Per the existing remark, the server checks this id against ApiToken, so one user cannot
        /// record acceptance on another user's behalf.
        /// </summary>
        public Guid UserId { get; set; }
        public Guid DallerixId { get; set; }
        public string ApiToken { get; set; }
        public TermsType Type { get; set; }
        public TermsApplication Application { get; set; }
        /// <summary>
        /// Records acceptance of this exact terms version for the given Type and Application.
        /// </summary>
        public int VersionNumber { get; set; }
    }
}
