/*
 * Turns row-level data permissions into SQL and maintains the bitmaps they test. IsUsed decides
 * from t_SystemProfile, user and group flags and t_DataTypeRight whether filtering applies.
 * GetRowAccessInfo2 gathers the caller's access UUIDs and a map from each protected table to its
 * access table and bitmap columns. GetAccessDataFrom and then GetAccessDataWhere turn that map and
 * a descriptor vector into FROM and WHERE fragments; the first stores the alias the second reads.
 * GetCheckAcctTableNewRight and GetBaseTableNewRightCheck chain these steps. CreateData and
 * CreateDetailRight write each new item's bitmap row, using the byte-and-mask formula that
 * GetFilterString tests.
 */
using Kingdee.K3.MFG.Service.OperateService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Kingdee.K3.DataAccess
{
	public class DataAccess
	{
		/// <summary>
		/// Sentinel for an argument that was not supplied. The shorter IsUsed overloads pass it,
		/// and the full overload compares against it to choose which checks to run.
		/// </summary>
		private const int MNULLID = -99999;

		/// <summary>
		/// Base-right variant: the account alias defaults to "a", rows with FDelete&lt;&gt;0 are
		/// hidden, and rights are looked up by the table name t_Account rather than by item class.
		/// </summary>
		public static string GetCheckAcctBaseRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM)
		{
			return DataAccess.GetCheckAcctTableNewRight(DataSource, iUserID, iSQLType, ref sSQLFROM, "a", true, true);
		}

		/// <summary>
		/// Same as above, with a caller-chosen alias for t_Account in the outer query.
		/// </summary>
		public static string GetCheckAcctBaseRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM, string sAcctTableAS)
		{
			return DataAccess.GetCheckAcctTableNewRight(DataSource, iUserID, iSQLType, ref sSQLFROM, sAcctTableAS, true, true);
		}

		/// <summary>
		/// Base-right variant where the caller also decides whether the FDelete=0 condition is
		/// added.
		/// </summary>
		public static string GetCheckAcctBaseRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM, string sAcctTableAS, bool blnViewDisable)
		{
			return DataAccess.GetCheckAcctTableNewRight(DataSource, iUserID, iSQLType, ref sSQLFROM, sAcctTableAS, blnViewDisable, true);
		}

		/// <summary>
		/// Item-class variant: rights are looked up by item class 1052 instead of by table name,
		/// with alias "a" and FDelete filtering on.
		/// </summary>
		public static string GetCheckAcctTableNewRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM)
		{
			return DataAccess.GetCheckAcctTableNewRight(DataSource, iUserID, iSQLType, ref sSQLFROM, "a", true, false);
		}

		/// <summary>
		/// Item-class variant with a caller-chosen alias for t_Account.
		/// </summary>
		public static string GetCheckAcctTableNewRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM, string sAcctTableAS)
		{
			return DataAccess.GetCheckAcctTableNewRight(DataSource, iUserID, iSQLType, ref sSQLFROM, sAcctTableAS, true, false);
		}

		/// <summary>
		/// Item-class variant where the caller also decides whether the FDelete=0 condition is
		/// added.
		/// </summary>
		public static string GetCheckAcctTableNewRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM, string sAcctTableAS, bool blnViewDisable)
		{
			return DataAccess.GetCheckAcctTableNewRight(DataSource, iUserID, iSQLType, ref sSQLFROM, sAcctTableAS, blnViewDisable, false);
		}

		/// <summary>
		/// Returns the WHERE fragment that limits t_Account rows to those the user may see, and
		/// sets sSQLFROM to the joins that fragment needs. With blnViewDisable false, FDelete=0 is
		/// appended on every path, so the result is never empty in that case. Example: alias "a",
		/// no permission filtering in force and blnViewDisable false give " a.FDelete=0 " and an
		/// empty sSQLFROM.
		/// </summary>
		public static string GetCheckAcctTableNewRight(CDataSource DataSource, int iUserID, int iSQLType, ref string sSQLFROM, string sAcctTableAS, bool blnViewDisable, bool blnIsBaseRign)
		{
			string result;
			// FType 4 asks IsUsed for the user-level check. When it reports false, no row
			// filtering applies and only the deletion condition can remain.
			if (!DataAccess.IsUsed(DataSource, iUserID, 4))
			{
				sSQLFROM = "";
				if (!blnViewDisable)
				{
					result = " " + sAcctTableAS.ToString() + ".FDelete=0 ";
				}
				else
				{
					result = "";
				}
			}
			else
			{
				Dictionary dictionary = null;
				Vector vector = new Vector();
				Dictionary dictionary2 = new Dictionary();
				// blnIsBaseRign chooses whether GetRowAccessInfo2 matches t_AccessRowData by
				// FFromTable (table name) or by FClassID (item class).
				if (blnIsBaseRign)
				{
					dictionary2["Table"] = "t_Account";
				}
				else
				{
					dictionary2["ItemClassID"] = 1052;
				}
				vector.Add(dictionary2);
				dictionary = DataAccess.GetRowAccessInfo2(DataSource, iUserID, vector);
				vector = new Vector();
				dictionary2 = new Dictionary();
				// A descriptor is added only when the access map has a t_Account entry. With an
				// empty descriptor vector, the From and Where builders add no table clauses, so
				// the result reduces to the FDelete condition.
				if (((Dictionary)dictionary["AccessInfo"]).LookUp("t_Account"))
				{
					dictionary2["DataTable"] = "t_Account";
					dictionary2["DataTableAs"] = sAcctTableAS;
					dictionary2["DataCol"] = "FAccountID";
					vector.Add(dictionary2);
				}
				Dictionary dictionary3 = new Dictionary();
				// iSQLType 1 yields LEFT JOIN clauses that carry the join condition in FROM.
				// iSQLType 2 yields a comma list of access tables and moves the FItemID join into
				// the WHERE fragment. Only these two values build SQL.
				if (iSQLType != 1)
				{
					if (iSQLType == 2)
					{
						dictionary3 = DataAccess.GetAccessDataSQL2(vector, dictionary);
					}
				}
				else
				{
					dictionary3 = DataAccess.GetAccessDataSQL(vector, dictionary);
				}
				sSQLFROM = (string)dictionary3["From"];
				if (!blnViewDisable)
				{
					if (((string)dictionary3["Where"]).Length > 0)
					{
						// Example: a Where of "(X)" and alias "a" give "(X) AND a.FDelete=0 ".
						result = ((string)dictionary3["Where"]).ToString() + " AND " + sAcctTableAS.ToString() + ".FDelete=0 ";
					}
					else
					{
						result = " " + sAcctTableAS.ToString() + ".FDelete=0 ";
					}
				}
				else
				{
					result = ((string)dictionary3["Where"]).ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// These overloads pass item class 0, an empty alias and no multi-class request. An empty
		/// alias is replaced by the table name further down.
		/// </summary>
		public static string GetBaseTableNewRightCheck(CDataSource DataSource, int iUserID, int iSQLType, string sBaseTable, string sJoinField, ref string sSQLFROM)
		{
			return DataAccess.GetBaseTableNewRightCheck(DataSource, iUserID, iSQLType, sBaseTable, sJoinField, ref sSQLFROM, 0, "", null);
		}

		public static string GetBaseTableNewRightCheck(CDataSource DataSource, int iUserID, int iSQLType, string sBaseTable, string sJoinField, ref string sSQLFROM, int iItemClassID)
		{
			return DataAccess.GetBaseTableNewRightCheck(DataSource, iUserID, iSQLType, sBaseTable, sJoinField, ref sSQLFROM, iItemClassID, "", null);
		}

		public static string GetBaseTableNewRightCheck(CDataSource DataSource, int iUserID, int iSQLType, string sBaseTable, string sJoinField, ref string sSQLFROM, int iItemClassID, string sBaseTableAS)
		{
			return DataAccess.GetBaseTableNewRightCheck(DataSource, iUserID, iSQLType, sBaseTable, sJoinField, ref sSQLFROM, iItemClassID, sBaseTableAS, null);
		}

		/// <summary>
		/// Returns the WHERE fragment that limits sBaseTable rows to items the user may see, joined
		/// through sJoinField, and sets sSQLFROM to the needed joins. Both the user-level check
		/// (FType 4) and the type 1, class 0 check must pass; otherwise both outputs are empty
		/// strings.
		/// </summary>
		public static string GetBaseTableNewRightCheck(CDataSource DataSource, int iUserID, int iSQLType, string sBaseTable, string sJoinField, ref string sSQLFROM, int iItemClassID, string sBaseTableAS, Dictionary dctMultiClass)
		{
			string result;
			if (!DataAccess.IsUsed(DataSource, iUserID, 4))
			{
				sSQLFROM = "";
				result = "";
			}
			else if (!DataAccess.IsUsed(DataSource, iUserID, 1, 0))
			{
				sSQLFROM = "";
				result = "";
			}
			else
			{
				if (sBaseTableAS.Length == 0)
				{
					sBaseTableAS = sBaseTable;
				}
				Dictionary dictionary = null;
				Vector vector = new Vector();
				Dictionary dictionary2 = new Dictionary();
				// Rights are requested by item class when one is given, otherwise by the
				// multi-class description, otherwise by table name. These are exactly the three
				// keys GetRowAccessInfo2 accepts.
				if (iItemClassID > 0)
				{
					dictionary2["ItemClassID"] = iItemClassID;
				}
				else
				{
					if (dctMultiClass != null)
					{
						dictionary2["MultiClass"] = dctMultiClass;
					}
					else
					{
						dictionary2["Table"] = sBaseTable;
					}
				}
				vector.Add(dictionary2);
				dictionary = DataAccess.GetRowAccessInfo2(DataSource, iUserID, vector);
				vector = new Vector();
				dictionary2 = new Dictionary();
				// For t_item, GetAccessDataWhere ORs this Group entry around the whole filter, so
				// rows with FDetail=0 pass whatever their bitmap holds.
				if (sBaseTable.ToLower() == "t_item")
				{
					dictionary["Group"] = sBaseTableAS.ToString() + ".FDetail=0";
				}
				Dictionary dictionary3 = new Dictionary();
				if (dictionary.Count > 0)
				{
					// With a multi-class request, the descriptor names the multi-class access
					// table. That name is the key under which GetRowAccessInfo2 registers the
					// table in AccessInfo.
					if (dctMultiClass == null || dctMultiClass.Count == 0)
					{
						dictionary2["DataTable"] = sBaseTable;
						dictionary2["DataTableAs"] = sBaseTableAS;
						dictionary2["DataCol"] = sJoinField;
						vector.Add(dictionary2);
					}
					else
					{
						dictionary2["DataTable"] = (string)dctMultiClass["AccessTable"];
						dictionary2["DataTableAs"] = sBaseTableAS;
						dictionary2["DataCol"] = sJoinField;
						vector.Add(dictionary2);
					}
					if (iSQLType != 1)
					{
						if (iSQLType == 2)
						{
							dictionary3 = DataAccess.GetAccessDataSQL2(vector, dictionary);
						}
					}
					else
					{
						dictionary3 = DataAccess.GetAccessDataSQL(vector, dictionary);
					}
					sSQLFROM = (string)dictionary3["From"];
					result = (string)dictionary3["Where"];
				}
				else
				{
					result = "";
				}
			}
			return result;
		}

		/// <summary>
		/// In this form only the t_SystemProfile switch decides the result, because every other
		/// check needs a user id, a type or a class.
		/// </summary>
		public static bool IsUsed(CDataSource DataSource)
		{
			return DataAccess.IsUsed(DataSource, DataAccess.MNULLID, DataAccess.MNULLID, DataAccess.MNULLID);
		}

		/// <summary>
		/// Adds the administrator check, and returns false when this user has no t_DataTypeRight
		/// rows at all.
		/// </summary>
		public static bool IsUsed(CDataSource DataSource, int iUserID)
		{
			return DataAccess.IsUsed(DataSource, iUserID, DataAccess.MNULLID, DataAccess.MNULLID);
		}

		public static bool IsUsed(CDataSource DataSource, int iUserID, int iFType)
		{
			return DataAccess.IsUsed(DataSource, iUserID, iFType, DataAccess.MNULLID);
		}

		/// <summary>
		/// Decides whether row-level data permissions apply. It returns false when
		/// BOS/AccessDataUsed is missing or not positive. All later checks refine the answer only
		/// when that switch is on.
		/// </summary>
		public static bool IsUsed(CDataSource DataSource, int iUserID, int iFType, int iFClassID)
		{
			bool bUsed = true;
			int iUserSum = 0;
			string text = "Select FValue from t_SystemProfile where FCategory='BOS' and FKey='AccessDataUsed'";
			DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
			bool result;
			if (dataTable.Rows.Count == 0)
			{
				result = false;
			}
			else
			{
				if (Convert.ToInt32(dataTable.Rows[0]["FValue"]) <= 0)
				{
					result = false;
				}
				else
				{
					// Any supplied user id triggers the administrator check. That check is asked
					// of the data source alone, not of iUserID.
					if (iUserID > DataAccess.MNULLID)
					{
						if (Security.IsAdministrator(DataSource))
						{
							result = false;
							return result;
						}
						// User-level check: the answer is decided here, and the class-specific
						// checks below are skipped.
						if (iUserID > 0 && iFType == 4)
						{
							text = string.Concat(new object[]
							{
								"Select t1.FDataVokeType from t_User t1 \r\n where (t1.FUserID=",
								iUserID,
								" or  t1.FUserID in (Select FGroupID from t_Group t2 where t2.FUserID=",
								iUserID,
								"))\r\n and t1.FUserID > 0"
							});
							dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
							// The rows cover the user and each group it belongs to. If any of them
							// lacks bit 128 in FDataVokeType, filtering is off for this user.
							foreach (DataRow dataRow in dataTable.Rows)
							{
								if ((Convert.ToInt32(dataRow["FDataVokeType"]) & 128) == 0)
								{
									result = false;
									return result;
								}
							}
							// Even when every flag is set, filtering applies only if some right of
							// type 1 or 3 exists in t_DataTypeRight.
							text = "Select 1 from t_DataTypeRight t1 where t1.FType in(1,3)";
							dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
							if (dataTable.Rows.Count == 0)
							{
								result = false;
								return result;
							}
							result = true;
							return result;
						}
					}
					// Class-level check. It is reached only when type, class and user are all
					// supplied and the user-level branch did not return.
					if (iFType != DataAccess.MNULLID && iFClassID != DataAccess.MNULLID && iUserID != DataAccess.MNULLID)
					{
						// FType 4 reaches this point only for user ids of zero or below, and then
						// reports no filtering.
						if (iFType == 4)
						{
							result = false;
							return result;
						}
						if (iFClassID == -1)
						{
							result = false;
							return result;
						}
						if (iFType == 3 && iFClassID == 2001)
						{
							result = false;
							return result;
						}
						// User ids 0 and 1, FType 0 and negative classes skip these queries, so
						// bUsed stays true for them.
						if (bUsed && iFType != 0 && iFClassID >= 0 && iUserID > 1)
						{
							// Non-zero class: the query fetches the user's own right row and one
							// row per group. A group with no right row gets FAccess 16 through
							// isnull.
							if (iFClassID != 0)
							{
								text = string.Concat(new object[]
								{
									" Select t1.FUserID,t1.FAccess from t_DataTypeRight t1 \r\n where t1.FType=",
									iFType,
									" and t1.FClassID=",
									iFClassID,
									" and t1.FUserID=",
									iUserID,
									"\r\nunion\r\n Select t2.FGroupID as FUserID,isnull(t1.FAccess,16) as FAccess  from t_Group t2 \r\n left join t_DataTypeRight t1 on t1.FUserID=t2.FGroupID and  t1.FType=",
									iFType,
									" and t1.FClassID=",
									iFClassID,
									"\r\n where t2.FUserID=",
									iUserID,
									" and t2.FGroupID>0 \r\n"
								});
							}
							else
							{
								// Class 0: iUserSum counts the user plus its groups. Example: a
								// user in 2 groups gives iUserSum 3.
								text = "Select count(*) as FGroupSum from t_Group where FGroupID>0 and FUserID=" + iUserID.ToString();
								dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
								iUserSum = 1 + (int)dataTable.Rows[0]["FGroupSum"];
								// For each FClassID, counts how many of the user and its groups
								// hold a right of this type without bit 16.
								text = string.Concat(new object[]
								{
									"Select FClassID,Count(FUserID) as FUserSum from (\r\n Select t1.FUserID,t1.FAccess,t1.FClassID from t_DataTypeRight t1 \r\n where t1.FAccess&16=0 and t1.FType=",
									iFType,
									" and t1.FUserID=",
									iUserID,
									"\r\nunion\r\n Select t2.FGroupID as FUserID,isnull(t1.FAccess,16) as FAccess,isnull(t1.FClassID,-1)  from t_Group t2 \r\n left join t_DataTypeRight t1 on t1.FUserID=t2.FGroupID and  t1.FType=",
									iFType,
									"\r\n where t1.FAccess&16=0 and t2.FUserID=",
									iUserID,
									" and t2.FGroupID>0 \r\n) as x Group by FClassID"
								});
							}
							dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
							if (iFClassID == 0)
							{
								// Class 0 returns true only when some class is held by every one
								// of those principals. Example: iUserSum 3 and a row with FUserSum
								// 3 give true; if the best count is 2, bUsed stays false and the
								// method returns false.
								bUsed = false;
								if (dataTable.Rows.Count > 0)
								{
									DataRow[] array = dataTable.Select("FUserSum=" + iUserSum.ToString());
									if (array.Length != 0)
									{
										result = true;
										return result;
									}
								}
							}
							else
							{
								// Non-zero class returns false when nothing comes back, when the
								// user itself has no right row, or when any user or group row
								// carries bit 16. Otherwise bUsed stays true.
								if (dataTable.Rows.Count == 0)
								{
									result = false;
									return result;
								}
								DataRow[] array = dataTable.Select("FUserID=" + iUserID);
								if (array.Length == 0)
								{
									result = false;
									return result;
								}
								foreach (DataRow dataRow2 in dataTable.Rows)
								{
									if (((int)dataRow2["FAccess"] & 16) != 0)
									{
										result = false;
										return result;
									}
								}
							}
						}
					}
					else
					{
						// Only a user was supplied: filtering is off when that user has no
						// t_DataTypeRight rows.
						if (iFType == DataAccess.MNULLID && iFClassID == DataAccess.MNULLID && iUserID != DataAccess.MNULLID)
						{
							text = "select count(*) as FResult From t_datatyperight where fuserid=" + iUserID.ToString();
							dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
							if (dataTable.Rows.Count > 0 && dataTable.Rows[0]["FResult"].ToString() == "0")
							{
								bUsed = false;
							}
						}
					}
					result = bUsed;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds the collector result for a list of table names. Administrators, and users without
		/// an access UUID, get an empty dictionary. Otherwise AccessUUID maps each FUserID (the
		/// user or a group) to its FAccessUUID, and AccessDataNum holds the bitmap byte count as a
		/// string. AccessInfo comes from GetRowAccessNew, with t_itemdefine rows renamed.
		/// </summary>
		public static Dictionary GetRowAccessInfo(CDataSource dataSource, int iUserID, Vector vcttable)
		{
			Dictionary result;
			try
			{
				if (Security.IsAdministrator(dataSource, iUserID))
				{
					result = new Dictionary();
				}
				else
				{
					Dictionary dictionary = new Dictionary();
					// TOP 1 applies only to the user's own row. The union adds one row for each
					// group that has a positive FAccessUUID.
					string text = "Select top 1 t1.FUserID,t1.FAccessUUID from t_User t1 where t1.FUserID = " + iUserID.ToString() + " and t1.FAccessUUID > 0 \r\n Union \r\n Select t2.FUserID,t2.FAccessUUID from t_Group t1 left join t_User t2 on \r\n t1.FGroupID=t2.FUserID where t1.FGroupID <> 0 and t1.FUserID = " + iUserID.ToString() + " and t2.FAccessUUID > 0";
					DataTable dataTable = SqlHelper.ExecuteDataset(dataSource.Connection, CommandType.Text, text).Tables[0];
					if (dataTable.Rows.Count == 0)
					{
						result = dictionary;
					}
					else
					{
						Dictionary dictionary2 = new Dictionary();
						foreach (DataRow dataRow in dataTable.Rows)
						{
							dictionary2[dataRow["FUserID"].ToString()] = dataRow["FAccessUUID"].ToString();
						}
						dictionary["AccessUUID"] = dictionary2;
						dictionary["AccessDataNum"] = DataAccess.GetAccessDataNum(dataSource).ToString();
						// vcttable holds table names at indexes 1 to Size. The loop writes all but
						// the last with a trailing separator, and the last closes the list; single
						// quotes are doubled for SQL. Example: entries A and B give FFromTable IN
						// ('A','B').
						text = "FFromTable IN ('";
						int i = 1;
						while (i < vcttable.Size)
						{
							text = text + vcttable[i].ToString().Replace("'", "''") + "','";
							i++;
						}
						text = text + vcttable[i].ToString().Replace("'", "''") + "')";
						dictionary["AccessInfo"] = DataAccess.GetRowAccessNew(dataSource, iUserID, text, true);
						result = dictionary;
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		public static Dictionary GetRowAccessInfo2(CDataSource Datasource, int iUserID, Vector vctItemInfo)
		{
			return DataAccess.GetRowAccessInfo2(Datasource, iUserID, vctItemInfo, null);
		}

		/// <summary>
		/// Collects what GetAccessDataSQL needs: AccessUUID (principal id to access UUID),
		/// AccessDataNum (bitmap byte count) and AccessInfo. AccessInfo maps a table name to a
		/// dictionary holding ItemClassID, AccessTable and one column name per FAccessType. Each
		/// vctItemInfo entry must carry Table, ItemClassID or MultiClass, checked in that order;
		/// any other entry throws. A user with no access UUID gets only an empty AccessInfo.
		/// </summary>
		public static Dictionary GetRowAccessInfo2(CDataSource DataSource, int iUserID, Vector vctItemInfo, Dictionary dctPara)
		{
			Dictionary result;
			try
			{
				Dictionary dictionary = new Dictionary();
				Dictionary accessInfo = null;
				bool bMultiClass = false;
				int num = 0;
				// AccessType comes from dctPara. Bit 256 switches to a direct read of
				// t_AccessRowData further down.
				if (dctPara != null)
				{
					num = (int)dctPara.GetValue("AccessType", 0);
				}
				string text = "Select top 1 t1.FUserID,t1.FAccessUUID from t_User t1 where t1.FUserID=" + iUserID.ToString() + " and t1.FAccessUUID>0\r\n Union \r\n Select t2.FUserID,t2.FAccessUUID from t_Group t1 left join t_User t2 on \r\n t1.FGroupID=t2.FUserID where t1.FGroupID<>0 and t1.FUserID=" + iUserID.ToString() + " and t2.FAccessUUID>0";
				DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
				if (dataTable.Rows.Count == 0)
				{
					dictionary["AccessInfo"] = new Dictionary();
					return dictionary;
				}
				Dictionary dictionary2 = new Dictionary();
				foreach (DataRow dataRow in dataTable.Rows)
				{
					dictionary2[Convert.ToString(dataRow["FUserID"])] = Convert.ToString(dataRow["FAccessUUID"]);
				}
				dictionary["AccessUUID"] = dictionary2;
				dictionary2 = null;
				dictionary["AccessDataNum"] = DataAccess.GetAccessDataNum(DataSource);
				string text2 = "";
				string text3 = "";
				Dictionary dictionary3 = new Dictionary();
				// Vector entries are read at indexes 1 to Count. Table names and class ids are
				// gathered as comma-terminated lists, and the last comma is cut when the filter is
				// built.
				for (int i = 1; i <= vctItemInfo.Count; i++)
				{
					dictionary3 = (Dictionary)vctItemInfo[i];
					if (dictionary3.LookUp("Table"))
					{
						text2 = text2 + "'" + Convert.ToString(dictionary3["Table"]).Replace("'", "''") + "',";
					}
					else
					{
						if (dictionary3.LookUp("ItemClassID"))
						{
							text3 = text3 + dictionary3["ItemClassID"] + ",";
						}
						else
						{
							if (dictionary3.LookUp("MultiClass"))
							{
								bMultiClass = true;
							}
							else
							{
								throw new Exception(ResManager.LoadKDString("参数vctItemInfo中有一项没有所需要的数据", "007004049195", DataSource.Language, SubSystemType.BOS, new object[0]));
							}
						}
					}
				}
				text = "";
				if (text2.Length > 0 || text3.Length > 0)
				{
					// Without bit 256, the filter goes to GetRowAccess, which also applies the
					// FUsed flag and the rights tables.
					if ((num & 256) == 0)
					{
						if (text2.Length > 0)
						{
							text = " FFromTable IN (" + text2.Substring(0, text2.Length - 1).ToString() + ")\r\n";
						}
						if (text3.Length > 0)
						{
							if (text.Length > 0)
							{
								text += " or \r\n";
							}
							text = text + " FClassID IN (" + text3.Substring(0, text3.Length - 1).ToString() + ")\r\n";
						}
						accessInfo = DataAccess.GetRowAccess(DataSource, iUserID, text, false);
					}
					else
					{
						if (text2.Length > 0)
						{
							text = " t0.FFromTable IN (" + text2.Substring(0, text2.Length - 1).ToString() + ")\r\n";
						}
						if (text3.Length > 0)
						{
							if (text.Length > 0)
							{
								text += " or \r\n";
							}
							text = text + " t0.FClassID IN (" + text3.Substring(0, text3.Length - 1).ToString() + ")\r\n";
						}
						// With bit 256, every t_AccessRowData row that matches the filter is used,
						// with no FUsed or rights condition.
						text = "Select t0.FType,t0.FClassID,t0.FAccessColName,t0.FFromTable FTable,t0.FAccessTable,t0.FAccessType from t_AccessRowData t0 where\r\n" + text;
						dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
						accessInfo = new Dictionary();
						string lastTable = "";
						// Rows are merged while consecutive rows share FTable. A table that
						// reappears after another table starts a fresh entry, which replaces the
						// earlier one.
						foreach (DataRow dataRow2 in dataTable.Rows)
						{
							if ((string)dataRow2["FTable"] != lastTable)
							{
								lastTable = dataRow2["FTable"].ToString();
								dictionary2 = new Dictionary();
								dictionary2["ItemClassID"] = Convert.ToInt32(dataRow2["FClassID"]);
								dictionary2["AccessTable"] = dataRow2["FAccessTable"].ToString();
								dictionary2[(string)dataRow2["FAccessType"]] = dataRow2["FAccessColName"].ToString();
								accessInfo[(string)dataRow2["FTable"]] = dictionary2;
							}
							else
							{
								dictionary2 = (Dictionary)accessInfo[dataRow2["FTable"].ToString()];
								dictionary2[dataRow2["FAccessType"].ToString()] = dataRow2["FAccessColName"].ToString();
							}
						}
					}
				}
				// MultiClass entries are handled after the table and class lists. Their entries go
				// into whatever map was built above, or into a new map.
				if (bMultiClass)
				{
					dictionary3 = new Dictionary();
					for (int i = 1; i <= vctItemInfo.Count; i++)
					{
						dictionary3 = (Dictionary)vctItemInfo[i];
						if (dictionary3.LookUp("MultiClass"))
						{
							Dictionary dictionary4 = (Dictionary)dictionary3["MultiClass"];
							text3 = Convert.ToString(dictionary4["AccessTable"]);
							// Checks for a permanent dbo user table with that name. If it exists,
							// it is registered directly with ItemClassID 0 and FDataAccessView as
							// its column for access type 1.
							text = " SELECT 1 FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[" + text3 + "]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1 ";
							dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
							if (dataTable.Rows.Count > 0)
							{
								if (accessInfo == null)
								{
									accessInfo = new Dictionary();
								}
								dictionary2 = new Dictionary();
								dictionary2["ItemClassID"] = 0;
								dictionary2["AccessTable"] = text3;
								dictionary2["1"] = "FDataAccessView";
								accessInfo[text3] = dictionary2;
							}
							else
							{
								// Otherwise GetMultiClassTableInfo tries to build the table from
								// the listed item classes, and the table is registered only if
								// that build ran.
								if (DataAccess.GetMultiClassTableInfo(DataSource, iUserID, dictionary4))
								{
									if (accessInfo == null)
									{
										accessInfo = new Dictionary();
									}
									dictionary2 = new Dictionary();
									dictionary2["ItemClassID"] = 0;
									dictionary2["AccessTable"] = text3;
									dictionary2["1"] = "FDataAccessView";
									accessInfo[text3] = dictionary2;
								}
							}
						}
					}
				}
				// AccessInfo stays null when no table, class or multi-class entry produced a map.
				dictionary["AccessInfo"] = accessInfo;
				result = dictionary;
			}
			catch
			{
				throw;
			}
			return result;
		}

		/// <summary>
		/// Join style (type 1): From holds LEFT JOIN clauses and Where holds only the bitmap tests.
		/// Both stay empty when dctDataAccess has no AccessInfo.
		/// </summary>
		public static Dictionary GetAccessDataSQL(Vector vctTableInfo, Dictionary dctDataAccess)
		{
			Dictionary dictionary = new Dictionary();
			dictionary["From"] = "";
			dictionary["Where"] = "";
			if (dctDataAccess != null && dctDataAccess.LookUp("AccessInfo"))
			{
				dictionary["From"] = DataAccess.GetAccessDataFrom(vctTableInfo, dctDataAccess, 1);
				dictionary["Where"] = DataAccess.GetAccessDataWhere(vctTableInfo, dctDataAccess, 1);
			}
			return dictionary;
		}

		/// <summary>
		/// Comma style (type 2): From lists the access tables separated by commas, and Where also
		/// carries each FItemID join.
		/// </summary>
		public static Dictionary GetAccessDataSQL2(Vector vctTableInfo, Dictionary dctDataAccess)
		{
			Dictionary dictionary = new Dictionary();
			dictionary["From"] = "";
			dictionary["Where"] = "";
			if (dctDataAccess != null && dctDataAccess.LookUp("AccessInfo"))
			{
				dictionary["From"] = DataAccess.GetAccessDataFrom(vctTableInfo, dctDataAccess, 2);
				dictionary["Where"] = DataAccess.GetAccessDataWhere(vctTableInfo, dctDataAccess, 2);
			}
			return dictionary;
		}

		/// <summary>
		/// Walks the descriptors at indexes 1 to Size. Each one names DataTable and either
		/// BillTableAs/BillCol or DataTableAs/DataCol; the BillTableAs pair takes precedence, and a
		/// descriptor with neither throws. Descriptors whose DataTable is not in AccessInfo add
		/// nothing.
		/// </summary>
		public static string GetAccessDataFrom(Vector vctTableInfo, Dictionary dctDataAccess, int iType)
		{
			string text = "";
			Dictionary dictionary = (Dictionary)dctDataAccess["AccessInfo"];
			for (int i = 1; i <= vctTableInfo.Size; i++)
			{
				Dictionary dictionary2 = (Dictionary)vctTableInfo[i];
				string text2 = Convert.ToString(dictionary2["DataTable"]);
				string text3;
				string text4;
				if (dictionary2.LookUp("BillTableAs"))
				{
					text3 = Convert.ToString(dictionary2["BillTableAs"]);
					text4 = Convert.ToString(dictionary2["BillCol"]);
				}
				else
				{
					if (!dictionary2.LookUp("DataTableAs"))
					{
						throw new Exception("Cannot Find a Valid Table");
					}
					text3 = Convert.ToString(dictionary2["DataTableAs"]);
					text4 = Convert.ToString(dictionary2["DataCol"]);
				}
				if (dictionary.LookUp(text2))
				{
					string text5 = (string)((Dictionary)dictionary[text2])["AccessTable"];
					// The alias is the access table name plus the descriptor index. It is written
					// back into the descriptor as AccessTableAs for GetAccessDataWhere. Example:
					// access table AT at index 2 gets alias AT2.
					string text6 = text5.ToString() + i.ToString();
					((Dictionary)vctTableInfo[i])["AccessTableAs"] = text6;
					// iType 1 builds a LEFT JOIN on FItemID, any other non-zero type builds a
					// comma entry, and 0 throws.
					if (iType != 1)
					{
						if (iType != 0)
						{
							text = string.Concat(new string[]
							{
								text,
								text5.ToString(),
								" as ",
								text6.ToString(),
								" ,  "
							});
						}
						else
						{
							throw new Exception("lType is InValid");
						}
					}
					else
					{
						text = string.Concat(new string[]
						{
							text,
							" Left join ",
							text5.ToString(),
							" as ",
							text6.ToString(),
							" on ",
							text6.ToString(),
							".FItemID=",
							text3.ToString(),
							".",
							text4.ToString(),
							"\r\n    "
						});
					}
				}
			}
			// Cuts the last three characters of the final separator.
			if (text.Length > 3)
			{
				text = text.Substring(0, text.Length - 3);
			}
			return text;
		}

		/// <summary>
		/// Builds one parenthesised condition per protected descriptor and joins the conditions
		/// with AND. Within a descriptor, each access UUID in AccessUUID contributes a bitmap test
		/// from GetFilterString, ORed together with a test that lets rows with a null or zero join
		/// column through. Relies on the AccessTableAs values set by GetAccessDataFrom.
		/// </summary>
		public static string GetAccessDataWhere(Vector vctTableInfo, Dictionary dctDataAccess, int iType)
		{
			string text = "";
			string text2 = "";
			Dictionary dictionary = new Dictionary();
			Dictionary dictionary2 = new Dictionary();
			Dictionary dictionary3 = new Dictionary();
			dictionary = (Dictionary)dctDataAccess["AccessInfo"];
			dictionary2 = (Dictionary)dctDataAccess["AccessUUID"];
			int num = Convert.ToInt32(dctDataAccess["AccessDataNum"]);
			for (int i = 1; i <= vctTableInfo.Size; i++)
			{
				dictionary3 = (Dictionary)vctTableInfo[i];
				string text3 = dictionary3["DataTable"].ToString();
				if (dictionary.LookUp(text3))
				{
					string text4 = dictionary3["AccessTableAs"].ToString();
					// The descriptor's AccessType picks the bitmap column. Bit 2 selects the
					// column stored under 4194304, any other positive value selects the one under
					// 65536, and zero or less selects the one under 1.
					int num2 = Convert.ToInt32(dictionary3.GetValue("AccessType", 0));
					string text5;
					if (num2 > 0)
					{
						if ((num2 & 2) != 0)
						{
							text5 = ((Dictionary)dictionary[text3])["4194304"].ToString();
						}
						else
						{
							if (num2 != 0)
							{
								text5 = ((Dictionary)dictionary[text3])["65536"].ToString();
							}
							else
							{
								text5 = ((Dictionary)dictionary[text3])["1"].ToString();
							}
						}
					}
					else
					{
						text5 = ((Dictionary)dictionary[text3])["1"].ToString();
					}
					string text6;
					string text7;
					if (dictionary3.LookUp("BillTableAs"))
					{
						text6 = dictionary3["BillTableAs"].ToString();
						text7 = dictionary3["BillCol"].ToString();
					}
					else
					{
						if (!dictionary3.LookUp("DataTableAs"))
						{
							throw new Exception("Cannot Find a Valid Table");
						}
						text6 = dictionary3["DataTableAs"].ToString();
						text7 = dictionary3["DataCol"].ToString();
					}
					// Comma style needs the join in WHERE. Example: alias AT1, table alias a and
					// column FItemID give "AT1.FItemID=a.FItemID and ".
					if (iType == 2)
					{
						text = string.Concat(new string[]
						{
							text,
							text4,
							".FItemID=",
							text6,
							".",
							text7,
							" and \r\n"
						});
					}
					// Keys are copied out so that all but the last end with " or " and the last
					// closes the OR list. This needs at least one UUID, which GetRowAccessInfo2
					// guarantees because it returns early when none is found.
					string[] array = new string[dictionary2.Count];
					int num5 = 0;
					foreach (string text8 in dictionary2.Keys)
					{
						array[num5] = text8;
						num5++;
					}
					num5 = 0;
					while (num5 < array.Length - 1)
					{
						int num6 = Convert.ToInt32(dictionary2[array[num5]]);
						// Types 1, 2 and 3 append the same text; any other type throws.
						if (iType != 1)
						{
							if (iType != 2)
							{
								if (iType != 3)
								{
									throw new Exception("lType is InValid");
								}
								text2 = string.Concat(new string[]
								{
									text2,
									"(",
									DataAccess.GetFilterString(text4, text5, num6, num),
									") or (isnull(",
									text6,
									".",
									text7,
									",0)=0) or "
								});
							}
							else
							{
								text2 = string.Concat(new string[]
								{
									text2,
									"(",
									DataAccess.GetFilterString(text4, text5, num6, num),
									") or (isnull(",
									text6,
									".",
									text7,
									",0)=0) or "
								});
							}
						}
						else
						{
							text2 = string.Concat(new string[]
							{
								text2,
								"(",
								DataAccess.GetFilterString(text4, text5, num6, num),
								") or (isnull(",
								text6,
								".",
								text7,
								",0)=0) or "
							});
						}
						num5++;
					}
					// The last UUID goes through Convert.ToUInt16, so it must lie in 0..65535.
					int num7 = Convert.ToUInt16(dictionary2[array[array.Length - 1]]);
					text2 = string.Concat(new string[]
					{
						text2,
						"(",
						DataAccess.GetFilterString(text4, text5, num7, num),
						") or (isnull(",
						text6,
						".",
						text7,
						",0)=0)"
					});
					// For t_item, rows with no matching access row also pass.
					if (text3.ToUpper().Equals("T_ITEM"))
					{
						text2 = text2 + " OR ISNULL(" + text4 + ".FITEMID,0)=0 ";
					}
					// An AccessType with both bit 256 and bit 16 set negates the whole OR list.
					if (num2 > 0 && (num2 & 256) != 0 && (num2 & 16) != 0)
					{
						text2 = " Not (" + text2 + ")";
					}
					text = text + " (" + text2 + ")    and \r\n";
					text2 = "";
				}
			}
			// Drops the trailing "and" joiner. Each clause ends with four spaces, "and", a space
			// and CRLF, so cutting eight characters leaves two spaces.
			if (text.Length > 3)
			{
				text = text.Substring(0, text.Length - 8);
			}
			// The Group condition from GetBaseTableNewRightCheck is ORed around the whole filter,
			// not around each table's condition.
			if (dctDataAccess.LookUp("Group") && ((string)dctDataAccess["Group"]).Length > 0 && text.Length > 0)
			{
				text = "(" + text.ToString() + " or " + dctDataAccess["Group"].ToString() + ") ";
			}
			return text;
		}

		/// <summary>
		/// Reads the access columns the user may use, keyed by source table. The first half of the
		/// union keeps t_AccessRowData rows that are in use (FUsed bit 1) and match strFilter, and
		/// that have a public right (FUserID -1) whose type and class are also granted to the user
		/// or one of its groups. The second half adds type 1, class 0 rows. In both halves a column
		/// is dropped when any joined right carries bit 16.
		/// </summary>
		private static Dictionary GetRowAccessNew(CDataSource DataSource, int iUserID, string strFilter, bool bChangeDefine)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = "";
			string text2 = "";
			DataTable dataTable = new DataTable();
			Dictionary dictionary = null;
			stringBuilder.AppendLine("SELECT a.* FROM");
			stringBuilder.AppendLine("( SELECT t0.FType,t0.FClassID,t0.FAccessColName");
			stringBuilder.AppendLine(",MAX(t0.FFromTable) FTable,MAX(t0.FAccessTable) FAccessTable,MAX(t0.FAccessType) FAccessType");
			stringBuilder.AppendLine(" FROM ");
			stringBuilder.AppendLine("(   SELECT FUsed,FType,FClassID,FAccessTable,FAccessType,FAccessColName,");
			// bChangeDefine renames t_itemdefine rows to t_item_ plus the class id, so class 3005
			// becomes t_item_3005 and such entries are keyed by the per-class name.
			if (bChangeDefine)
			{
				stringBuilder.AppendLine("     (CASE WHEN FFromTable='t_itemdefine' then 't_item_'+CAST(FClassID AS varchar(10)) ELSE FFromTable END ) AS ");
			}
			stringBuilder.AppendLine("     FFromTable FROM t_AccessRowData ");
			stringBuilder.AppendLine(") t0 ");
			stringBuilder.AppendLine("LEFT JOIN t_DataTypeRight t1 ON t1.FType=t0.FType AND t1.FClassID=t0.FClassID");
			stringBuilder.AppendLine("LEFT JOIN t_DataTypeRight t2 ON t1.FType=t2.FType AND t1.FClassID=t2.FClassID");
			text = string.Format("WHERE t0.FUsed&1<>0 AND ( {0} )", strFilter);
			stringBuilder.AppendLine(text);
			text = string.Format("AND (    t1.FUserID=-1 AND (t2.FUserID={0} OR t2.FUserID IN (SELECT FGroupID FROM t_Group WHERE FUserID= {0} ))", iUserID);
			stringBuilder.AppendLine(text);
			stringBuilder.AppendLine(")");
			stringBuilder.AppendLine("GROUP BY t0.FType,t0.FClassID,t0.FAccessColName");
			stringBuilder.AppendLine("HAVING MAX(ISNULL(t2.FAccess,0) & 16) = 0 UNION");
			stringBuilder.AppendLine(" SELECT t0.FType,t0.FClassID,t0.FAccessColName");
			stringBuilder.AppendLine(",MAX(t0.FFromTable) FTable,MAX(t0.FAccessTable) FAccessTable,MAX(t0.FAccessType) FAccessType");
			stringBuilder.AppendLine("FROM ");
			stringBuilder.AppendLine("(   SELECT FUsed,FType,FClassID,FAccessTable,FAccessType,FAccessColName,");
			if (bChangeDefine)
			{
				stringBuilder.AppendLine("     (CASE WHEN FFromTable='t_itemdefine' THEN 't_item_'+cast(FClassID AS varchar(10)) ELSE FFromTable END ) AS ");
			}
			stringBuilder.AppendLine("     FFromTable from t_AccessRowData ");
			stringBuilder.AppendLine(") t0 ");
			stringBuilder.AppendLine("LEFT JOIN t_DataTypeRight t1 ON t1.FType=t0.FType AND t1.FClassID=t0.FClassID");
			stringBuilder.AppendLine("LEFT JOIN t_DataTypeRight t2 ON t1.FType=t2.FType AND t1.FClassID=t2.FClassID");
			text = string.Format("WHERE t0.FUsed&1<>0 and ( {0} )", strFilter);
			stringBuilder.AppendLine(text);
			stringBuilder.AppendLine("AND (t0.FType=1 AND t0.FClassID=0) ");
			stringBuilder.AppendLine("GROUP BY t0.FType,t0.FClassID,t0.FAccessColName");
			stringBuilder.AppendLine("HAVING MAX(ISNULL(t2.FAccess,0) & 16) = 0");
			stringBuilder.AppendLine(") a ");
			stringBuilder.AppendLine("ORDER BY a.FType,a.FClassID,a.FAccessColName");
			dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, stringBuilder.ToString()).Tables[0];
			dictionary = new Dictionary();
			// Merges consecutive rows into per-table dictionaries, as GetRowAccessInfo2 does,
			// using the FAccessType text as the column key.
			foreach (DataRow dataRow in dataTable.Rows)
			{
				if ((string)dataRow["FTable"] != text2)
				{
					text2 = (string)dataRow["FTable"];
					Dictionary dictionary2 = new Dictionary();
					dictionary2["ItemClassID"] = (int)dataRow["FClassID"];
					dictionary2["AccessTable"] = (string)dataRow["FAccessTable"];
					dictionary2[Convert.ToString(dataRow["FAccessType"])] = (string)dataRow["FAccessColName"];
					dictionary[(string)dataRow["FTable"]] = dictionary2;
				}
				else
				{
					Dictionary dictionary2 = (Dictionary)dictionary[(string)dataRow["FTable"]];
					dictionary2[Convert.ToString(dataRow["FAccessType"])] = (string)dataRow["FAccessColName"];
				}
			}
			return dictionary;
		}

		private static Dictionary GetRowAccess(CDataSource DataSource, int iUserID, string strFilter, bool bChangeDefine)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("Select t0.FType,t0.FClassID,t0.FAccessColName");
			stringBuilder.AppendLine(",max(t0.FFromTable) FTable,max(t0.FAccessTable) FAccessTable,max(t0.FAccessType) FAccessType");
			stringBuilder.AppendLine("from ");
			stringBuilder.AppendLine("(   Select FUsed,FType,FClassID,FAccessTable,FAccessType,FAccessColName,");
			if (bChangeDefine)
			{
				stringBuilder.AppendLine("     (case when FFromTable='t_itemdefine' then 't_item_'+cast(FClassID as varchar(10)) else FFromTable end ) as ");
			}
			// AND binds tighter than OR, so type 1, class 0 rows pass the inner filter whatever
			// their FUsed value and whatever strFilter says.
			stringBuilder.AppendFormat("     FFromTable from t_AccessRowData where FUsed&1<>0 and ({0}) or (FType=1 and FClassID=0) ", strFilter);
			stringBuilder.AppendLine(") t0 ");
			// Here the join limits t1 to the public right (FUserID -1). Rows without one still
			// appear with a null t1, and the WHERE clause then keeps them only through the type 1,
			// class 0 condition.
			stringBuilder.AppendLine(" left join t_DataTypeRight t1 on t1.FType=t0.FType and t1.FClassID=t0.FClassID  and t1.FUserID=-1 ");
			stringBuilder.AppendLine(" left join t_DataTypeRight t2 on t1.FType=t2.FType and t1.FClassID=t2.FClassID");
			stringBuilder.AppendFormat(" where (t1.FUserID=-1 and (t2.FUserID=@FUserID  or t2.FUserID in (Select FGroupID from t_Group where FUserID=@FUserID ))", new object[0]);
			stringBuilder.AppendLine("    or (t0.FType=1 and t0.FClassID=0)");
			stringBuilder.AppendLine(")");
			stringBuilder.AppendLine("group by t0.FType,t0.FClassID,t0.FAccessColName");
			// A column is dropped when any joined right for it carries bit 16.
			stringBuilder.AppendLine("Having Max(isnull(t2.FAccess,0) & 16) = 0");
			stringBuilder.AppendLine("order by t0.FType,t0.FClassID,t0.FAccessColName");
			SqlParameter[] commandParameters = new SqlParameter[]
			{
				new SqlParameter("@FUserID", iUserID)
			};
			DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, stringBuilder.ToString(), commandParameters).Tables[0];
			Dictionary dictionary = new Dictionary();
			string text = "";
			stringBuilder = null;
			foreach (DataRow dataRow in dataTable.Rows)
			{
				if ((string)dataRow["FTable"] != text)
				{
					text = (string)dataRow["FTable"];
					Dictionary dictionary2 = new Dictionary();
					dictionary2["ItemClassID"] = (int)dataRow["FClassID"];
					dictionary2["AccessTable"] = (string)dataRow["FAccessTable"];
					dictionary2[Convert.ToString(dataRow["FAccessType"])] = (string)dataRow["FAccessColName"];
					dictionary[(string)dataRow["FTable"]] = dictionary2;
				}
				else
				{
					Dictionary dictionary2 = (Dictionary)dictionary[(string)dataRow["FTable"]];
					dictionary2[Convert.ToString(dataRow["FAccessType"])] = (string)dataRow["FAccessColName"];
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Builds the combined access table named by the AccessTable entry of dctMultiClass,
		/// drawing on the access tables of the listed item classes. Returns true when the build
		/// ran, and false when no type 1, access type 1 row is in use for those classes.
		/// </summary>
		private static bool GetMultiClassTableInfo(CDataSource DataSource, int iUserID, Dictionary dctMultiClass)
		{
			string text = "";
			string text2 = "";
			// ItemClass holds class ids as strings. An empty list leaves out the class condition,
			// so every matching type 1 row is used.
			Vector value = (Vector)dctMultiClass["ItemClass"];
			foreach (string text3 in value)
			{
				text = text.ToString() + text3.ToString() + ",";
			}
			if (text.Length > 0)
			{
				text = " IN (" + text.Substring(0, text.Length - 1) + ")";
			}
			text2 = "Select FType,FClassID,FFromTable as FTable,FAccessTable,FAccessType,FAccessColName from t_AccessRowData \r\n where FUsed&1<>0 and FType=1 and FAccessType=1 ";
			if (text.Length > 0)
			{
				text2 = text2 + " and (FClassID " + text.ToString() + ") ";
			}
			DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text2).Tables[0];
			bool result;
			if (dataTable.Rows.Count == 0)
			{
				result = false;
			}
			else
			{
				int num = 0;
				string text4 = (string)dctMultiClass["AccessTable"];
				// First drops any tempdb object with that name. The first distinct access table
				// then creates the new table through SELECT INTO, and each further distinct table
				// is appended with INSERT…SELECT. The dictionary records which access tables were
				// already added, so a table shared by several classes is read only once.
				text = " IF EXISTS(SELECT 1 FROM tempdb.dbo.sysobjects WHERE id = object_id(N'[tempdb].[dbo].[" + text4.ToString() + "]') ) \r\n DROP TABLE " + text4.ToString() + "\r\nSelect FItemID,FParentIDX,FDataAccessView into " + text4.ToString();
				Dictionary dictionary = new Dictionary();
				foreach (DataRow dataRow in dataTable.Rows)
				{
					int num2 = (int)dataRow["FType"];
					int num3 = (int)dataRow["FClassID"];
					if (!dictionary.LookUp((string)dataRow["FAccessTable"]))
					{
						num++;
						if (num > 1)
						{
							text = string.Concat(new string[]
							{
								text,
								"\r\nInsert into ",
								text4.ToString(),
								"(FItemID,FParentIDX,FDataAccessView)\r\nSelect FItemID,FParentIDX,FDataAccessView from ",
								(string)dataRow["FAccessTable"]
							});
						}
						else
						{
							text = text + " from " + (string)dataRow["FAccessTable"];
						}
						dictionary[dataRow["FAccessTable"]] = true;
					}
				}
				if (num > 0)
				{
					SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text);
					// Removes rows with FItemID 0 and rows that have no match in t_itemdetailv.
					text2 = "Delete t1 from " + text4.ToString() + " t1 left join t_itemdetailv t2 on t1.fitemid=t2.fitemid where t2.FItemID=0 or t2.fitemid is null";
					SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text2);
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the bitmap size from BOS/AccessDataNumber and throws a localised error when the
		/// setting is missing. Convert.ToUInt16 rejects values outside 0..65535.
		/// </summary>
		public static int GetAccessDataNum(CDataSource DataSource)
		{
			string text = "Select FValue from t_SystemProfile where FCategory='BOS' and FKey='AccessDataNumber'";
			int result;
			try
			{
				DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
				if (dataTable.Rows.Count == 0)
				{
					throw new Exception(ResManager.LoadKDString("参数不存在!", "007004049196", DataSource.Language, SubSystemType.BOS, new object[0]));
				}
				result = Convert.ToUInt16(dataTable.Rows[0]["FValue"]);
			}
			catch
			{
				throw;
			}
			return result;
		}

		/// <summary>
		/// Builds a SQL test of one bit in a varbinary bitmap column. The byte is iAccessUUID / 8 +
		/// 1, because SQL Substring is 1-based, and the mask is 2^(7 - (iAccessUUID + 7) % 8).
		/// Example: UUID 10 gives byte 2 and mask 64, so "Substring(A.C,2,1) &amp; 64&lt;&gt;0";
		/// UUID 8 gives byte 2 and mask 1. CreateDetailRight computes the same byte and mask in SQL
		/// when it sets bits.
		/// </summary>
		public static string GetFilterString(string sTableAlias, string sColName, int iAccessUUID, int iMaxNum)
		{
			string result = "";
			int iByteNum = iAccessUUID / 8 + 1;
			int iBitMask = (int)Math.Pow(2.0, 7 - (iAccessUUID + 7) % 8);
			result = string.Concat(new object[]
			{
				"Substring(",
				sTableAlias.ToString(),
				".",
				sColName.ToString(),
				",",
				iByteNum,
				",1) & ",
				iBitMask,
				"<>0"
			});
			return result;
		}

		/// <summary>
		/// Creates the permission bitmap row for a new item, in the access table that
		/// t_AccessRowData names for this type and class. When no rights are defined for that type
		/// and class, every bit is set, so every user's bit is set. Otherwise the row starts with
		/// zero bytes, and CreateDetailRight sets the bits of the users who should get access.
		/// </summary>
		public static void CreateData(CDataSource DataSource, int lUserID, int lFType, int lItemClassID, int lItemID, bool bDetail, Dictionary dctItemInfo)
		{
			Dictionary dictionary = new Dictionary();
			// A user id of zero or less falls back to the data source's user.
			if (lUserID <= 0)
			{
				lUserID = DataSource.UserID;
			}
			string text = "";
			int lParentID;
			// Type 3 items of class 150 or 1502 carry their parent under FParentID; all other
			// items carry it under ParentID.
			if (lFType == 3 && (lItemClassID == 150 || lItemClassID == 1502))
			{
				lParentID = Convert.ToInt32(dctItemInfo["FParentID"]);
			}
			else
			{
				lParentID = Convert.ToInt32(dctItemInfo["ParentID"]);
			}
			string text2 = "";
			text = "Select FAccessType,FAccessColName,FAccessTable,FUsed  from t_AccessRowData where FType=" + lFType + " and FClassID=" + lItemClassID;
			DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
			// The access table comes from the first matching row. With no rows it stays empty and
			// nothing is written.
			if (dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				text2 = dataRow["FAccessTable"].ToString();
				Convert.ToInt32(dataRow["FUsed"]);
				foreach (DataRow dataRow2 in dataTable.Rows)
				{
					string text3 = dataRow2["FAccessType"].ToString();
					dictionary[text3] = dataRow2["FAccessColName"].ToString();
					if (Convert.ToInt32(text3) == 1)
					{
						dataRow2["FAccessColName"].ToString();
					}
					else
					{
						if (Convert.ToInt32(text3) == 4194304)
						{
							dataRow2["FAccessColName"].ToString();
						}
						else
						{
							if (Convert.ToInt32(text3) == 65536)
							{
								dataRow2["FAccessColName"].ToString();
							}
						}
					}
				}
			}
			if (text2.Length != 0)
			{
				text = "Select top 1 FValue from t_SystemProfile where FCategory='BOS' and FKey='AccessDataNumber'";
				dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
				if (dataTable.Rows.Count == 0)
				{
					throw new Exception("还没有设置新的数据验权的最大二进制位数");
				}
				// lMaxByteNum is the bitmap length in bytes, so it allows lMaxByteNum * 8 bit
				// positions.
				int lMaxByteNum = Convert.ToInt32(dataTable.Rows[0]["FValue"]);
				text = " Select * from t_DataTypeRight where FType=" + lFType.ToString() + "  and FClassID=" + lItemClassID.ToString();
				dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
				// With no rights for this type and class, the item row is replaced by View, Edit
				// and Delete bitmaps that hold lMaxByteNum bytes of value 255, so every bit is
				// set. Example: lMaxByteNum 4 gives four bytes of 255.
				if (dataTable.Rows.Count == 0)
				{
					string strVar = "convert(varbinary(7200),REPLICATE(char(255)," + lMaxByteNum + "))";
					text = string.Concat(new string[]
					{
						"Delete from ",
						text2,
						" where FItemID=",
						lItemID.ToString(),
						"\r\n Insert into ",
						text2,
						"(FItemID,FParentIDX,FDataAccessView,FDataAccessEdit,FDataAccessDelete)"
					});
					text = string.Concat(new string[]
					{
						text,
						"\r\n Values(",
						lItemID.ToString(),
						",",
						lParentID.ToString(),
						",",
						strVar,
						",",
						strVar,
						",",
						strVar,
						")"
					});
					SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text);
				}
				else
				{
					text = "select top 1 FValue from t_systemprofile where fkey='MaxAccessUUID'";
					object value = SqlHelper.ExecuteScalar(DataSource.Connection, CommandType.Text, text);
					// Example: lMaxByteNum 4 gives 32 bits, so a MaxAccessUUID of 32 or more stops
					// the insert with an error.
					if (Convert.ToInt32(value) >= lMaxByteNum * 8)
					{
						throw new Exception("当前账套启用了数据授权，并且用户数达到数据权限支持最大用户数，不允许新增基础资料，请执行扩展用户数操作。");
					}
					// The row is inserted only if it is absent, with 7200 zero bytes in each
					// bitmap. CreateDetailRight then rebuilds each bitmap as lMaxByteNum bytes
					// with the granted bits set.
					string text3 = "convert(varbinary(7200),REPLICATE(char(0),7200))";
					text = string.Concat(new string[]
					{
						" IF not exists(Select * from ",
						text2,
						" where FItemID=",
						lItemID.ToString(),
						")\r\n Insert into ",
						text2,
						"(FItemID,FParentIDX,FDataAccessView,FDataAccessEdit,FDataAccessDelete)\r\n Values(",
						lItemID.ToString(),
						",",
						lParentID.ToString(),
						",",
						text3,
						",",
						text3,
						",",
						text3,
						")\r\n"
					});
					SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text);
					text = "";
					DataAccess.CreateDetailRight(DataSource, lUserID, lFType, lItemClassID, lItemID, lParentID, lMaxByteNum, text2);
					// Type 3, class 150: when any t_Item rows of class 11 exist, the item row is
					// linked to the class 11 item whose FNumber matches this framework in
					// t_gr_Framework, by writing FItemIDY and FParentIDY. A missing match throws.
					if (lFType == 3 && lItemClassID == 150)
					{
						text = "Select 1 from t_Item where FItemClassID=11 ";
						dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
						if (dataTable.Rows.Count != 0)
						{
							text = "Select FItemID,FParentID from t_Item where FItemClassID=11 \r\n and FNumber in (Select FNumber from t_gr_Framework where FFrameworkID=" + lItemID + ")";
							dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
							if (dataTable.Rows.Count == 0)
							{
								throw new Exception("Can not Find Item from t_Item !");
							}
							text = string.Concat(new string[]
							{
								"Update ",
								text2,
								" Set FItemIDY=",
								dataTable.Rows[0]["fitemid"].ToString(),
								",FParentIDY=",
								dataTable.Rows[0]["FParentID"].ToString(),
								"\r\n where FItemID=",
								lItemID.ToString()
							});
							SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets this item's bit in all three bitmaps for each chosen user. A user with a positive
		/// FAccessUUID is chosen when any of these hold: its right for this type and class has bit
		/// 16 or bit 8; it has no right row; the item has a parent and the right has bit 4; or it
		/// is lUserID.
		/// </summary>
		private static void CreateDetailRight(CDataSource DataSource, int lUserID, int lFType, int lItemClassID, int lItemID, int lParentID, int lMaxByteNum, string sAccessTable)
		{
			// FByteNum and FBitNo are the same byte and mask that GetFilterString uses, computed
			// per user in SQL.
			string text = " Select t1.FAccess,t2.FAccessUUID,(FAccessUUID / 8 + 1) FByteNum,POWER(2,7-(FAccessUUID + 7)%8) FBitNo from t_User t2 \r\n";
			text += "  Left Join t_DataTypeRight t1 on t1.FUserID=t2.FUserID \r\n";
			text = string.Concat(new object[]
			{
				text,
				" And t1.FType = ",
				lFType,
				" And t1.FClassID = ",
				lItemClassID,
				"\r\n"
			});
			text += " where t2.FAccessUUID>0 and (t1.FAccess & 16<>0 \r\n";
			text += "or t1.FAccess & 8<>0 \r\n";
			text += "or t1.FAccess is NULL \r\n";
			if (lParentID != 0)
			{
				text += "or t1.FAccess & 4<>0 \r\n";
			}
			text = text + "or t2.FUserID=" + lUserID + ")\r\n";
			DataTable dataTable = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, text).Tables[0];
			text = "";
			foreach (DataRow dataRow in dataTable.Rows)
			{
				int iByteNum = Convert.ToInt32(dataRow["FByteNum"]);
				int iBitMask = Convert.ToInt32(dataRow["FBitNo"]);
				string text2 = "t1.FDataAccessView=\r\n";
				// Rebuilds the bitmap from three parts: the bytes before FByteNum, one changed
				// byte, and the bytes after it up to lMaxByteNum. Example: FByteNum 2, FBitNo 64
				// and lMaxByteNum 4 give SubString(..,1,2-1) + (byte 2 | 64) +
				// SubString(..,2+1,4-2).
				if (iByteNum > 1)
				{
					text2 = text2 + "SubString(t1.FDataAccessView,1," + iByteNum + "-1)+\r\n";
				}
				text2 += "Convert(binary(1),\r\n";
				// With a parent and bit 4, the bit is copied from the parent's row (t2): the bit
				// is cleared, then ORed with the parent's bit. Otherwise the bit is simply set.
				if (lParentID > 0 && dataRow["FAccess"] != DBNull.Value && (Convert.ToInt32(dataRow["FAccess"]) & 4) > 0)
				{
					text2 = text2 + "             (SubString(t1.FDataAccessView," + iByteNum + ",1)&~" + iBitMask + ")|\r\n";
					text2 = text2 + "             (Substring(t2.FDataAccessView," + iByteNum + ",1)&" + iBitMask + ")\r\n";
				}
				else
				{
					text2 = text2 + "             SubString(t1.FDataAccessView," + iByteNum + ",1) | " + iBitMask + "\r\n";
				}
				text2 += "        )\r\n";
				if (iByteNum < lMaxByteNum)
				{
					text2 = string.Concat(new object[]
					{
						text2,
						"+SubString(t1.FDataAccessView,",
						iByteNum,
						"+1,",
						lMaxByteNum,
						"-",
						iByteNum,
						")\r\n"
					});
				}
				// The same expression is reused for Edit and Delete by renaming the column. The
				// renaming also makes each bitmap copy from the parent's matching bitmap.
				text2 = "update t1 set " + text2 + "," + text2.Replace("FDataAccessView", "FDataAccessEdit") + "," + text2.Replace("FDataAccessView", "FDataAccessDelete");
				// In the copy case, the item row is joined to its parent row through FParentIDX.
				// Otherwise the bit is set on the item row and, when there is a parent, on the
				// parent row as well.
				if (lParentID > 0 && dataRow["FAccess"] != DBNull.Value && (Convert.ToInt32(dataRow["FAccess"]) & 4) > 0)
				{
					text = text + text2 + " from " + sAccessTable + " t1 inner join " + sAccessTable + " t2 on t1.FParentIDX=t2.FItemID\r\n";
					text = string.Concat(new object[]
					{
						text,
						"Where t1.FItemID=",
						lItemID,
						" and t2.FItemID=",
						lParentID,
						"\r\n"
					});
				}
				else
				{
					if (lParentID > 0)
					{
						text = string.Concat(new string[]
						{
							text,
							text2,
							" from ",
							sAccessTable,
							" t1 Where FItemID=",
							lItemID.ToString(),
							" OR FItemID =",
							lParentID.ToString(),
							"\r\n"
						});
					}
					else
					{
						text = text + text2 + " from " + sAccessTable + " t1 Where FItemID=" + lItemID.ToString() + "\r\n";
					}
				}
				// Statements are sent in batches once the text passes 3500 characters; the
				// remainder runs after the loop.
				if (text.Length > 3500)
				{
					SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text);
					text = "";
				}
			}
			if (text.Length > 0)
			{
				SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, text);
			}
		}
	}
}
