/*
 * Decides whether a user holds a requested access mask on an object type or on one object, and
 * reports failures as localized exceptions. Members of group 1 in t_Group pass every check. Other
 * users are judged by t_AccessControl rows for the user or any of their groups. AccessCheck runs
 * AccessCheck1 first. If that passes and the data source's "Access" property is empty, the user
 * also needs bit 4 of FAuthRight, checked through CheckAuthRight. On failure it looks up display
 * names for the object and the mask before throwing. Every query runs on DataSource.Connection, so
 * the connection must already be open.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Kingdee.K3.DataAccess
{
    //记录级的权限控制
    public class Security
    {
        const int UID_USERS_GROUP = 0;
        /// <summary>
        /// Group ID tested by IsAdministrator; a user in this group passes AccessCheck1 and
        /// CheckAuthRight without any further lookup.
        /// </summary>
        const int UID_ADMINS_GROUP = 1;
        const int UID_GUEST_USER = 16384;

        /// <summary>
        /// High bit of a mask. In AccessCheck1 a row carrying it settles the result at once: false
        /// for a deny row, true for a grant row.
        /// </summary>
        const uint ebSecAllAccess = 0x80000000;

        /// <summary>
        /// Standard rights use bits 16 to 22, and ebSecStandardAll (0x7F0000) is exactly their
        /// union.
        /// </summary>
        const int ebSecDelete = 0x010000;
        const int ebSecCreate = 0x020000;
        const int ebSecReadControl = 0x040000;
        const int ebSecWriteControl = 0x080000;
        const int ebSecListData = 0x100000;
        const int ebSecReadData = 0x200000;
        const int ebSecWriteData = 0x400000;

        const int ebSecStandardAll = 0x7F0000;

        /// <summary>
        /// Combines to 0x340000 (0x040000 | 0x100000 | 0x200000).
        /// </summary>
        const int ebSecGenericRead =
            ebSecReadControl |
            ebSecListData |
            ebSecReadData;

        /// <summary>
        /// Combines to 0x440000 (0x040000 | 0x400000).
        /// </summary>
        const int ebSecGenericWrite =
            ebSecReadControl |
            ebSecWriteData;

        /// <summary>
        /// Covers the low 16 bits, below the standard-rights range.
        /// </summary>
        const int ebSecSpecificAll = 0x0FFFF;

        public static bool IsAdministrator(CDataSource DataSource)
        {
            // Checks the user the data source is logged in as.
            return IsAdministrator(DataSource,DataSource.UserID);
        }

        public static bool IsAdministrator(CDataSource DataSource,int iUserID)
        {
            string strSql;
            SqlDataReader rs;
            bool isAdmin;

            strSql = "select FUserID from t_Group where FUserID = " + iUserID + " and FGroupID = " + UID_ADMINS_GROUP;
            rs = SqlHelper.ExecuteReader(DataSource.Connection, CommandType.Text, strSql);
            // Any matching row means membership. The reader is closed before returning because
            // every later query reuses the same connection.
            isAdmin = rs.HasRows;
            rs.Close();
            return isAdmin;
        }

        /// <summary>
        /// Returns entries for the exact ObjectID and type-wide entries stored with ObjectID 0, for
        /// the user directly or through any group in t_Group. Rows are sorted by FAccessType, so
        /// deny rows (0) are read before grant rows (1).
        /// </summary>
        public static DataTable GetAccessControl(
            CDataSource DataSource,
            int ObjectType,
            int ObjectID,
            int UserID
            )
        {
            string sql =
                " SELECT  FUserID, FAccessType, FAccessMask from t_AccessControl " +
                " WHERE " +
                "  FObjectType =@ObjectType and (FObjectID = @ObjectID Or FObjectID = 0) " +
                " AND " +
                " (FUserID =@UserID " +
                " or FUserID in " +
                " ( SELECT " +
                "  FGroupID from t_Group" +
                " WHERE FUserID = @UserID )" +
                " ) " +
                " ORDER BY FAccessType";
            SqlParameter[] param = new SqlParameter[]
                        { 
                            new SqlParameter("@ObjectType",ObjectType),
                            new SqlParameter("@ObjectID",ObjectID),
                            new SqlParameter("@UserID",UserID)
                        };
            return SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sql,param).Tables[0]; 
        }

        public static bool AccessCheck1(
            CDataSource DataSource,
            int UserID,
            int ObjectType,
            int ObjectID,
            int DesiredAccess
            )
        {
            // Administrators skip the access-control table entirely.
            if (IsAdministrator(DataSource, UserID))
                return true;

            DataTable dt = GetAccessControl(DataSource, ObjectType, ObjectID, UserID);

            // A user with no matching entries is denied.
            if (dt.Rows.Count == 0) return false;

            int acctype;
            long accmask;

            foreach (DataRow rs in dt.Rows)
            {
                acctype = int.Parse(rs["FAccessType"].ToString());
                // The mask is parsed as int and then widened to long for the bit tests.
                accmask = int.Parse(rs["FAccessMask"].ToString());

                if (acctype == 0) //denied
                {
                    if ((accmask & ebSecAllAccess)!=0)
                        return false;

                    // A deny row that lacks ebSecAllAccess ends the check only when its mask
                    // overlaps DesiredAccess; otherwise the loop moves on to the next row.
                    if ((accmask & DesiredAccess) != 0)
                        return false;
                }
                else if (acctype == 1) //granted
                {
                    if ((accmask & ebSecAllAccess) != 0)
                        return true;

                    // A grant must contain every bit of DesiredAccess. For example, with desired
                    // 0x440000, a grant of 0x400000 gives 0x400000 and fails, while a grant of
                    // 0x7F0000 passes.
                    if ((accmask & Math.Abs(DesiredAccess))== Math.Abs(DesiredAccess))
                        return true;
                }
            }
            // Reached when no grant row matched; rows whose FAccessType is neither 0 nor 1 are
            // ignored.
            return false;
        }

        static public bool AccessCheck(
                              CDataSource DataSource,
                              int ObjectType,
                              int ObjectID,
                              int DesiredAccess,
                              string Source)
        {
            // Same check with bRaiseError set to true, so failures throw instead of returning
            // false.
            return AccessCheck(DataSource, ObjectType, ObjectID, DesiredAccess, true, Source);
        }

        /// <summary>
        /// Returns the access result, or throws when bRaiseError is set and either the business
        /// right or the access-control check fails.
        /// </summary>
        static public bool AccessCheck(
                              CDataSource DataSource,
                              int ObjectType,
                              int ObjectID,
                              int DesiredAccess,
                              bool bRaiseError,
                              string Source)
        {
            int UserID = DataSource.UserID;
            bool bNullCheckAuthRight = true;

            DataTable temptable;
            string Language = DataSource.Language;
            string sMethodName ="";
            string sAccess = "";
            string sObjectName = "";
            string sObjectID = "";

            bool Result = AccessCheck1(
                              DataSource,
                              UserID,
                              ObjectType,
                              ObjectID,
                              DesiredAccess
                              );
            //如果用户具有相应的操作权限且此操作是通过界面菜单调用的（判断"Access"），则还需要判断用户是否具有相应的业务操作权限
            if (bNullCheckAuthRight)
            {
                // Only a passing check is re-examined. When the "Access" property is empty, the
                // user must also hold FAuthRight bit 4. Without it the method throws a localized
                // message or returns false.
                if ((Result) && (DataSource.GetProperty("Access") == "") && (!CheckAuthRight(DataSource, UserID, 4)))
                {
                    if (bRaiseError)
                    {
                        sAccess = ResManager.LoadKDString("没有业务操作权限", "007004015873", DataSource.Language, SubSystemType.BOS, new object[0]);
                        throw new Exception(sAccess);
                    }
                    else
                        return false;
                }
            }

            // Without bRaiseError a failed check simply falls through and returns false.
            if ((bRaiseError) && (!Result))
            {
                // Numeric fallbacks, kept when the name lookups below find nothing.
                sObjectName = ObjectType.ToString();
                sObjectID = ObjectID.ToString();
                sAccess = DesiredAccess.ToString();
                string sSql = "";
                string lcLan = Language.ToLower();

                // "cht" and "en" (compared in lower case) select localized name columns; any other
                // language reads FName.
                switch (lcLan)
                {
                    case "cht":
                        sSql = "Select FName_cht as FName From t_ObjectType Where FObjectType = " + ObjectType + " And FObjectID = 0";
                        break;
                    case "en":
                        sSql = "Select FName_en as FName From t_ObjectType Where FObjectType = " + ObjectType + " And FObjectID = 0";
                        break;
                    default:
                        sSql = "Select FName From t_ObjectType Where FObjectType = " + ObjectType + " And FObjectID = 0";
                        break;
                }
                //取主表
                temptable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql).Tables[0];
                // The type-level name (FObjectID 0) is taken first. A nonzero ObjectID then tries
                // its own name row and keeps the type name if that row is missing.
                if (temptable.Rows.Count > 0)
                {
                    sObjectName = temptable.Rows[0]["FNAME"].ToString();

                    if (ObjectID != 0)
                    {
                        switch (lcLan)
                        {
                            case "cht":
                                sSql = "Select FName_cht as FName From t_ObjectType Where FObjectType = " + ObjectType +
                                       " And FObjectID = " + ObjectID;
                                break;
                            case "en":
                                sSql = "Select FName_en as FName From t_ObjectType Where FObjectType = " + ObjectType +
                                       " And FObjectID = " + ObjectID;
                                break;
                            default:
                                sSql = "Select FName From t_ObjectType Where FObjectType = " + ObjectType +
                                       " And FObjectID = " + ObjectID;
                                break;
                        }
                        temptable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql).Tables[0];
                        if (temptable.Rows.Count > 0)
                        {
                            sObjectName = temptable.Rows[0]["FNAME"].ToString();
                        }
                    }
                }
                else
                {
                    // With no type name, sObjectID takes the same numeric text as sObjectName.
                    sObjectID = sObjectName;
                }
                //在t_ObjectAccessType表中取权限名称
                switch (lcLan)
                {
                    case "cht":
                        sSql = "Select FName_cht as FName,FAccessMask From t_ObjectAccessType Where FObjectType = " +
                               ObjectType +
                               " And FObjectID = " + ObjectID;
                        break;
                    case "en":
                        sSql = "Select FName_en as FName,FAccessMask From t_ObjectAccessType Where FObjectType = " +
                               ObjectType +
                               " And FObjectID = " + ObjectID;
                        break;
                    default:
                        sSql = "Select FName,FAccessMask From t_ObjectAccessType Where FObjectType = " + ObjectType +
                               " And FObjectID = " + ObjectID;
                        break;
                }
                // Takes the name of the first access-type row whose mask equals DesiredAccess
                // exactly; the cast requires FAccessMask to be an int column.
                temptable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql).Tables[0];
                if (temptable.Rows.Count > 0)
                {
                    foreach (DataRow Row in temptable.Rows)
                    {
                        if ((int)Row["FAccessMask"] == DesiredAccess)
                        {
                            sAccess = Row["FNAME"].ToString();
                            break;
                        }
                    }
                }
                if (sObjectName == sObjectID)
                {
                    sMethodName = sObjectName + ", " + sAccess;
                }
                else
                {
                    sMethodName = sObjectName + ", " + sObjectID + ", " + sAccess;
                }

                // Throws with code 000354, filling slot 0 with the object name and slot 1 with the
                // access name. For example, ObjectType 5 and DesiredAccess 0x200000 with no name
                // rows give "5" and "2097152".
                throw new KDExceptionPrompt("000354", string.Format(ResManager.LoadKDString("没有{0}的{1}权限！", "007004049205", DataSource.Language, SubSystemType.BOS, new object[0]), sObjectName, sAccess)); 

            }
            return Result;
        }

        //验证授权权限（使用函数公共部分提取，减少代码量）
        static public bool CheckAuthRight(CDataSource DataSource, int UserID, int AuthType)
        {
            string Language = DataSource.Language.ToLower();

            // Zero stands for the data source's current user.
            if (UserID == 0)
                UserID = DataSource.UserID;

            //1,如果是管理员用户，则不受权限判断的限制
            if (IsAdministrator(DataSource, UserID))
                return true;

            string sSql = "Select FAuthRight from t_User  where FUserID=@UserID";
            SqlParameter parm = new SqlParameter("@UserID", UserID);
            // Uses a parameterized query; only the first row is read.
            DataTable temptable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, sSql, new SqlParameter[] { parm }).Tables[0];
            if (temptable.Rows.Count == 0)
            {
                // A user ID with no t_User row always throws, even when the caller only wants a
                // bool.
                throw new Exception(ResManager.LoadKDString("用户不存在！", "007004015877", DataSource.Language, SubSystemType.BOS, new object[0]));
            }
            // Passes if any bit is shared. For example, FAuthRight 6 with AuthType 4 gives 4 and
            // passes; FAuthRight 3 gives 0 and fails.
            if (((int)temptable.Rows[0]["FAuthRight"] & AuthType) != 0)
            {
                return true;
            }
            else
                return false;

        }

    }
}
