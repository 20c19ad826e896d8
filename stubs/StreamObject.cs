// Stand-in for the missing Dot.StreamObject data layer, written from its callers: entities, criteria and
// plain queries over SQLite (Mono.Data.Sqlite) in place of the original database server. Every value is
// a parameter; column and table names come from the code and the query tables.
using System;
using System.Collections.Generic;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
	/// <summary>
	/// Maps an entity property to a column; also serves as one column of a query (Name).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class AttributeMapping : Attribute
	{
		public string Name = "";
		public string TableName = "";
		public string ColumnName = "";
	}

	public class EntityObject
	{
		/// <summary>
		/// True once the object was read from or written to its row.
		/// </summary>
		public bool Verified;
	}

	/// <summary>
	/// One database context. Reads run on a connection of their own that is closed at once, so they
	/// hold no lock between statements; the first write opens a transaction that Commit, RollBack or
	/// Close ends.
	/// </summary>
	public class StreamContext
	{
		public bool Writeable;
		/// <summary>
		/// The values of the SQL texts that only pass as text (ZZQLite to QueryRows), by that text.
		/// </summary>
		public Dictionary<string, List<object>> Parameters = new Dictionary<string, List<object>>();
		private string _DbName;
		private SqliteTransaction _Transaction;
		private SqliteConnection _Connection;

		public StreamContext(string dbName)
		{
			_DbName = dbName;
		}

		private T Run<T>(string cSQL, IList<object> values, Func<SqliteCommand, T> objBody)
		{
			SqliteConnection objConnection = _Transaction != null ? _Connection : new SqliteConnection("Data Source=" + _DbName);
			try
			{
				if (_Transaction == null) objConnection.Open();
				using (SqliteCommand objCommand = objConnection.CreateCommand())
				{
					objCommand.CommandText = cSQL;
					objCommand.Transaction = _Transaction;
					for (int i = 0; i < values.Count; i++)
					{
						objCommand.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
					}
					return objBody(objCommand);
				}
			}
			finally
			{
				if (_Transaction == null) objConnection.Dispose();
			}
		}

		/// <summary>
		/// The rows of one statement; the column names go into names when it is given.
		/// </summary>
		public List<object[]> Read(string cSQL, IList<object> values, List<string> names)
		{
			return Run(cSQL, values, objCommand =>
			{
				List<object[]> objRows = new List<object[]>();
				using (SqliteDataReader objReader = objCommand.ExecuteReader())
				{
					for (int i = 0; names != null && i < objReader.FieldCount; i++) names.Add(objReader.GetName(i));
					while (objReader.Read())
					{
						object[] objRow = new object[objReader.FieldCount];
						objReader.GetValues(objRow);
						objRows.Add(objRow);
					}
				}
				return objRows;
			});
		}

		public int Execute(string cSQL, IList<object> values)
		{
			if (!Writeable) throw new InvalidOperationException("StreamContext is not writeable");
			if (_Transaction == null)
			{
				_Connection = new SqliteConnection("Data Source=" + _DbName);
				_Connection.Open();
				_Transaction = _Connection.BeginTransaction();
			}
			return Run(cSQL, values, objCommand => objCommand.ExecuteNonQuery());
		}

		public void Commit() { End(true); }
		public void RollBack() { End(false); }
		/// <summary>
		/// Drops what was not committed.
		/// </summary>
		public void Close() { End(false); }

		private void End(bool bCommit)
		{
			if (_Transaction == null) return;
			try
			{
				if (bCommit) _Transaction.Commit(); else _Transaction.Rollback();
			}
			finally
			{
				_Connection.Dispose();
				_Transaction = null;
			}
		}

		private static List<PropertyInfo> Mapped(Type objType)
		{
			return new List<PropertyInfo>(objType.GetProperties()).FindAll(p => Mapping(p) != null);
		}

		private static AttributeMapping Mapping(PropertyInfo objProperty)
		{
			return (AttributeMapping)Attribute.GetCustomAttribute(objProperty, typeof(AttributeMapping));
		}

		/// <summary>
		/// One term a property, by cFormat: {0} the column, {1} the parameter of the entity's value.
		/// </summary>
		private static string Columns(List<PropertyInfo> objProperties, string cFormat, string cSeparator, List<object> values, EntityObject objEntity)
		{
			List<string> oaTerm = new List<string>();
			foreach (PropertyInfo p in objProperties)
			{
				oaTerm.Add(string.Format(cFormat, Mapping(p).ColumnName, values == null ? "" : "@p" + values.Count));
				if (values != null) values.Add(p.GetValue(objEntity, null));
			}
			return string.Join(cSeparator, oaTerm);
		}

		/// <summary>
		/// The key columns come from the table's own primary key.
		/// </summary>
		private List<PropertyInfo> Keys(List<PropertyInfo> objProperties)
		{
			List<PropertyInfo> objKeys = new List<PropertyInfo>();
			foreach (object[] objRow in Read("SELECT name FROM pragma_table_info(@p0) WHERE pk > 0", new object[] { Mapping(objProperties[0]).TableName }, null))
			{
				objKeys.AddRange(objProperties.FindAll(p => Mapping(p).ColumnName.Equals((string)objRow[0], StringComparison.OrdinalIgnoreCase)));
			}
			return objKeys;
		}

		private static void Fill(EntityObject objEntity, List<PropertyInfo> objProperties, object[] objRow)
		{
			for (int i = 0; i < objProperties.Count; i++)
			{
				if (objRow[i] != DBNull.Value) objProperties[i].SetValue(objEntity, Convert.ChangeType(objRow[i], objProperties[i].PropertyType), null);
			}
			objEntity.Verified = true;
		}

		private string Select(List<PropertyInfo> objProperties)
		{
			return "SELECT " + Columns(objProperties, "{0}", ", ", null, null) + " FROM " + Mapping(objProperties[0]).TableName;
		}

		/// <summary>
		/// Fills the entity from its row, found by its key; Verified tells whether there was one.
		/// </summary>
		public void RetrieveEntity(EntityObject objEntity)
		{
			List<PropertyInfo> objProperties = Mapped(objEntity.GetType());
			List<object> values = new List<object>();
			string cWhere = Columns(Keys(objProperties), "{0} = {1}", " AND ", values, objEntity);
			List<object[]> objRows = Read(Select(objProperties) + " WHERE " + cWhere, values, null);
			objEntity.Verified = false;
			if (objRows.Count > 0) Fill(objEntity, objProperties, objRows[0]);
		}

		public EntityObject RetrieveEntity(CriteriaRetrieve objCriteria)
		{
			List<EntityObject> objEntitys = RetrieveEntitys(objCriteria);
			return objEntitys.Count == 0 ? null : objEntitys[0];
		}

		public List<EntityObject> RetrieveEntitys(CriteriaRetrieve objCriteria)
		{
			List<PropertyInfo> objProperties = Mapped(objCriteria.EntityType);
			List<object> values = new List<object>();
			List<EntityObject> objEntitys = new List<EntityObject>();
			foreach (object[] objRow in Read(Select(objProperties) + objCriteria.Sql(values), values, null))
			{
				EntityObject objEntity = (EntityObject)Activator.CreateInstance(objCriteria.EntityType);
				Fill(objEntity, objProperties, objRow);
				objEntitys.Add(objEntity);
			}
			return objEntitys;
		}

		public List<T> RetrieveEntitys<T>(CriteriaRetrieve objCriteria) where T : EntityObject
		{
			return RetrieveEntitys(objCriteria).ConvertAll(e => (T)e);
		}

		/// <summary>
		/// Updates the row of a Verified entity by its key, else inserts it.
		/// </summary>
		public void SaveChanges(EntityObject objEntity)
		{
			List<PropertyInfo> objProperties = Mapped(objEntity.GetType());
			string cTable = Mapping(objProperties[0]).TableName;
			List<object> values = new List<object>();
			if (objEntity.Verified)
			{
				string cSet = Columns(objProperties, "{0} = {1}", ", ", values, objEntity);
				Execute("UPDATE " + cTable + " SET " + cSet + " WHERE " + Columns(Keys(objProperties), "{0} = {1}", " AND ", values, objEntity), values);
			}
			else
			{
				string cValues = Columns(objProperties, "{1}", ", ", values, objEntity);
				Execute("INSERT INTO " + cTable + " (" + Columns(objProperties, "{0}", ", ", null, null) + ") VALUES (" + cValues + ")", values);
			}
			objEntity.Verified = true;
		}

		public void DeleteEntity(EntityObject objEntity)
		{
			List<PropertyInfo> objProperties = Mapped(objEntity.GetType());
			List<object> values = new List<object>();
			string cWhere = Columns(Keys(objProperties), "{0} = {1}", " AND ", values, objEntity);
			Execute("DELETE FROM " + Mapping(objProperties[0]).TableName + " WHERE " + cWhere, values);
			objEntity.Verified = false;
		}
	}

	public class CriteriaRetrieve
	{
		public Type EntityType;
		/// <summary>
		/// The most rows read; 0 is no limit.
		/// </summary>
		public int Top;
		private Condition _Condition = new Condition();
		private List<string> _OrderBy = new List<string>();

		public CriteriaRetrieve(Type objEntityType)
		{
			EntityType = objEntityType;
		}

		/// <summary>
		/// The top condition.
		/// </summary>
		public Condition NewCondition()
		{
			return _Condition;
		}

		public void OrderBy(string cColumn, bool bAsc)
		{
			_OrderBy.Add(cColumn + (bAsc ? " ASC" : " DESC"));
		}

		public string Sql(List<object> values)
		{
			string cWhere = _Condition.Sql(values);
			return (cWhere == "" ? "" : " WHERE " + cWhere) + (_OrderBy.Count == 0 ? "" : " ORDER BY " + string.Join(", ", _OrderBy)) + (Top > 0 ? " LIMIT " + Top : "");
		}
	}

	/// <summary>
	/// The terms of one condition are ANDed; its non-empty children form one ORed group.
	/// </summary>
	public class Condition
	{
		private List<string> _Terms = new List<string>();
		private List<object> _Values = new List<object>();
		private List<Condition> _Children = new List<Condition>();

		private void Term(string cFormat, object data)
		{
			_Terms.Add(cFormat);
			_Values.Add(data);
		}

		public void Equals(string cColumn, object data) { Term(cColumn + " = {0}", data); }
		public void GreaterThan(string cColumn, object data) { Term(cColumn + " > {0}", data); }
		public void LessThan(string cColumn, object data) { Term(cColumn + " < {0}", data); }

		/// <summary>
		/// The column contains the data; an empty column or empty data adds nothing.
		/// </summary>
		public void Expression(string cColumn, string data)
		{
			if (cColumn != "" && data != "") Term(cColumn + " LIKE {0} ESCAPE '\\'", Contains(data));
		}

		/// <summary>
		/// The LIKE pattern of "contains data", its wildcards escaped.
		/// </summary>
		public static string Contains(string data)
		{
			return "%" + data.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
		}

		public Condition NewCondition()
		{
			Condition objCondition = new Condition();
			_Children.Add(objCondition);
			return objCondition;
		}

		public string Sql(List<object> values)
		{
			List<string> oaAnd = new List<string>();
			for (int i = 0; i < _Terms.Count; i++)
			{
				oaAnd.Add(string.Format(_Terms[i], "@p" + values.Count));
				values.Add(_Values[i]);
			}
			List<string> oaOr = _Children.ConvertAll(c => c.Sql(values)).FindAll(c => c != "");
			if (oaOr.Count > 0) oaAnd.Add("(" + string.Join(" OR ", oaOr) + ")");
			return oaAnd.Count == 0 ? "" : "(" + string.Join(" AND ", oaAnd) + ")";
		}
	}

	/// <summary>
	/// The rows of CommandText, read at Open; its values come from the context's Parameters.
	/// </summary>
	public class QueryRows
	{
		public string CommandText = "";
		/// <summary>
		/// The most rows read; 0 is no limit.
		/// </summary>
		public int Top;
		private StreamContext _Trans;
		private List<object[]> _Rows = new List<object[]>();
		private int _Index;

		public QueryRows(StreamContext objTrans)
		{
			_Trans = objTrans;
		}

		public void Open()
		{
			List<object> values;
			_Rows = _Trans.Read(CommandText, _Trans.Parameters.TryGetValue(CommandText, out values) ? values : new List<object>(), null);
			if (Top > 0 && _Rows.Count > Top) _Rows.RemoveRange(Top, _Rows.Count - Top);
			_Index = 0;
		}

		public bool EOF
		{
			get { return _Index >= _Rows.Count; }
		}

		public object this[int i]
		{
			get { return _Rows[_Index][i]; }
		}

		public void MoveNext() { _Index++; }
		public void Close() { _Rows.Clear(); }
	}
}
