namespace SelleNo.Dto
{
    //non serve parametro
    public class GetQRCode
    {
    }
}
