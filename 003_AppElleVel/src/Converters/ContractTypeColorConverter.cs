using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The colour of a bill type, as the dashboard gauge draws it.
    /// </summary>
    public class ContractTypeColorConverter : BillTypeValueConverter
    {
        public ContractTypeColorConverter() : base(Color.FromHex("93d0f6"), Color.FromHex("f9a01b"), Color.FromHex("f47736")) { }
    }
}
