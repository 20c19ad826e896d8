/*
 * Holds one ZUPRGHDM row for StreamContext, which reads and writes these properties by reflection
 * over their AttributeMapping attributes. Fill copies each selected column into the matching
 * property. SaveChanges updates the row by key once Verified is true, and inserts it otherwise.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
	/// <summary>
	/// One row of ZUPRGHDM, the program-entry register; UID_CODE is the table's primary key.
	/// </summary>
	public class ZUPRGHDMEntity : EntityObject
	{
		/// <summary>
		/// StreamContext takes the key from the table's own primary key and matches it to
		/// ColumnName, ignoring case.
		/// </summary>
		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="UID_CODE")]
		public string UID_CODE
		{
			get { return this._UID_CODE;}
			set { this._UID_CODE = value; }
		} private string _UID_CODE = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ABBR_NAME")]
		public string ABBR_NAME
		{
			get { return this._ABBR_NAME;}
			set { this._ABBR_NAME = value; }
		} private string _ABBR_NAME = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ACTIVE_BIT")]
		public bool ACTIVE_BIT
		{
			get { return this._ACTIVE_BIT;}
			set { this._ACTIVE_BIT = value; }
		} private bool _ACTIVE_BIT = false;

		/// <summary>
		/// When the column is NULL, DateTime.MinValue stays, because Fill skips DBNull values.
		/// </summary>
		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZADD_DATE")]
		public DateTime ZADD_DATE
		{
			get { return this._ZADD_DATE;}
			set { this._ZADD_DATE = value; }
		} private DateTime _ZADD_DATE = DateTime.MinValue;

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZADD_USER")]
		public string ZADD_USER
		{
			get { return this._ZADD_USER;}
			set { this._ZADD_USER = value; }
		} private string _ZADD_USER = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZCHG_DATE")]
		public DateTime ZCHG_DATE
		{
			get { return this._ZCHG_DATE;}
			set { this._ZCHG_DATE = value; }
		} private DateTime _ZCHG_DATE = DateTime.MinValue;

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZCHG_USER")]
		public string ZCHG_USER
		{
			get { return this._ZCHG_USER;}
			set { this._ZCHG_USER = value; }
		} private string _ZCHG_USER = "";

		/// <summary>
		/// ZZDataPermission.AccessCondition requires this column to equal the user's SECURITY_CODE1
		/// whenever that code is non-empty. Codes 2 to 6 work the same way.
		/// </summary>
		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_CODE1")]
		public string ZSECURITY_CODE1
		{
			get { return this._ZSECURITY_CODE1;}
			set { this._ZSECURITY_CODE1 = value; }
		} private string _ZSECURITY_CODE1 = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_CODE2")]
		public string ZSECURITY_CODE2
		{
			get { return this._ZSECURITY_CODE2;}
			set { this._ZSECURITY_CODE2 = value; }
		} private string _ZSECURITY_CODE2 = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_CODE3")]
		public string ZSECURITY_CODE3
		{
			get { return this._ZSECURITY_CODE3;}
			set { this._ZSECURITY_CODE3 = value; }
		} private string _ZSECURITY_CODE3 = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_CODE4")]
		public string ZSECURITY_CODE4
		{
			get { return this._ZSECURITY_CODE4;}
			set { this._ZSECURITY_CODE4 = value; }
		} private string _ZSECURITY_CODE4 = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_CODE5")]
		public string ZSECURITY_CODE5
		{
			get { return this._ZSECURITY_CODE5;}
			set { this._ZSECURITY_CODE5 = value; }
		} private string _ZSECURITY_CODE5 = "";

		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_CODE6")]
		public string ZSECURITY_CODE6
		{
			get { return this._ZSECURITY_CODE6;}
			set { this._ZSECURITY_CODE6 = value; }
		} private string _ZSECURITY_CODE6 = "";

		/// <summary>
		/// UpdateCondition and DeleteCondition keep a row only when this value is less than the
		/// user's SECURITY_RIGHT plus one. For example, a user with right 3 may change rows with
		/// rights 0 to 3.
		/// </summary>
		[AttributeMapping(TableName="ZUPRGHDM",ColumnName="ZSECURITY_RIGHT")]
		public int ZSECURITY_RIGHT
		{
			get { return this._ZSECURITY_RIGHT;}
			set { this._ZSECURITY_RIGHT = value; }
		} private int _ZSECURITY_RIGHT = 0;
	}
}
