/*
 * Rebuilds the SQLite test database from two SQL scripts on construction, then runs committed
 * writes, reads single values and builds UID02604AM models against that same file; tests run one
 * at a time because they share it.
 */
using System;
using System.IO;
using Xunit;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Dot.StreamObject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixlelin.Tests
{
	/// <summary>
	/// A fresh SQLite file, made from the shipped SQL, at the DbName of App.config.
	/// </summary>
	public class TestDb
	{
		public readonly string DbName = ZZGeneral.DbName();

		public TestDb()
		{
			// Deleting first makes each instance start from the scripts alone.
			File.Delete(DbName);
			// One call runs framework.sql before UID02604A.sql.
			Execute(File.ReadAllText("framework.sql") + File.ReadAllText("UID02604A.sql"));
		}

		public void Execute(string cSQL, params object[] values)
		{
			StreamContext objTrans = new StreamContext(DbName);
			objTrans.Writeable = true;
			objTrans.Execute(cSQL, values);
			objTrans.Commit();
		}

		public string Value(string cSQL, params object[] values)
		{
			// Only the first column of the first row is returned.
			object[] objRow = new StreamContext(DbName).Read(cSQL, values, null)[0];
			return Convert.ToString(objRow[0]);
		}

		public UID02604AM Model(string cLOGON_ID = "ADMIN")
		{
			UID02604AM objModel = new UID02604AM();
			objModel.Trans = new StreamContext(DbName);
			objModel.Trans.Writeable = true;
			objModel.ZZLiveBlock = "DEMO";
			objModel.ZZLOGON_ID = cLOGON_ID;
			objModel.Initialize();
			return objModel;
		}
	}
}
