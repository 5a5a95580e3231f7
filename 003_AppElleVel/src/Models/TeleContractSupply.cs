namespace App_ElleVel.Models
{
    /// <summary>
    /// District heating supply.
    /// </summary>
    public class TeleContractSupply : BaseSupply
    {
    }
}
