/*
 * Builds SQL fragments that limit a caller's query to the rows the current user may reach under
 * the data-right schemas assigned to them. Each public method first loads the user's schemas from
 * t_DataRightSchema, joined to t_DataRightSchemaUser and ICClassType and filtered by the requested
 * operation bits. It then returns a condition string, and passes extra join clauses back through
 * an out parameter. The caller must put the join text into its FROM clause and the condition into
 * its WHERE clause, because the condition refers to the join aliases. Both item-level overloads
 * assemble their LEFT JOIN chain through BuildItemDataRightSQL2.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Kingdee.K3.DataAccess
{
	/// <summary>
	/// 数据权限检查
	/// </summary>
	public class DataRightChecker
	{
		/// <summary>
        /// 取得基础数据的数据权限SQL
		/// </summary>
        public static string GetBaseDataRightSQL(CDataSource DataSource, int Operation, Vector vctCheckList, out string strSQLFROM)
        {
            // A "0" is always appended, so an empty vector still gives a valid IN (0) list. For
            // example, class types 5 and 7 produce "5,7,0".
            string strBaseTypeList = "";
            foreach (Dictionary dicBaseCheck in vctCheckList)
            {
                strBaseTypeList += dicBaseCheck["FBaseClassTypeID"] + ",";
            }

            strBaseTypeList += "0";

            string strSQL = "SELECT  t1.FFrom,t1.FWhere,FUseKey,FOperation,t1.FFirstTableName,t3.FPrimaryKey,t1.FClassTypeID FROM t_DataRightSchema t1  \n\r";
            strSQL += " INNER JOIN  t_DataRightSchemaUser t2 ON t1.FSchemaID=t2.FSchemaID \n\r";
            strSQL += " INNER JOIN  ICClassType t3 ON t1.FClassTypeID=t3.FID \n\r";
            // The bitwise test keeps only schemas whose FOperation holds every bit of Operation.
            // With Operation 2, an FOperation of 6 passes (6 & 2 = 2) but 4 does not.
            strSQL = strSQL + " WHERE t2.FUserID=@UserID AND  FOperation &" + Operation + "=" + Operation;
            strSQL = strSQL + " AND t1.FClassTypeID IN (" + strBaseTypeList + ")";

            SqlParameter param = new SqlParameter("@UserID", DataSource.UserID);
            DataTable dtRight = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, strSQL, new SqlParameter[] { param }).Tables[0];
            DataView dvRight = new DataView(dtRight);

            string strAccessRight = "";
            string strSQLFROMTemp = "";
            DataRowView drDRSchema;
            int m = 1;
            foreach (Dictionary dicBaseCheck in vctCheckList)
            {
                // Only the first row in the view for each class type is used, so any further
                // schemas for that type are ignored.
                dvRight.RowFilter = string.Format(" FClassTypeID={0}", dicBaseCheck["FBaseClassTypeID"]);

                if (dvRight.Count > 0)
                {
                    drDRSchema = dvRight[0];

                    // When the schema filters the caller's own source table, its WHERE text is
                    // inlined with that table name replaced by the caller's alias. Each fragment
                    // ends in " AND\r\n", so the caller must follow it with another condition.
                    if (drDRSchema["FFrom"].ToString().Equals(dicBaseCheck["FSrcTableName"].ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        strAccessRight += StringLib.CustomReplace(drDRSchema["FWHERE"].ToString(), drDRSchema["FFrom"].ToString(), dicBaseCheck["FSrcTableNameAs"].ToString(), '\'') + " AND\r\n";
                    }
                    else
                    {
                        // Otherwise an INNER JOIN to a subquery of permitted primary keys is
                        // added, so rows without a matching key fall out of the result.
                        strSQLFROMTemp += string.Format("\r\n INNER JOIN (" +
                        "SELECT {0}.{1} FROM {2} WHERE {3} ) AccessRight{4}", drDRSchema["FFirstTableName"], drDRSchema["FPrimaryKey"], drDRSchema["FFrom"], drDRSchema["FWHere"], m);
                        strSQLFROMTemp += string.Format(" ON AccessRight{0}.{1} ={2}.{3} ", m, drDRSchema["FPrimaryKey"], dicBaseCheck["FTableName"], dicBaseCheck["FFieldName"]);
                        // m advances only when a join is emitted, which keeps the aliases
                        // AccessRight1, AccessRight2 and so on unique.
                        m = m + 1;
                    }
                }
            }

            // Both outputs stay empty when no schema matches any checked class type.
            strSQLFROM = strSQLFROMTemp;
            return strAccessRight;
        }


		/// <summary>
		/// 取得内码的数据权限SQL
		/// </summary>
        public static string GetItemDataRightSQL(CDataSource DataSource, int Operation, Dictionary dctField, out string strSQLFROM)
        {
            string strSQL = "SELECT  t1.FFrom,t1.FWhere,FUseKey,FOperation,t1.FFirstTableName,t3.FPrimaryKey,t1.FClassTypeID FROM t_DataRightSchema t1  \n\r";
            strSQL += " INNER JOIN  t_DataRightSchemaUser t2 ON t1.FSchemaID=t2.FSchemaID \n\r";
            strSQL += " INNER JOIN  ICClassType t3 ON t1.FClassTypeID=t3.FID \n\r";
            strSQL = strSQL + " WHERE t2.FUserID=@UserID AND  FOperation &" + Operation + "=" + Operation;
            // Only class type IDs from 3000000 to 3999999 inclusive are read.
            strSQL += " AND t1.FClassTypeID <=3999999 AND t1.FClassTypeID>=3000000";

            SqlParameter param = new SqlParameter("@UserID", DataSource.UserID);
            DataTable dtRight = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, strSQL, new SqlParameter[] { param }).Tables[0];
            DataView dvRight = new DataView(dtRight);
            string strSQLFROMTemp = "";
            // Passing false makes the builder add a catch-all join that admits items whose classes
            // have no schema.
            string strAccessRight = BuildItemDataRightSQL2(dvRight, ref strSQLFROMTemp, dctField, false);
            strSQLFROM = strSQLFROMTemp;
            return strAccessRight;
        }

        /// <summary>
        /// 取得内码的数据权限SQL
        /// </summary>
        public static string GetItemDataRightSQL(CDataSource DataSource, int Operation, Dictionary dctField, out string strSQLFROM, Vector vctItemClassID)
        {
            string strItemClassList = "";
            foreach (int vItemClassID in vctItemClassID)
            {
                strItemClassList += vItemClassID + ",";
            }

            strItemClassList += "0";

            string strSQL = "SELECT  t1.FFrom,t1.FWhere,FUseKey,FOperation,t1.FFirstTableName,t3.FPrimaryKey,t1.FClassTypeID FROM t_DataRightSchema t1  \n\r";
            strSQL += " INNER JOIN  t_DataRightSchemaUser t2 ON t1.FSchemaID=t2.FSchemaID \n\r";
            strSQL += " INNER JOIN  ICClassType t3 ON t1.FClassTypeID=t3.FID \n\r";
            strSQL = strSQL + " WHERE t2.FUserID=@UserID AND  FOperation &" + Operation + "=" + Operation;
            strSQL += " AND t1.FClassTypeID <=3999999 AND t1.FClassTypeID>=3000000";
            // The range and the explicit list both apply here, and the appended 0 lies outside the
            // range, so it never matches.
            strSQL = strSQL + " AND t1.FClassTypeID IN (" + strItemClassList + ")";

            SqlParameter param = new SqlParameter("@UserID", DataSource.UserID);
            DataTable dtRight = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, strSQL, new SqlParameter[] { param }).Tables[0];
            DataView dvRight = new DataView(dtRight);
            string strSQLFROMTemp = "";
            // Passing true adds no catch-all join, so only items admitted by one of the loaded
            // schemas pass.
            string strAccessRight = BuildItemDataRightSQL2(dvRight, ref strSQLFROMTemp, dctField, true);
            strSQLFROM = strSQLFROMTemp;
            return strAccessRight;
        }


        /// <summary>
        /// 构建内码的数据权限SQL
        /// </summary>
        private static string BuildItemDataRightSQL2(DataView dvItemDataRight, ref string strFrom, Dictionary dctField, bool bhaveItemClassID)
        {
            string strItemClassList = "";
            string strAccessRight = "";
            int index = 1;
            // Each schema adds a LEFT JOIN aliased ItemDataRight{index} and an IS NOT NULL test.
            // The tests are joined by OR, so a row passes if any schema admits it.
            foreach (DataRowView drSchema in dvItemDataRight)
            {
                strFrom = strFrom + "\r\n LEFT JOIN ( \r\n";
                strFrom = strFrom + string.Format("  SELECT {0}.{1} as FItemID FROM {2} WHERE {3} )",
                     drSchema["FFirstTableName"], drSchema["FPrimaryKey"], drSchema["FFrom"], drSchema["FWHere"]);

                strFrom += string.Format("ItemDataRight{0}\r\n ON ItemDataRight{0}.{1} ={2}.{3} ", index, "FItemID", dctField["FTableName"], dctField["FFieldName"]);

                // The class type is turned into an item class ID by subtracting 3000000; for
                // example, 3000004 gives 4.
                strItemClassList += (Convert.ToInt32(drSchema["FClassTypeID"]) - 3000000) + ",";
                strAccessRight = strAccessRight + string.Format(" ItemDataRight{0}.FItemID IS NOT NULL OR", index);

                index = index + 1;
            }

            if (!bhaveItemClassID)
            {
                // A trailing comma shows that at least one schema was read, and it is trimmed.
                // Without one, "0" is used so the NOT IN list stays valid.
                if (StringLib.Right(strItemClassList, 1).Equals(","))
                {
                    strItemClassList = strItemClassList.Substring(0, strItemClassList.Length - 1);
                }
                else
                {
                    //没有方案时不排除任何类别
                    strItemClassList = "0";
                }

                // This join admits every t_Item row whose class no loaded schema covers, so
                // classes without a schema stay unrestricted.
                strFrom = strFrom + "\r\n LEFT JOIN(\r\n SELECT FItemID FROM t_Item WHERE FItemClassID NOT IN(" + strItemClassList + ")";
                strFrom = strFrom + string.Format(") ItemDataRight{0}\r\nON ItemDataRight{0}.{1} ={2}.{3}", index, "FItemID", dctField["FTableName"], dctField["FFieldName"]);
                strAccessRight = strAccessRight + string.Format(" ItemDataRight{0}.FItemID IS NOT NULL OR", index);
            }

            // This removes the trailing "OR". When no term was added, the empty string is returned
            // unchanged, which can only happen with bhaveItemClassID true and no schemas.
            if (strAccessRight.Length > 2)
                strAccessRight = strAccessRight.Substring(0, strAccessRight.Length - 2);
            return strAccessRight;
        }
	}
}
