/*
 * Defines two enums with values 0 and 1, so the default of each is its first member.
 */
namespace JalbeTra
{
    public enum TermsType
    {
        Condition = 0,
        Privacy = 1
    }
    public enum TermsApplication
    {
        DallerixID = 0,
        Energia = 1
    }
}
