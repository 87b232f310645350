namespace PDAWebService.model
{
    /// <summary>
    /// 与OtherChuKu_NoticeDelivery相同的实体
    /// </summary>
    public class Inventpdxz_OtherChuKu : OtherChuKu_NoticeDelivery
    {
    }
}
