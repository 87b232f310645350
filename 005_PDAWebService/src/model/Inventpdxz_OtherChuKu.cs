namespace PDAWebService.model
{
    /// <summary>
    /// The same entity as OtherChuKu_NoticeDelivery
    /// </summary>
    public class Inventpdxz_OtherChuKu : OtherChuKu_NoticeDelivery
    {
    }
}
