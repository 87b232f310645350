/*
 * Reads and writes settings stored as rows keyed by category and key, mainly in t_SystemProfile,
 * and also reads the database server's clock and the base currency's decimal places. Readers look
 * up category and key through SqlParameters and take the first matching row's FValue as text. When
 * no row exists they fall back to an empty string or a supplied default. SetProfile reads the
 * existing row first and, for an update, checks its FLevel and FReadonly against the group
 * data-sharing setting and administrator status, throwing before any write. New keys are inserted
 * at level 2 without those checks, and overloads without a category use GL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime;

namespace Kingdee.K3.DataAccess
{
    /// <summary>
    /// K/3数据库参数读取类
    /// </summary>
    public class SystemProfile
    {
        /// <summary>
        /// 返回缺省日期
        /// </summary>
        /// <returns></returns>
        public static DateTime GetSystemDate()
        {
            // Returns default(DateTime), that is DateTime.MinValue, without touching any database.
            return new DateTime();
        }
        /// <summary>
        /// 用SELECT GetDate()自动获取数据库服务器日期。
        /// </summary>
        /// <param name="DataSource"></param>
        /// <returns></returns>
        public static DateTime GetSystemDate(CDataSource DataSource)
        {
            DataTable FDateTb;
            // The local clock is only a fallback for when the query returns no row; normally the
            // value comes from the server's GetDate().
            DateTime ResDate = System.DateTime.Now;
            FDateTb = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, "select GetDate() as FDateTime").Tables[0];
            if (FDateTb.Rows.Count > 0)
            {
                ResDate = Convert.ToDateTime(FDateTb.Rows[0]["FDateTime"]);
            }

            return ResDate;
        }

        /// <summary>
        /// 读取帐务参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string GetProfile(CDataSource DataSource, string sKey)
        {
            return GetProfile(DataSource, "GL", sKey);
        }

        /// <summary>
        /// 读取帐务参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sKey"></param>
        /// <param name="sDefault"></param>
        /// <returns></returns>
        public static string GetProfileDefault(CDataSource DataSource, string sKey, string sDefault)
        {
            // Unlike GetProfile(DataSource, sKey), this returns sDefault rather than an empty
            // string when the GL key has no row.
            return GetProfile(DataSource, "GL", sKey, sDefault);
        }


        /// <summary>
        /// 通用读参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sCategory"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string GetProfile(CDataSource DataSource, string sCategory, string sKey)
        {
            string sSql = " select FValue, FReadonly,FLevel from t_SystemProfile " +
                " where FCategory = @FCategory and FKey = @FKey";
            SqlParameter[] sqlParam = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey)};

            // 获得数据
            DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlParam).Tables[0];

            string str = "";

            // 有数据
            if (dt.Rows.Count > 0)
            {
                // Only the first row counts if there are duplicates. DBNull.ToString turns a NULL
                // FValue into an empty string, so a stored NULL, a stored empty value and a
                // missing key all look the same to callers.
                str = dt.Rows[0]["FValue"].ToString();
                return str;
            }

            // 没有找到相应参数则返回空字符串
            return "";
        }


        /// <summary>
        /// 通用读参数，带缺省值
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sCategory"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string GetProfile(CDataSource DataSource, string sCategory, string sKey, string sDefault)
        {
            string sSql = " select FValue, FReadonly from t_SystemProfile " +
                " where FCategory = @FCategory and FKey = @FKey";
            SqlParameter[] sqlParam = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey)};

            // 获得数据
            DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlParam).Tables[0];

            string str = "";

            // 有数据
            if (dt.Rows.Count > 0)
            {
                // sDefault applies only when no row exists; a row whose FValue is empty or NULL
                // still returns an empty string. GetMultiItemName passes "0" and gets it back only
                // when the key is absent.
                str = dt.Rows[0]["FValue"].ToString();
                return str;
            }

            // 没有找到相应参数则返回缺省值
            return sDefault;
        }


        /// <summary>
        /// 删除参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sCategory"></param>
        /// <param name="sKey"></param>
        public static void DeleteProfile(CDataSource DataSource, string sCategory, string sKey)
        {
            string sSql = " delete from t_SystemProfile " +
                " where FCategory = @FCategory and FKey = @FKey";
            SqlParameter[] sqlParam = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey)};
            // Removes every row for the pair without the level, read-only or administrator checks
            // that SetProfile applies.
            SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, sSql, sqlParam);
        }


        /// <summary>
        /// 设帐务参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sKey"></param>
        /// <param name="sValue"></param>
        public static void SetProfile(CDataSource DataSource, string sCategory, string sKey, string sValue)
        {
            // Passes false for read-only, which matters only when the key is new.
            SetProfile(DataSource, sCategory, sKey, sValue, false);
        }
        /// <summary>
        /// 设帐务参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sKey"></param>
        /// <param name="sValue"></param>
        /// <param name="blnReadOnly">设置此参数为只读</param>
        public static void SetProfile(CDataSource DataSource, string sCategory, string sKey, string sValue, bool blnReadOnly)
        {
            // The presence of this row decides between update and insert, and its FLevel and
            // FReadonly gate the update path.
            string sSql = " select FValue, FReadonly, FLevel from t_SystemProfile " +
                " where FCategory = @FCategory and FKey = @FKey";
            SqlParameter[] sqlParam = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey)};

            // 获得数据
            DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlParam).Tables[0];

            bool isUpdate = false;

            // Defaults to shared control, so when the GR DataType row is missing, a level 8
            // parameter counts as group-controlled and is refused.
            bool isGroupCtrl = true;
            // 存在数据，需update
            if (dt.Rows.Count > 0)
            {
                isUpdate = true;


                #region 判断控制级别FLevel（集团级>系统级 数据域的参数可查看）
                sSql = " select FValue from t_Systemprofile " +
                    " where FCategory = @FCategory and FKey = @FKey";
                SqlParameter[] sqlParam1 = new SqlParameter[]{
                                    new SqlParameter("@FCategory", "GR"), 
                                    new SqlParameter("@FKey", "DataType")};

                // 获得数据
                DataTable dt1 = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlParam1).Tables[0];

                if (dt1.Rows.Count > 0)
                {
                    string sValue1 = dt1.Rows[0]["FValue"].ToString();
                    // Only the exact text "1" keeps group control; any other stored value,
                    // including an empty one, turns it off.
                    if (sValue1 == "1")
                    {
                        //共享策略
                        isGroupCtrl = true;
                    }
                    else
                    {
                        isGroupCtrl = false;
                    }
                }

                // Example: FLevel 8 with GR DataType "1" throws here, while the same key with
                // DataType "0" moves on to the next check.
                if (dt.Rows[0]["FLevel"].ToString() == "8")
                {
                    //是集团级参数
                    //FLevel==8为共享时只允许集团修改
                    if (isGroupCtrl)
                    {
                        throw new Exception(ResManager.LoadKDString("集团控制参数不能修改", "007004015871", DataSource.Language, SubSystemType.GL));
                    }
                }

                
                // Levels 0 and 1, or a read-only row, need an administrator. FReadonly is parsed
                // from text, and Convert.ToBoolean(string) accepts only True or False, in any
                // case, so other text throws FormatException.
                if ((dt.Rows[0]["FLevel"].ToString() == "1" || dt.Rows[0]["FLevel"].ToString() == "0") || Convert.ToBoolean(dt.Rows[0]["FReadonly"].ToString()))
                {
                    if (!Security.IsAdministrator(DataSource))
                    {
                        // 该参数禁止修改
                        throw new Exception(ResManager.LoadKDString("没有权限访问系统参数", "007004015872", DataSource.Language, SubSystemType.GL));
                    }
                }
                #endregion

            }

            // 存在
            if (isUpdate)
            {

                // Only FValue changes on update; blnReadOnly is ignored here, and the stored
                // FLevel and FReadonly stay as they were.
                sSql = " update t_SystemProfile set FValue = @FValue " +
                    " where FCategory = @FCategory and FKey = @FKey";
                SqlParameter[] sqlPa = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey),
									new SqlParameter("@FValue", sValue)};

                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, sSql, sqlPa);
            }
            else
            {
                // 不存在
                sSql = " insert into t_SystemProfile (FCategory, FKey, FValue, FReadonly, FLevel) " +
                    " values (@FCategory, @FKey, @FValue, @FReadonly, @FLevel) ";
                // New keys skip all permission checks and are stored at FLevel 2, with FReadonly
                // taken from blnReadOnly.
                SqlParameter[] sqlPa = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey),
									new SqlParameter("@FValue", sValue),
									new SqlParameter("@FReadonly", blnReadOnly),
									new SqlParameter("@FLevel", "2")};

                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, sSql, sqlPa);
            }

        }

        /// <summary>
        /// 列出所有参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sCategory"></param>
        /// <returns></returns>
        public static Dictionary ListProfiles(CDataSource DataSource, string sCategory)
        {
            // Reads every key in the category, in whatever order the server returns, and converts
            // each FValue to text.
            string sSql = " select FKey, FValue from t_SystemProfile where FCategory =@FCategory ";
            SqlParameter[] sqlPar = new SqlParameter[]{
									new SqlParameter("@FCategory", sCategory)};
            DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlPar).Tables[0];

            Dictionary List = new Dictionary();

            // 如果没有值返回一个空的Dictionary
            if (dt.Rows.Count == 0)
            {
                return List;
            }

            // 把数据表换成Dictionary
            foreach (DataRow dr in dt.Rows)
            {
                string sKey = dr["FKey"].ToString();
                string sValue = dr["FValue"].ToString();
                List.Add(sKey, sValue);
            }

            return List;
        }


        /// <summary>
        /// 参数的详细
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sCategory"></param>
        /// <returns></returns>
        public static DataTable GetProfilesDetail(CDataSource DataSource, string sCategory)
        {
            DataTable dt = new DataTable();
            // DataSource.Language must not be null. "cht" and "en", in any letter case, select a
            // localised description column, and every other value uses FDescription.
            string sLCID = DataSource.Language.ToLower();
            string sSql = "";
            switch (sLCID)
            {
                case "cht":
                    // Each variant aliases its description column as FDescription, so callers read
                    // the same column name whatever the language.
                    sSql = "select FKey,FValue ,freadonly ,FDescription_cht as FDescription , Fexplanation, FFormat from T_SystemProfile where Fcategory= @FCategory order by fsort";
                    break;
                case "en":
                    sSql = "select FKey,FValue ,freadonly ,FDescription_en as FDescription, Fexplanation, FFormat from T_SystemProfile where Fcategory= @FCategory order by fsort";
                    break;
                default:
                    sSql = "select FKey,FValue ,freadonly ,FDescription, Fexplanation, FFormat from T_SystemProfile where Fcategory= @FCategory order by fsort";
                    break;
            }
            SqlParameter[] sqlParam = new SqlParameter[]
			{
				new SqlParameter("@FCategory", sCategory)
			};
            dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlParam).Tables[0];
            return dt;
        }


        /// <summary>
        /// 读取帐务参数
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string GetOtherProfile(CDataSource DataSource, string sTableName, string sCategory, string sKey)
        {
            // sTableName is inserted as the table name, so it must name a table with FCategory,
            // FKey, FValue and FReadonly columns; category and key stay parameterised.
            string sSql = string.Format(" select FValue, FReadonly from {0} where FCategory = @FCategory and FKey = @FKey", sTableName);
            SqlParameter[] sqlParam = new SqlParameter[]{
                                    new SqlParameter("@FCategory", sCategory), 
                                    new SqlParameter("@FKey", sKey)};

            // 获得数据
            DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, sqlParam).Tables[0];

            string str = "";

            // 有数据
            if (dt.Rows.Count > 0)
            {
                str = dt.Rows[0]["FValue"].ToString();
                return str;
            }

            return str;
        }

        /// <summary>
        /// 读取应收应付系统系统参数-ar
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string GetArapProfile(CDataSource DataSource, string sCategory, string sKey)
        {
            // Runs the same first-row FValue lookup as GetProfile, but against t_RP_SystemProfile,
            // with an empty string for a missing key.
            return GetOtherProfile(DataSource, "t_RP_SystemProfile", sCategory, sKey);
        }


        /// <summary>
        /// 获取本位币金额精度
        /// </summary>
        /// <returns></returns>
        public static int GetGLAmountDecimal(CDataSource DataSource)
        {
            try
            {
                // 默认精度为2
                int iPrecisionGL = 2;
                // Currency ID 1 is read as the base currency, whose FScale gives the number of
                // decimal places.
                string SqlStr = " select FScale from t_Currency Where FCurrencyID=1";
                DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, SqlStr).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    iPrecisionGL = Convert.ToInt32(dt.Rows[0][0]);
                }

                return iPrecisionGL;
            }
            catch
            {
                // Any failure yields the same 2 as a missing row, including an unreachable
                // database or a NULL FScale that Convert.ToInt32 rejects, so callers cannot tell
                // an error from the default.
                return 2;
            }
        }
    }
}
