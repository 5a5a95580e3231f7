namespace SelleNo.Dto
{
    /// <summary>
    /// Marks the requests that answer nothing: the app sends them one-way.
    /// </summary>
    public interface IHasReturnVoid
    {
    }
}
