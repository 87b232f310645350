/*
 * Wraps a single FSourBillNo string, which is null until set.
 */
namespace PDAWebService.model
{
    public class SourBillNo
    {
        public string FSourBillNo { get; set; }
    }
}
