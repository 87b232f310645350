/*
 * Holds FItemID, FNumber, FShortNumber and FName with flags: FDeleted is an int, while FDetail and
 * FIsStockMgr are bools.
 */
namespace PDAWebService.model
{
    public class Stock
    {
        public int FItemID { get; set; }

        public int FDeleted { get; set; }

        public string FNumber { get; set; }

        public string FShortNumber { get; set; }

        public bool FDetail { get; set; }

        public bool FIsStockMgr { get; set; }

        public string FName { get; set; }
    }
}
