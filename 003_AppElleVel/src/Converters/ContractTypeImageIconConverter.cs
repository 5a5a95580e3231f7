namespace App_ElleVel.Converters
{
    /// <summary>
    /// The small icon of a bill type.
    /// </summary>
    public class ContractTypeImageIconConverter : BillTypeValueConverter
    {
        public ContractTypeImageIconConverter() : base("IcoGas.png", "IcoLuce.png", "IcoCalore.png") { }
    }
}
