/*
 * Two property-only classes: StockPlace types FSPID as an int, while StockPH holds every member as
 * a string, FItemID and FIsPositionsManage1 included.
 */
namespace PDAWebService.model
{
    public class StockPlace
    {
        public int FSPID { get; set; }

        public string FNumber { get; set; }

        public string FName { get; set; }

        public string FDescription { get; set; }
    }

    /// <summary>
    /// Unlike Select_DistributionList, where FIsPositionsManage1 is a bool, here it is a string and
    /// reads null until set.
    /// </summary>
    public class StockPH
    {
        public string FItemID { get; set; }
        public string FNumber { get; set; }
        public string FLevel { get; set; }
        public string FName { get; set; }
        public string FDeleted { get; set; }
        public string FShortNumber { get; set; }
        public string FDetail { get; set; }
        public string FIsPositionsManage1 { get; set; }
    }
}
