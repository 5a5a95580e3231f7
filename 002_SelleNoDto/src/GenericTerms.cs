/*
 * One terms document: version number, text, type and application enums, and acceptance and
 * new-user flags. GetUserDataResponse holds a list of these.
 */
using JalbeTra;

namespace SelleNo.Dto
{
    public class GenericTerms
    {
        public int VersionNumber { get; set; }
        public string Terms { get; set; }
        public TermsType Type { get; set; }
        public TermsApplication Application { get; set; }
        public bool Accepted { get; set; }
        public bool NewUser { get; set; }
    }
}
