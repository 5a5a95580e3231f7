/*
 * Pairs a consumption total with a total amount, both held as decimals.
 */
namespace App_ElleVel.Models
{
    public class Consumption
    {
        public decimal Total { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
