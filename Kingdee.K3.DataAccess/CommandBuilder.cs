/*
 * Collects column names and their values one at a time, then builds an INSERT statement whose
 * placeholders are the column names prefixed with "@", and runs it with the matching parameters.
 * Each AddFieldValue call appends to both vtField and listParam, so names and parameters stay in
 * the same order. TableName must be set and fields added before BuildInsert or ExecuteInsert is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Kingdee.K3.DataAccess
{    
    public class CommandBuilder    
    {
        private List<SqlParameter> listParam;  
        private Vector vtField = new Vector();
        private String sTableName ;
        private SqlParameter sqlParam;        
        
        public CommandBuilder(String Name) 
        {
            sTableName=Name;
            listParam = new List<SqlParameter>();
        }        
        public CommandBuilder()
        {
            listParam = new List<SqlParameter>();
        } 

        public string TableName
        {       
            get {return sTableName ;}
            set {sTableName = value ;}
        }
        public SqlParameter[] sqlParams
        {
            get { return listParam.ToArray(); }
        }
        
        public void AddFieldValue(String FieldName,Object FieldValue)
        {
            vtField.Add(FieldName);
            // The parameter name must equal the placeholder that BuildInsert writes for this
            // field: both are "@" plus FieldName.
            sqlParam = new SqlParameter ("@" + FieldName, FieldValue);
            listParam.Add(sqlParam);
        }

        public void AddFieldValue(String FieldName, Object FieldValue, SqlDbType sqlDbType)
        {
            vtField.Add(FieldName);
            sqlParam = new SqlParameter("@" + FieldName, FieldValue);
            // Setting SqlDbType fixes the parameter type instead of letting it be inferred from
            // FieldValue.
            sqlParam.SqlDbType = sqlDbType;
            listParam.Add(sqlParam);
        }
        
        public String BuildInsert()
	    {
		    StringBuilder sbField= new StringBuilder();
		    StringBuilder sbParam= new StringBuilder();
		    sbField.Append("Insert into "+TableName +"(");
		    sbParam.Append(" values(");
            for (int i = 1; i <= vtField.Count; i++)
            {
                sbField.Append (vtField[i].ToString () + ",");
                sbParam.Append ("@" + vtField[i].ToString () + ",");
            }
            String sSQLField = sbField.ToString();
            // Each Substring drops the last trailing comma before closing the list. For example,
            // fields A and B on table T give "Insert into T(A,B) values(@A,@B)".
            sSQLField = sSQLField.Substring(0, sSQLField.Length - 1) + ")";
            sSQLField += sbParam.ToString();
            sSQLField = sSQLField.Substring(0, sSQLField.Length - 1) + ")";
            return sSQLField;
	    }
       
        public void ExecuteInsert(CDataSource DataSource)
        {
            String sSQL=BuildInsert();
            // sqlParams hands over a new array copied from listParam.
            SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, sSQL, sqlParams);
        }
        
    }

 }
