namespace App_ElleVel.Converters
{
    /// <summary>
    /// The header image of a bill type, as QRSuccess shows it.
    /// </summary>
    public class ContractTypeImageHeaderConverter : BillTypeValueConverter
    {
        public ContractTypeImageHeaderConverter() : base("HeaderGas.png", "HeaderLuce.png", "HeaderCalore.png") { }
    }
}
