namespace App_ElleVel.Models
{
    /// <summary>
    /// Electricity supply.
    /// </summary>
    public class EnergyContractSupply : BaseSupply
    {
    }
}
