namespace App_ElleVel.Converters
{
    /// <summary>
    /// The image of a bill type in the bill lists.
    /// </summary>
    public class ContractTypeImageBillConverter : BillTypeValueConverter
    {
        public ContractTypeImageBillConverter() : base("BollettaGas.png", "BollettaLuce.png", "BollettaCalore.png") { }
    }
}
