namespace App_ElleVel.Converters
{
    /// <summary>
    /// The image of a bill type on the contract cards.
    /// </summary>
    public class ContractTypeImageConverter : BillTypeValueConverter
    {
        public ContractTypeImageConverter() : base("ContrattoGas.png", "ContrattoLuce.png", "ContrattoCalore.png") { }
    }
}
