namespace App_ElleVel.Common
{
    /// <summary>
    /// The account's personal data. It has the field names of GetUserDataResponse,
    /// UpdateUserDataResponse and UpdateUserData, so ConvertTo maps it both ways.
    /// </summary>
    public class DallerixIdUserData : SelleNo.Dto.UpdateUserDataResponse
    {
    }
}
