// Stand-in for the missing Ixlelin.Framework.Business, written from its callers in src/: permissions,
// settings, defaults and the stored queries read from the framework tables (stubs/framework.sql).
using System;
using System.Collections.Generic;
using Ixlelin.Framework.Data;
using Ixlelin.Framework.Util;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
	public class BLogic
	{
		public StreamContext Trans;
		public string ZZLiveBlock = "";
		public string ZZLOGON_ID = "";
	}

	public class LogisticException : Exception
	{
		public string Name;
		public string Logistic;
		public string Refx;

		public LogisticException(string cName, string cLogistic, string cRefx) : base(cName + " " + cLogistic + " " + cRefx)
		{
			Name = cName;
			Logistic = cLogistic;
			Refx = cRefx;
		}
	}

	public class XEventArgs
	{
		public string UDEF_CODE = "";
		public string Events = "";
		public string STATUS_CODE = "";
		public string Sender = "";
		public int Top;
		public VContexts Data = new VContexts();
	}

	/// <summary>
	/// The ZZDEFAULT value of (UID_CODE, column), else the current value.
	/// </summary>
	public class ZZDefault : BLogic
	{
		public string UID_CODE = "";

		public string getDefault(string cColumn, string cCurrent)
		{
			List<VContexts> objRows = XTable.Rows(Trans, "SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, cColumn);
			return objRows.Count > 0 ? objRows[0]["DEFAULT_VALUE"] : cCurrent;
		}

		public bool getDefault(string cColumn, bool bCurrent)
		{
			return new XConvert().ToBoolean(getDefault(cColumn, bCurrent.ToString()));
		}
	}

	/// <summary>
	/// The ZZDATA_RIGHT row of (TABLE_NAME, ZZLOGON_ID): the user's security codes and right.
	/// </summary>
	public class ZZDataPermission : BLogic
	{
		public string TABLE_NAME = "";
		public VContexts ACCESS_AUTH = new VContexts();

		public void DataAccessRight()
		{
			ACCESS_AUTH = XTable.Row(Trans, "SELECT * FROM ZZDATA_RIGHT WHERE TABLE_NAME = @p0 AND LOGON_ID = @p1", TABLE_NAME, ZZLOGON_ID);
		}

		/// <summary>
		/// The row's ZSECURITY_CODEi equals each code the user has; an empty code filters nothing.
		/// </summary>
		public void AccessCondition(Condition objCondition)
		{
			for (int i = 1; i <= 6; i++)
			{
				string cCode = ACCESS_AUTH["SECURITY_CODE" + i];
				if (cCode != "") objCondition.Equals("ZSECURITY_CODE" + i, cCode);
			}
		}

		/// <summary>
		/// As AccessCondition, and the row's ZSECURITY_RIGHT not above the user's.
		/// </summary>
		public void UpdateCondition(Condition objCondition)
		{
			AccessCondition(objCondition);
			objCondition.LessThan("ZSECURITY_RIGHT", ACCESS_AUTH.getInteger("SECURITY_RIGHT") + 1);
		}

		public void DeleteCondition(Condition objCondition)
		{
			UpdateCondition(objCondition);
		}
	}

	/// <summary>
	/// A right (ACCESS, ADDNEW, UPDATE, DELETE, SECURITY_CODE) is a true column of the user's
	/// ZZDOCS_RIGHT row for the UID.
	/// </summary>
	public class ZZDocsPermission : BLogic
	{
		public bool AccessRight(string cUID_CODE, string cLOGON_ID, string cRight)
		{
			return XTable.Row(Trans, "SELECT * FROM ZZDOCS_RIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1", cUID_CODE, cLOGON_ID).getBoolean(cRight);
		}
	}

	public class ZZSetting : BLogic
	{
		/// <summary>
		/// The ZZSETTING value, else the default; true for YES.
		/// </summary>
		public bool getBoolean(string cSetting_Code, string cDefault)
		{
			List<VContexts> objRows = XTable.Rows(Trans, "SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", cSetting_Code);
			return new XConvert().ToBoolean(objRows.Count > 0 ? objRows[0]["SETTING_VALUE"] : cDefault);
		}
	}

	/// <summary>
	/// Reads a stored query's columns from ZZQUERY into oZZQLite.
	/// </summary>
	public class ZZSQLStatement : BLogic
	{
		public string UID_CODE = "";
		public int Restrict;
		public ZZQLite oZZQLite = new ZZQLite();

		public void Process(string cQuery_Code)
		{
			oZZQLite = new ZZQLite();
			oZZQLite.Trans = Trans;
			oZZQLite.Restrict = Restrict;
			foreach (VContexts vcColumn in XTable.Rows(Trans, "SELECT TABLE_NAME, COLUMN_NAME FROM ZZQUERY WHERE QUERY_CODE = @p0 ORDER BY ORDINAL", cQuery_Code))
			{
				AttributeMapping oAttributeMapping = new AttributeMapping();
				oAttributeMapping.Name = vcColumn["COLUMN_NAME"];
				oAttributeMapping.TableName = vcColumn["TABLE_NAME"];
				oAttributeMapping.ColumnName = vcColumn["COLUMN_NAME"];
				oZZQLite.AttributeMappings.Add(oAttributeMapping);
			}
		}
	}

	/// <summary>
	/// One stored query: its columns, "contains" filters and LIMIT Restrict. Make puts the SQL in
	/// SQLStatement and its values in Trans.Parameters.
	/// </summary>
	public class ZZQLite
	{
		public StreamContext Trans;
		public int Restrict;
		public string SQLStatement = "";
		public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();
		private List<string> _Where = new List<string>();
		private List<object> _Values = new List<object>();

		/// <summary>
		/// A filter on one column, or with ZZLOOKUP_ANY_COLUMN on any of the ';'-separated columns;
		/// a column is its name or TABLE.COLUMN. Columns not in the query and empty values add nothing.
		/// </summary>
		public void AddXWhereClause(string cMode, string cColumns, string cValue)
		{
			if (cValue.IsNullOrEmpty() || cColumns.IsNullOrEmpty()) return;
			List<string> oaOr = new List<string>();
			foreach (string cColumn in cMode == "ZZLOOKUP_ANY_COLUMN" ? cColumns.Split(';') : new[] { cColumns })
			{
				AttributeMapping oAttributeMapping = AttributeMappings.Find(m => cColumn.Equals(m.Name, StringComparison.OrdinalIgnoreCase) || cColumn.Equals(m.TableName + "." + m.ColumnName, StringComparison.OrdinalIgnoreCase));
				if (oAttributeMapping == null) continue;
				oaOr.Add(oAttributeMapping.TableName + "." + oAttributeMapping.ColumnName + " LIKE @p" + _Values.Count + " ESCAPE '\\'");
				_Values.Add(Condition.Contains(cValue));
			}
			if (oaOr.Count > 0) _Where.Add("(" + string.Join(" OR ", oaOr) + ")");
		}

		public void Make()
		{
			SQLStatement = "SELECT " + string.Join(", ", AttributeMappings.ConvertAll(m => m.TableName + "." + m.ColumnName)) + " FROM " + AttributeMappings[0].TableName
				+ (_Where.Count == 0 ? "" : " WHERE " + string.Join(" AND ", _Where)) + " ORDER BY 1" + (Restrict > 0 ? " LIMIT " + Restrict : "");
			Trans.Parameters[SQLStatement] = _Values;
		}
	}

	/// <summary>
	/// A result set: declared columns, then rows added with AddNew, this[name] and Update.
	/// </summary>
	public class Wxf
	{
		public List<string> Names = new List<string>();
		public List<VContexts> Rows = new List<VContexts>();
		public string PK_DATA = "";
		private VContexts _Row = new VContexts();

		public void XDeclareStart()
		{
			Names.Clear();
			Rows.Clear();
		}

		public void XDeclare(AttributeMapping oAttributeMapping) { Names.Add(oAttributeMapping.Name); }
		public void XDeclareFinal() { }
		public void AddNew() { _Row = new VContexts(); }

		public object this[string cName]
		{
			get { return _Row[cName]; }
			set { _Row[cName] = Convert.ToString(value); }
		}

		/// <summary>
		/// Keeps the row, with its PK_DATA.
		/// </summary>
		public void Update()
		{
			_Row["PK_DATA"] = PK_DATA;
			Rows.Add(_Row);
		}
	}

	public class ZZCOLUMN : BLogic
	{
		public bool PK_COLUMN_BIT;

		/// <summary>
		/// Sets PK_COLUMN_BIT from the table's primary key.
		/// </summary>
		public void getDefault(string cTable_Name, string cColumn_Name)
		{
			PK_COLUMN_BIT = XTable.Rows(Trans, "SELECT name FROM pragma_table_info(@p0) WHERE pk > 0 AND name = @p1 COLLATE NOCASE", cTable_Name, cColumn_Name).Count > 0;
		}
	}

	/// <summary>
	/// Plain stand-in: holds what the screen sets on it; nothing reads more.
	/// </summary>
	public class ZZHDKeyLib : BLogic
	{
	}
}
