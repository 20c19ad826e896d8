using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;

namespace Ixlelin.Tests
{
	public class ModelTests
	{
		private TestDb _Db = new TestDb();

		[Fact]
		public void Smoke()
		{
			_Db.Execute("INSERT INTO ZUPRGHDM (UID_CODE, ABBR_NAME, ACTIVE_BIT, ZSECURITY_CODE1) VALUES ('A1', 'One', 1, 'HQ')");
			UID02604AE e = _Db.Model().Retrieves(new XEventArgs(), new UID02604AE());
			Assert.Equal("One", e.ABBR_NAME);
		}
	}
}
