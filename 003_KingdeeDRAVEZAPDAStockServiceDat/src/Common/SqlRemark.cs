namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    public partial class SqlRemark
    {
        public SqlRemark()
        {
        }
    }
}
