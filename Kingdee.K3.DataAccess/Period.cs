/*
 * Works out fiscal years and periods for the general ledger from the T_PeriodDate table and the
 * "GL" system profile. GetNextPeriod and GetPrePeriod step a year/period pair forward or back.
 * GetPeriodStartEnd and GetPeriodDate turn a year and period into dates, while GetPeriod and
 * GetPeriodIncludeAdjust turn a date into a year and period. When a year or date lies outside the
 * stored table, the code maps it onto the nearest stored year and shifts the result by the year
 * difference. GetPeriodIncludeAdjust also uses GetLastDateByYear and GetMaxAdjustPeriod so that
 * the last day of a year spans the adjustment periods.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Kingdee.K3.PUBLIC.COMMON.DB;
using Kingdee.K3.PUBLIC.COMMON.Util;
namespace Kingdee.K3.DataAccess
{
	/// <summary>
	/// 期间类
	/// </summary>
	public class Period
	{
		#region 参数名
		/// <summary>
		/// 本期
		/// </summary>
		public const string GLCURRENTPERIOD = "CurrentPeriod";
		/// <summary>
		/// 本年
		/// </summary>
		public const string GLCURRENTYEAR = "CurrentYear";
		/// <summary>
		/// 期间数
		/// </summary>
		public const string GLPERIODCOUNT = "PeriodCount";
		public const string GLPERIODDATES = "PeriodDates";
		public const string GLYEARDIFFERENCE = "YearDifference";
		#endregion
		#region 当前期间取值函数 当前年份取值函数
		#region DataSource
		/// <summary>
		/// 取当前期间
		/// </summary>
		public static int GLCurrentPeriod(CDataSource DataSource)
		{
			// The profile value is converted with Convert.ToInt32, so a non-numeric value throws a
			// FormatException and a null value gives 0.
			return Convert.ToInt32(SystemProfile.GetProfile(DataSource,"GL",GLCURRENTPERIOD));
		}

		/// <summary>
		/// 取当前会计年
		/// </summary>
		public static int GLCurrentYear(CDataSource DataSource)
		{
			return Convert.ToInt32(SystemProfile.GetProfile(DataSource,"GL",GLCURRENTYEAR));
		}
		#endregion
		#endregion
		#region  取得下一期间 


		/// <summary>
		/// 取得下一期间
		/// </summary>
		/// <param name="CurrYear">当前年份</param>
		/// <param name="CurrPeriod">当前期间</param>
		/// <param name="theYear">下年份</param>
		/// <param name="thePeriod">下期间</param>
		/// <param name="PeriodCount">期间数</param>
		public static void GetNextPeriod(int CurrYear, int CurrPeriod, ref int theYear, ref int thePeriod, int PeriodCount)
		{
			// Only an exact match with PeriodCount rolls over to the next year. For example,
			// 2020/12 with 12 periods gives 2021/1.
			if(CurrPeriod == PeriodCount)
			{
				theYear = CurrYear+1;
				thePeriod = 1;
			}
			else
			{
				theYear = CurrYear;
				thePeriod = CurrPeriod + 1;
			}
		}
		#endregion
		#region  取得上一期间 
		/// <summary>
		/// 取得上一期间
		/// </summary>
		/// <param name="CurrYear">当前年份</param>
		/// <param name="CurrPeriod">当前期间</param>
		/// <param name="theYear">上年份</param>
		/// <param name="thePeriod">上期间</param>
		/// <param name="PeriodCount">期间数</param>
		public static void GetPrePeriod(int CurrYear, int CurrPeriod, ref int theYear, ref int thePeriod, int PeriodCount)
		{
			// Period 1 steps back to the last period of the previous year. For example, 2021/1
			// with 12 periods gives 2020/12.
			if(CurrPeriod == 1)
			{
				theYear = CurrYear - 1;
				thePeriod = PeriodCount;
			}
			else
			{
				theYear = CurrYear;
				thePeriod = CurrPeriod - 1;
			}
		}
		#endregion

		#region 取得会计期间 

		#region DataSource
		/// <summary>
		///  取得会计期间
		/// </summary>
		/// <param name="DataSource">数据库连接对象</param>
		/// <returns>会计期间</returns>
		public static int PeriodCount(CDataSource DataSource)
		{
			//获取期间数
			return GetPeriodCount(DataSource,DateTime.Now.Year);
		}

		/// <summary>
		/// 获取某个会计年的总期间数
		/// </summary>
		public static int GetPeriodCount(CDataSource DataSource,int iYear)
		{
			int iCount;

			try
			{
				string sql;
				SqlParameter[] sqlParam;
				DataTable dt;
				// The aggregate always returns one row, so a year with no rows in the table yields
				// a count of 0 rather than an error.
				sql="select count(FPeriod) as FValue from T_PeriodDate where FYear=@FYear";
				sqlParam=new SqlParameter[]{new SqlParameter("@FYear",iYear)};
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,sqlParam).Tables[0];
				iCount=0;
				if(dt.Rows.Count>0)
				{
					iCount=Convert.ToInt32(dt.Rows[0]["FValue"]);
					return iCount;
				}
				return iCount;				
			}
			catch
			{
				// Any failure, including a connection error, is replaced by a localized message,
				// and the original exception is not attached.
				throw new Exception(ResManager.LoadKDString("取期间数失败","007004049207",DataSource.Language,SubSystemType.GL,new object[0]));
			}
		}

		/// <summary>
		/// 取得某一年期的起始日期和终止日期
		/// </summary>
		/// <param name="iPeriod">期间</param>
		/// <param name="iYear">年份</param>
		/// <param name="dateStartDate">起始日期</param>
		/// <param name="dateEndDate">终止日期</param>
		public static void GetPeriodStartEnd(CDataSource DataSource,int iPeriod,int iYear,ref System.DateTime dateStartDate,ref System.DateTime dateEndDate)
		{
			// iBaseYear stays 0 when iYear lies between the smallest and largest stored years.
			int iBaseYear=0;

			try
			{
				string sql;
				SqlParameter[] sqlParam;
				DataTable dt;
				// The exact year and period are tried first, and a hit returns the stored dates
				// directly.
				sql="select FStartDate,FEndDate from T_PeriodDate where FYear=@FYear and FPeriod=@FPeriod";
				sqlParam=new SqlParameter[]
										 {new SqlParameter("@FYear",iYear.ToString()),
											  new SqlParameter("@FPeriod",iPeriod)};
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,sqlParam).Tables[0];
				if(dt.Rows.Count>0)
				{
					dateStartDate=(System.DateTime)dt.Rows[0]["FStartDate"];
					dateEndDate=(System.DateTime)dt.Rows[0]["FEndDate"];
					return ;
				}
				// There is no stored row, so the smallest and largest stored years are fetched as
				// a base for extrapolation.
				sql="select min(FYear) as FMinYear,max(FYear) as FMaxYear from T_PeriodDate";
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql).Tables[0];
				if(dt.Rows.Count>0)
				{
					// The nearest edge year is chosen. With stored years 2018–2022, iYear 2015
					// gives a base of 2018 and iYear 2025 gives a base of 2022.
					if(iYear<Convert.ToInt32(dt.Rows[0]["FMinYear"])) iBaseYear=Convert.ToInt32(dt.Rows[0]["FMinYear"]) ;
					else if(iYear>Convert.ToInt32(dt.Rows[0]["FMaxYear"])) iBaseYear=Convert.ToInt32(dt.Rows[0]["FMaxYear"]);
				}
				// The same period is looked up in the base year. Its dates are later shifted by
				// iYear minus iBaseYear.
				sql="select FStartDate,FEndDate from T_PeriodDate where FYear=@FYear and FPeriod=@FPeriod";
				sqlParam=new SqlParameter[]
										 {new SqlParameter("@FYear",iBaseYear),
											  new SqlParameter("@FPeriod",iPeriod)};
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,sqlParam).Tables[0];
				// The base year has no such period, so the earliest or the latest period row in
				// the whole table serves as a template instead.
				if(dt.Rows.Count==0)
				{
					// A year before the base takes the earliest row by start date, and a year
					// after the base takes the latest row.
					if(iYear<iBaseYear) sql="select top 1 FStartDate,FEndDate from T_PeriodDate order by FStartDate "; 
					else if(iYear>iBaseYear) sql="select top 1 FStartDate,FEndDate from T_PeriodDate order by FStartDate DESC "; 
					dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql).Tables[0];
					System.DateTime dateBaseStart = (System.DateTime) dt.Rows[0]["FStartDate"];
					System.DateTime dateBaseEnd = (System.DateTime) dt.Rows[0]["FEndDate"];
					// The template's month and day are placed into iYear. For example, a latest
					// row starting 2022-12-01 gives 2025-12-01 for iYear 2025.
					dateStartDate=new System.DateTime(iYear,dateBaseStart.Month,dateBaseStart.Day);
					dateEndDate=new System.DateTime(iYear,dateBaseEnd.Month,dateBaseEnd.Day);
				}
				else
				{
					// The base-year dates are moved by whole years. For example, base 2022 period
					// 3 starting 2022-03-01 gives 2025-03-01 for iYear 2025.
					dateStartDate=((System.DateTime)dt.Rows[0]["FStartDate"]).AddYears(iYear-iBaseYear);
					dateEndDate=((System.DateTime)dt.Rows[0]["FEndDate"]).AddYears(iYear-iBaseYear);
					return ;
				}
			}
			catch
			{
				throw new Exception(ResManager.LoadKDString("取得某一年期的起始日期和终止日期","007004049206",DataSource.Language,SubSystemType.GL,new object[0]));
			}
		}
		#endregion
		#endregion
		#region 根据日期取得年份和期间,同时调整指定期间 
	
		#region DataSource
		/// <summary>
		/// 根据日期取得年份和期间,同时调整指定期间
		/// </summary>
		/// <param name="dDate">指定日期</param>
		/// <param name="iPeriod">指定期间</param>
		/// <returns>年份</returns>		
		public static int GetPeriod(CDataSource DataSource,DateTime dDate, ref int iPeriod )
		{
			int iYear = 0;
			int iBaseYear;

			// The date is sent as a yyyy-MM-dd string, and the server compares it with the date
			// columns.
			string strDate = dDate.ToString("yyyy-MM-dd");
			try
			{
				// The date is found inside a stored period's inclusive start–end range, and the
				// first matching row wins.
				string sql="select FPeriod,FYear from T_PeriodDate where @FDate>=FStartDate and @FDate<=FEndDate" ;
				DataTable dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FDate",strDate)}).Tables[0];
				if(dt.Rows.Count>0)
				{
					iPeriod=Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					iYear=Convert.ToInt32(dt.Rows[0]["FYear"]) ;
					return iYear;					
				}

				// The date is outside every period, so the overall first start date and last end
				// date decide which way to extrapolate.
				sql="select min(FStartDate) as FStartDate,max(FEndDate) as FEndDate " +
					"from T_PeriodDate" ;
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql).Tables[0];
				System.DateTime FStartDate = (System.DateTime) dt.Rows[0]["FStartDate"];
				System.DateTime FEndDate = (System.DateTime) dt.Rows[0]["FEndDate"];
				// The date is moved into the year after the first stored year, looked up there,
				// and the year is then shifted back. For example, first start 2018-01-01 and dDate
				// 2015-05-10 map to 2019-05-10, which finds FYear 2019, and
				// 2019-(2018+1-2015)=2015.
				if(dDate < FStartDate)
				{
					System.DateTime dateChangeYear = new System.DateTime(FStartDate.Year+1,dDate.Month,dDate.Day);
					strDate=dateChangeYear.ToString("yyyy-MM-dd");
					sql="select FPeriod,FYear from T_PeriodDate where @FDate>=FStartDate and @FDate<=FEndDate" ;
					iBaseYear = FStartDate.Year ;
					dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FDate",strDate)}).Tables[0];
					iPeriod =Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					iYear=Convert.ToInt32(dt.Rows[0]["FYear"])
						- (iBaseYear+1-dDate.Year);
					return iYear;
				}
				else if(dDate > FEndDate)
				{
					// The date is moved into the year before the last stored year. For example,
					// last end 2022-12-31 and dDate 2025-05-10 map to 2021-05-10, which finds
					// FYear 2021, and 2021+(2025-2022+1)=2025.
					System.DateTime dateChangeYear = new System.DateTime(FEndDate.Year-1,dDate.Month,dDate.Day);
					strDate=dateChangeYear.ToString("yyyy-MM-dd");
					sql="select FPeriod,FYear from T_PeriodDate where @FDate>=FStartDate and @FDate<=FEndDate" ;
					iBaseYear = FEndDate.Year ;
					dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FDate",strDate)}).Tables[0];
					iPeriod =Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					iYear=Convert.ToInt32(dt.Rows[0]["FYear"]) 
						+ (dDate.Year - iBaseYear + 1);
					return iYear;
				}
				// This point is reached when the date is within the overall range but falls in a
				// gap between periods. It returns 0 and leaves iPeriod unchanged.
				return iYear;
			}
			catch
			{
				// The exception is rethrown with its original stack trace.
				throw;
			}
		}

		/// <summary>
		/// 根据日期取得年份和期间,同时调整指定期间
		/// </summary>
		public static void GetYearPeriodByDate(CDataSource DataSource,DateTime dtDate, ref int lYear, ref int lPeriod)
		{
			// The returned year goes into lYear, and the period is written straight into lPeriod
			// by GetPeriod.
			lYear=GetPeriod(DataSource,dtDate,ref lPeriod);
		}

		#endregion
		#endregion
		#region 获得指定期间的开始或结束日期。

		#region DataSource
		public static DateTime GetPeriodDate(CDataSource DataSource,int nYear, int Period)
		{
			// By default the start date of the period is returned.
			return GetPeriodDate(DataSource,nYear,Period,true);
		}
		/// <summary>
		/// 获得指定会计年份,指定期间此期开始或者结束日期值。
		/// </summary>
		/// <param name="nYear">会计年份,0表示当前会计年份</param>
		/// <param name="Period">期间,0表示当前期间</param>
		/// <param name="bStart">True表示取得期间的开始日期,False表示取得期间的结束日期</param>
		public static DateTime GetPeriodDate(CDataSource DataSource,int nYear, int Period, bool bStart)
		{
			int iPeriodCount,iYearCount;
			DateTime dateStartDate=DateTime.Now;
			DateTime dateEndDate=DateTime.Now;
			
			// Period 0 means the current period from the profile. nYear 0 means the current year,
			// handled below.
			if(Period==0)
			{
				Period=Convert.ToInt32(SystemProfile.GetProfile(DataSource,"GL",GLCURRENTPERIOD));
			}
			iPeriodCount=Convert.ToInt32(SystemProfile.GetProfile(DataSource,"GL",GLPERIODCOUNT));
			iYearCount=Convert.ToInt32(SystemProfile.GetProfile(DataSource,"GL",GLCURRENTYEAR));
			if(nYear==0)
			{
				nYear=iYearCount;
			}
			// Periods beyond the yearly count roll into later years. For example, Period 15 with
			// 12 periods in 2021 becomes period 3 of 2022.
			if(Period>iPeriodCount)
			{
				for(;Period>iPeriodCount;Period=Period-iPeriodCount)
				{
					nYear+=1;
				}
			} 
			// Years missing from the table are extrapolated by GetPeriodStartEnd rather than
			// failing.
			GetPeriodStartEnd(DataSource, Period, nYear, ref dateStartDate,ref dateEndDate);
			if (bStart)
			{
				return dateStartDate;
			}
			else
			{
				return dateEndDate;
			}

		}

		#endregion
		#endregion
		#region 根据日期取得年份和期间,以及取得所有可能的调整会计期间 
		
		#region DataSource
		/// <summary>
		/// 根据日期取得年份和期间,以及取得所有可能的调整会计期间
		/// </summary>
		/// <param name="dDate">指定日期</param>
		/// <param name="iBeginPeriod">起始期间</param>
		/// <param name="iEndPeriod">结束期间</param>
		/// <returns>年份</returns>		
		public static int GetPeriodIncludeAdjust(CDataSource DataSource,DateTime dDate, ref int iBeginPeriod, ref int iEndPeriod)
		{
			int iYear = 0;
			int iBaseYear;
			// This default is overwritten by GetLastDateByYear whenever that call is made.
			int iLastPeriod = 12;
			int iMaxAdjustPeriod;


			string strDate = dDate.ToString("yyyy-MM-dd");
			try
			{
				// The adjustment maximum is read before the date lookup, so a failure here throws
				// even for ordinary dates.
				iMaxAdjustPeriod = GetMaxAdjustPeriod(DataSource);
				string sql="select FPeriod,FYear from T_PeriodDate where @FDate>=FStartDate and @FDate<=FEndDate" ;
				DataTable dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FDate",strDate)}).Tables[0];
				if(dt.Rows.Count>0)
				{
					iBeginPeriod=Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					iYear=Convert.ToInt32(dt.Rows[0]["FYear"]) ;
					string dateString = GetLastDateByYear(DataSource,iYear, ref iLastPeriod);
					// Only the last day of the fiscal year opens the adjustment periods. For
					// example, 2021-12-31 as the final end date, with period 12 and an adjustment
					// maximum of 14, gives a range of 12 to 14.
					if(strDate == dateString)
					{
						iEndPeriod = iMaxAdjustPeriod;
					}
					else
					{
						iEndPeriod = iBeginPeriod;
					}
					return iYear;					
				}

				sql="select min(FStartDate) as FStartDate,max(FEndDate) as FEndDate " +
					"from T_PeriodDate" ;
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql).Tables[0];
				System.DateTime FStartDate = (System.DateTime) dt.Rows[0]["FStartDate"];
				System.DateTime FEndDate = (System.DateTime) dt.Rows[0]["FEndDate"];
				// This branch uses the same backward mapping as GetPeriod, and the range stays a
				// single period with no adjustments.
				if(dDate < FStartDate)
				{
					System.DateTime dateChangeYear = new System.DateTime(FStartDate.Year+1,dDate.Month,dDate.Day);
					strDate=dateChangeYear.ToString("yyyy-MM-dd");
					sql="select FPeriod,FYear from T_PeriodDate where @FDate>=FStartDate and @FDate<=FEndDate" ;
					iBaseYear = FStartDate.Year ;
					dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FDate",strDate)}).Tables[0];
					iBeginPeriod=Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					iEndPeriod = iBeginPeriod;
					iYear=Convert.ToInt32(dt.Rows[0]["FYear"])
						- (iBaseYear+1-dDate.Year);
					return iYear;
				}
				else if(dDate > FEndDate)
				{
					System.DateTime dateChangeYear = new System.DateTime(FEndDate.Year-1,dDate.Month,dDate.Day);
					strDate=dateChangeYear.ToString("yyyy-MM-dd");
					sql="select FPeriod,FYear from T_PeriodDate where @FDate>=FStartDate and @FDate<=FEndDate" ;
					iBaseYear = FEndDate.Year ;
					dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FDate",strDate)}).Tables[0];
					iBeginPeriod=Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					iEndPeriod = iBeginPeriod;
					iYear=Convert.ToInt32(dt.Rows[0]["FYear"]) 
						+ (dDate.Year - iBaseYear + 1);
					return iYear;
				}
				// A date that falls in a gap between periods returns 0 and leaves both ref
				// arguments unchanged.
				return iYear;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Returns the end date of the year's highest period as a yyyy-MM-dd string and reports
		/// that period number through iLastPeriod.
		/// </summary>
		public static string GetLastDateByYear(CDataSource DataSource,int year, ref int iLastPeriod)
		{
			string sql;
			DataTable dt;
			string retStr;
			try
			{
				// The subquery picks the highest period number of the year, so the outer query
				// returns that period's row.
				sql = " select FEndDate,FPeriod from t_perioddate where FYear = @FYear" +
					" and FPeriod = (  select max(FPeriod) " +
					"from t_perioddate where FYear = @FYear ) " ;
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql,new SqlParameter[]{new SqlParameter("@FYear",year)}).Tables[0];
				// Exactly one row is required. Otherwise period 12 and December 31 of the given
				// year are used.
				if(dt.Rows.Count==1)
				{
					iLastPeriod =Convert.ToInt32(dt.Rows[0]["FPeriod"]);
					retStr = Convert.ToDateTime(dt.Rows[0]["FEndDate"]).ToString("yyyy-MM-dd");
					return retStr;					
				}			
				iLastPeriod = 12;
				retStr = year.ToString() + "-12-31";
				return retStr;
			}
			catch
			{
				throw;
			}		
		}

		/// <summary>
		/// Returns the highest adjustment period number, or the profile's period count when no
		/// positive number is stored.
		/// </summary>
		public static int GetMaxAdjustPeriod(CDataSource DataSource)
		{
			try
			{
				DataTable dt;

				// isnull turns the null maximum of an empty table into 0, so the query still
				// returns one row.
				string sql = "SELECT isnull(max(fnumber),0) as fmaxnumber " +
					"FROM t_GlAdjustPeriod" ;
				dt=SqlHelper.ExecuteDataset(DataSource.Connection,CommandType.Text,sql).Tables[0];
				if(dt.Rows.Count==1 && Convert.ToInt32(dt.Rows[0]["fmaxnumber"]) > 0)
				{
					return Convert.ToInt32(dt.Rows[0]["fmaxnumber"]);					
				}
				// With no adjustment periods, the range ends at the normal yearly period count
				// from the profile.
				return Convert.ToInt32(SystemProfile.GetProfile(DataSource,"GL",GLPERIODCOUNT));
			}
			catch
			{
				throw;
			}
		}
		#endregion
		#endregion
	}
}
