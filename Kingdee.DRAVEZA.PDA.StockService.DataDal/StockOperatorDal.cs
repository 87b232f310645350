/*
 * Reads stock master data (cost objects, warehouses and their locations, items by barcode and
 * unit, employees, purchase styles, suppliers, auxiliary properties, batches, unit groups and
 * price-policy prices) and checks that an entry's warehouse and location belong together. Every
 * read goes through Query with named parameters and a connection of its own from Con, so the calls
 * share no state and can run in any order. Client IDs arrive as strings and pass through Id, which
 * turns anything that is not an int into 0. Command only builds commands, and ExecuteInTran
 * attaches them to one connection and transaction when it runs them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 基础资料、采购入库、序列号与库存
    /// </summary>
    public partial class StockOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// 采购方式的辅助资料类别
        /// </summary>
        private const int POStyleTypeID = 162;

        #region 基础资料
        /// <summary>
        /// 成本对象
        /// </summary>
        public static DataTable Search_CostObjInfo()
        {
            return Query(SqlRemark.Stock_CostObj_Sql);
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static DataTable Search_StockInfo()
        {
            return Query(SqlRemark.Stock_StockInfo_Sql);
        }

        /// <summary>
        /// 仓库下的仓位
        /// </summary>
        public static DataTable Search_StockPlace(Condition condition)
        {
            // A missing or non-numeric FStock becomes 0, so the query runs with stock ID 0 instead
            // of throwing.
            return Query(SqlRemark.Stock_StockPlace_Sql, P("@FStockID", Id(condition.FStock)));
        }

        /// <summary>
        /// 按条码(或代码)和单位名称取物料
        /// </summary>
        public static DataTable SearchItemInfo(Condition condition)
        {
            // A null barcode or unit name is sent as an empty string rather than DBNull, so the
            // SQL compares against empty text instead of NULL.
            return Query(SqlRemark.Stock_ItemInfo_Sql, P("@FBarcode", condition.FBarcode ?? ""), P("@FUnitName", condition.FUnitName ?? ""));
        }

        /// <summary>
        /// 职员
        /// </summary>
        public static DataTable Search_T_EmpInfo()
        {
            return Query(SqlRemark.Stock_Emp_Sql);
        }

        /// <summary>
        /// 采购方式
        /// </summary>
        public static DataTable Search_POType()
        {
            return Query(SqlRemark.Stock_SubMessage_Sql, P("@FTypeID", POStyleTypeID));
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public static DataTable Search_Supplier()
        {
            return Query(SqlRemark.Stock_Supplier_Sql);
        }

        /// <summary>
        /// 物料的辅助属性
        /// </summary>
        public static ItemAux Search_ItemAuxPropInfo(Condition condition)
        {
            ItemAux aux = new ItemAux();
            aux.AuxpropDesc = Query(SqlRemark.Stock_AuxClass_Sql, P("@FItemID", Id(condition.FItemID)));
            aux.AuxpropInfo = Query(SqlRemark.Stock_AuxProp_Sql, P("@FItemID", Id(condition.FItemID)));
            // With no description row the class fields keep whatever values ItemAux starts with,
            // and both tables are still returned, possibly empty.
            if (aux.AuxpropDesc.Rows.Count > 0)
            {
                DataRow row = aux.AuxpropDesc.Rows[0];
                aux.ItemClassID = Convert.ToInt64(row["FItemClassID"]);
                aux.ItemClassName = row["FName"].ToString();
                aux.AuxpropType = Convert.ToInt64(row["FType"]);
                // Only a positive class ID marks the item as having auxiliary properties; for
                // example, FItemClassID 0 leaves IsAuxprop false.
                aux.IsAuxprop = aux.ItemClassID > 0;
            }
            return aux;
        }

        /// <summary>
        /// 物料在库的批号
        /// </summary>
        public static DataTable GetStockBatchNo(Condition condition)
        {
            return Query(SqlRemark.Stock_BatchNo_Sql, P("@FItemID", Id(condition.FItemID)));
        }

        /// <summary>
        /// 物料所在单位组的单位
        /// </summary>
        public static DataTable GetItemUnitGroup(Condition condition)
        {
            return Query(SqlRemark.Stock_UnitGroup_Sql, P("@FItemID", Id(condition.FItemID)));
        }

        /// <summary>
        /// 价格政策中的单价：先找该单位的价格，没有时取基本单位价格乘以换算系数
        /// </summary>
        public static DataTable GetICPrcPly(Condition condition)
        {
            // The first lookup asks for the requested unit with coefficient 1, since a price
            // stored for that unit needs no conversion.
            DataTable dt = Query(SqlRemark.Stock_PrcPly_Sql, PrcPlyParams(condition, Id(condition.FUnitID), 1m));
            // Only an empty first result triggers the second lookup, which sends DBNull as the
            // unit and the client's coefficient. PrcPlyParams builds a new array for each call
            // because an SqlParameter that already belongs to one command's collection cannot be
            // added to another.
            if (dt.Rows.Count == 0)
            {
                //没有该单位的价格：@FUnitID 为空时取基本单位的价格
                dt = Query(SqlRemark.Stock_PrcPly_Sql, PrcPlyParams(condition, null, condition.FCoefficient));
            }
            return dt;
        }

        private static SqlParameter[] PrcPlyParams(Condition condition, object unitID, object coefficient)
        {
            // FQty goes through Dec, so an empty or non-numeric quantity is sent as 0 instead of
            // throwing.
            return new SqlParameter[] { P("@FItemID", Id(condition.FItemID)), P("@FRelatedID", Id(condition.FRelatedID)), P("@FAuxPropID", Id(condition.FAuxPropID)),
                P("@FQty", Dec(condition.FQty)), P("@FUnitID", unitID), P("@FCoefficient", coefficient) };
        }
        #endregion

        #region 仓库仓位检查
        /// <summary>
        /// 检查分录的仓库和仓位：入库检查收货仓库 FDCStockID/FDCSPID，出库检查发货仓库 FStock/FSCSPID。
        /// 仓库须存在；启用仓位管理的仓库须选仓位且仓位属于该仓库。
        /// </summary>
        public static bool CheckStockPlaceIsOK(Condition con, out string errMsg, bool isIn, bool isOut)
        {
            errMsg = string.Empty;
            // The receiving side is checked first, so when both flags are set and both sides fail,
            // errMsg holds only the receiving warehouse's message. With both flags false the entry
            // passes without any query.
            if (isIn && !CheckStockPlace(con.FDCStockID, con.FDCSPID, out errMsg))
            {
                return false;
            }
            if (isOut && !CheckStockPlace(con.FStock, con.FSCSPID, out errMsg))
            {
                return false;
            }
            return true;
        }

        private static bool CheckStockPlace(string stockID, string placeID, out string errMsg)
        {
            errMsg = string.Empty;
            DataTable stock = Query(SqlRemark.Stock_CheckStock_Sql, P("@FStockID", Id(stockID)));
            if (stock.Rows.Count == 0)
            {
                errMsg = string.Format("仓库{0}不存在!", stockID);
                return false;
            }
            if (!Convert.ToBoolean(stock.Rows[0]["FIsStockMgr"]))
            {
                return true;
            }
            string stockName = stock.Rows[0]["FName"].ToString();
            // A null, empty or non-numeric placeID maps to 0 and counts as no location chosen.
            if (Id(placeID) == 0)
            {
                errMsg = string.Format("仓库{0}启用了仓位管理，请选择仓位!", stockName);
                return false;
            }
            // The pair query must return at least one row; a location that belongs to another
            // warehouse returns none and fails.
            if (Query(SqlRemark.Stock_CheckStockPlace_Sql, P("@FStockID", Id(stockID)), P("@FSPID", Id(placeID))).Rows.Count == 0)
            {
                errMsg = string.Format("仓位{0}不属于仓库{1}!", placeID, stockName);
                return false;
            }
            return true;
        }
        #endregion

        #region 参数化SQL
        internal static SqlParameter P(string name, object value)
        {
            // A SqlParameter whose Value is null is not sent to the server at all, so null is
            // replaced with DBNull.Value to pass SQL NULL instead.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        internal static int Id(string value)
        {
            int id;
            // For example 12 gives 12, while null, abc or a number beyond the int range gives 0.
            return int.TryParse(value, out id) ? id : 0;
        }

        /// <summary>
        /// 客户端传来的数字作参数：不是数字时抛出 FormatException，与拼进 SQL 时一样失败
        /// </summary>
        internal static decimal Num(string value)
        {
            // Unlike Id and Dec there is no default: under the invariant culture 1.5 parses, while
            // 1,5 throws FormatException and null throws ArgumentNullException.
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static decimal Dec(string value)
        {
            decimal number;
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// 带参数查询
        /// </summary>
        internal static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(Con))
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
            {
                // Fill opens and closes the connection itself. The parameters then belong to this
                // command's collection, so one array must not be passed to Query twice.
                adapter.SelectCommand.Parameters.AddRange(parameters);
                adapter.Fill(dt);
            }
            return dt;
        }

        internal static SqlCommand Command(string sql, params SqlParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(sql);
            cmd.Parameters.AddRange(parameters);
            return cmd;
        }

        /// <summary>
        /// 一个事务中依次执行各语句，返回影响的行数
        /// </summary>
        internal static int ExecuteInTran(params SqlCommand[] commands)
        {
            int rows = 0;
            using (SqlConnection conn = new SqlConnection(Con))
            {
                conn.Open();
                // Commands run in the given order inside one transaction, and any exception rolls
                // all of them back and is rethrown, so the caller sees every change or none. An
                // empty list commits nothing and returns 0, and a statement that reports no row
                // count adds -1 to the total.
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (SqlCommand cmd in commands)
                    {
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        rows += cmd.ExecuteNonQuery();
                    }
                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
            }
            return rows;
        }
        #endregion
    }
}
