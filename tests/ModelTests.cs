/*
 * Drives UID02604AM directly against a fresh TestDb for each test, since xUnit builds a new class
 * instance per test. The constructor seeds four ZUPRGHDM rows and builds a model signed in as the
 * default user. Each test then calls Verify, Default, Retrieves, AddNew, Update, Delete or Search,
 * and checks the returned entities and the Logistic codes of their Exceptions. Writes are read
 * back through _Db.Value only after _Model.Trans.Commit. Models for other users come from
 * _Db.Model with a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;

namespace Ixlelin.Tests
{
	/// <summary>
	/// The model jobs through UID02604AM, signed in as ADMIN (security code HQ, right 90) unless said.
	/// </summary>
	public class ModelTests
	{
		private TestDb _Db = new TestDb();
		private UID02604AM _Model;

		public ModelTests()
		{
			// The rows cover the visibility cases. A1 and C3 are active and B2 is inactive. C3
			// carries right 95, above the signed-in user's 90. H9 sits under security code BR
			// rather than HQ. The tests expect C3 to be readable but neither updatable nor
			// deletable, and H9 to stay unseen everywhere.
			_Db.Execute("INSERT INTO ZUPRGHDM (UID_CODE, ABBR_NAME, ACTIVE_BIT, ZSECURITY_CODE1, ZSECURITY_RIGHT) VALUES "
				+ "('A1', 'Alpha', 1, 'HQ', 50), ('B2', 'Bravo', 0, 'HQ', 50), ('C3', 'Charlie', 1, 'HQ', 95), ('H9', 'Hidden', 1, 'BR', 50)");
			_Model = _Db.Model();
		}

		private static UID02604AE Entity(string cUID_CODE, string cABBR_NAME = "")
		{
			UID02604AE objEntity = new UID02604AE();
			objEntity.UID_CODE = cUID_CODE;
			objEntity.ABBR_NAME = cABBR_NAME;
			return objEntity;
		}

		/// <summary>
		/// Comma-joins the Logistic code of every exception, so an entity with no exceptions yields
		/// "" and each assert compares a single string.
		/// </summary>
		private static string Logistic(UID02604AE objEntity)
		{
			return string.Join(",", objEntity.Exceptions.Select(x => x.Logistic));
		}

		/// <summary>
		/// Makes one Retrieves call with the event code in UDEF_CODE and an entity holding only
		/// cUID_CODE as the current position. cColumn and cData are set only for LOOKUP, as the
		/// lookup column list and the searched text.
		/// </summary>
		private UID02604AE Go(string cUDEF_CODE, string cUID_CODE = "", string cColumn = "", string cData = "")
		{
			XEventArgs objEventArgs = new XEventArgs();
			objEventArgs.UDEF_CODE = cUDEF_CODE;
			if (cUDEF_CODE == "LOOKUP")
			{
				objEventArgs.Data["LOOKUP_DATA"] = cData;
				objEventArgs.Data["LOOKUP_COLUMN_NAME"] = cColumn;
			}
			return _Model.Retrieves(objEventArgs, Entity(cUID_CODE));
		}

		[Fact]
		public void VerifyReportsMissingAndUnseenCodesAndCopiesTheStoredCode()
		{
			// The padded " B2 " is expected to pass and come back as the stored "B2". A blank code
			// gives DataMiss, and both the absent ZZ and the BR-coded H9 give DataNotFd.
			List<UID02604AE> objEntitys = _Model.Verify(new List<UID02604AE> { Entity(" B2 "), Entity("  "), Entity("ZZ"), Entity("H9") });
			Assert.Equal(new[] { "", "DataMiss", "DataNotFd", "DataNotFd" }, objEntitys.Select(Logistic));
			Assert.Equal("B2", objEntitys[0].UID_CODE);
		}

		[Fact]
		public void DefaultTakesZZDEFAULTRowsAndKeepsOtherValues()
		{
			// Removing the ABBR_NAME default shows that a column without a ZZDEFAULT row keeps its
			// incoming "Bravo". UID_CODE is expected to come out cleared and ACTIVE_BIT true.
			_Db.Execute("DELETE FROM ZZDEFAULT WHERE COLUMN_NAME = 'ABBR_NAME'");
			UID02604AE objEntity = _Model.Default(new List<UID02604AE> { Entity("B2", "Bravo") })[0];
			Assert.Equal("", objEntity.UID_CODE);
			Assert.Equal("Bravo", objEntity.ABBR_NAME);
			Assert.True(objEntity.ACTIVE_BIT);
		}

		[Fact]
		public void RetrievesMovesThroughTheEntriesTheUserMaySee()
		{
			// The expected walk is A1, B2, C3, with H9 skipped. Stepping past either end reports
			// DataEOF or DataBOF, and CANCEL returns to the first entry. An empty event or
			// ACTIVETAB re-reads the given code, while an unseen or unknown code comes back
			// Unproven.
			UID02604AE objEntity = Go("FIRST");
			Assert.Equal("A1 Alpha True Verified HQ", objEntity.UID_CODE + " " + objEntity.ABBR_NAME + " " + objEntity.ACTIVE_BIT + " " + objEntity.DATA_STATUS_CODE + " " + objEntity.USECURITY_CODE1);
			Assert.Equal("C3", Go("LAST").UID_CODE);
			Assert.Equal("C3", Go("NEXT", "B2").UID_CODE);
			Assert.Equal("A1", Go("PREV", "B2").UID_CODE);
			Assert.Equal("DataEOF", Logistic(Go("NEXT", "C3")));
			Assert.Equal("DataBOF", Logistic(Go("PREV", "A1")));
			Assert.Equal("A1", Go("CANCEL", "C3").UID_CODE);
			Assert.Equal("Bravo", Go("", "B2").ABBR_NAME);
			Assert.Equal("Bravo", Go("ACTIVETAB", "B2").ABBR_NAME);
			Assert.Equal("Unproven", Go("", "H9").DATA_STATUS_CODE);
			Assert.Equal("Unproven", Go("ACTIVETAB", "ZZ").DATA_STATUS_CODE);

			// With P_DATA set to B2, NEXT is expected to step from B2 rather than from UID_CODE
			// A1.
			UID02604AE objNext = Entity("A1");
			objNext.P_DATA = "B2";
			Assert.Equal("C3", _Model.Retrieves(new XEventArgs { UDEF_CODE = "NEXT" }, objNext).UID_CODE);
		}

		[Fact]
		public void RetrievesFollowsZZOrderByAscNo()
		{
			// A ZZSETTING row ZZOrderByAsc = NO reverses the order, so FIRST gives C3 and NEXT
			// from B2 lands on A1.
			_Db.Execute("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'NO')");
			Assert.Equal("C3", Go("FIRST").UID_CODE);
			Assert.Equal("A1", Go("LAST").UID_CODE);
			Assert.Equal("A1", Go("NEXT", "B2").UID_CODE);
			Assert.Equal("C3", Go("PREV", "B2").UID_CODE);
		}

		[Fact]
		public void RetrievesOnAnEmptyTableGivesDataBlank()
		{
			// With no rows at all, FIRST and LAST report DataBlank instead of DataBOF or DataEOF.
			_Db.Execute("DELETE FROM ZUPRGHDM");
			Assert.Equal("DataBlank", Logistic(Go("FIRST")));
			Assert.Equal("DataBlank", Logistic(Go("LAST")));
		}

		[Fact]
		public void LookupFindsByAnyColumnOrByOneColumn()
		{
			// A column list that starts with ';' searches every listed column, so "harl" finds
			// Charlie by name. A single column searches only itself, so "harl" in UID_CODE misses
			// and returns Unproven.
			Assert.Equal("C3", Go("LOOKUP", "", ";ZUPRGHDM.UID_CODE;ZUPRGHDM.ABBR_NAME", "harl").UID_CODE);
			Assert.Equal("B2", Go("LOOKUP", "", "ZUPRGHDM.UID_CODE", "2").UID_CODE);
			Assert.Equal("Unproven", Go("LOOKUP", "", "ZUPRGHDM.UID_CODE", "harl").DATA_STATUS_CODE);
			Assert.Equal("A1", Go("LOOKUP", "", "1=1) OR (1", "harl").UID_CODE);
		}

		[Fact]
		public void AddNewWritesTheRowWithTheAddingStamps()
		{
			// After Commit the row should hold ADMIN as adder, the user's HQ code and right 90,
			// and today's date in the first ten characters of ZADD_DATE.
			UID02604AE objEntity = Entity("D4", "Delta");
			_Model.AddNew(objEntity);
			_Model.Trans.Commit();
			Assert.Empty(objEntity.Exceptions);
			Assert.Equal("Verified", objEntity.DATA_STATUS_CODE);
			Assert.Equal("Delta ADMIN HQ 90 " + DateTime.Now.ToString("yyyy-MM-dd"), _Db.Value("SELECT ABBR_NAME || ' ' || ZADD_USER || ' ' || ZSECURITY_CODE1 || ' ' || ZSECURITY_RIGHT || ' ' || substr(ZADD_DATE, 1, 10) FROM ZUPRGHDM WHERE UID_CODE = 'D4'"));
		}

		[Fact]
		public void AddNewRefusesTakenEmptyOrUnauthorisedCodes()
		{
			// A taken code gives DataExist, a blank one DataMiss, and a model signed in as GUEST
			// gives NotAddnewRight.
			Assert.Equal("DataExist", Logistic(_Model.AddNew(Entity("A1"))));
			Assert.Equal("DataMiss", Logistic(_Model.AddNew(Entity(" "))));
			Assert.Equal("NotAddnewRight", Logistic(_Db.Model("GUEST").AddNew(Entity("D4"))));
		}

		[Fact]
		public void UpdateStampsTheChangeWithinTheUsersRight()
		{
			// B2 at right 50 is within ADMIN's 90, so it updates and records ADMIN as changer. C3
			// at 95 is reported DataNotFd rather than refused.
			UID02604AE objEntity = _Model.Update(Entity("B2", "Beta"));
			_Model.Trans.Commit();
			Assert.Equal("Verified ADMIN", objEntity.DATA_STATUS_CODE + " " + objEntity.UZCHG_USER);
			Assert.Equal("Beta ADMIN", _Db.Value("SELECT ABBR_NAME || ' ' || ZCHG_USER FROM ZUPRGHDM WHERE UID_CODE = 'B2'"));
			Assert.Equal("DataNotFd", Logistic(_Model.Update(Entity("C3", "Gamma"))));
			Assert.Equal("NotUpdateRight", Logistic(_Db.Model("GUEST").Update(Entity("B2"))));
		}

		[Fact]
		public void DeleteRemovesTheRowAfterCommit()
		{
			// A blank code, a row above the user's right and a user without the delete right each
			// fail. Only the B2 delete is clean, and the row count is read only after Commit.
			Assert.Equal("DataMiss", Logistic(_Model.Delete(Entity(""))));
			Assert.Equal("DataNotFd", Logistic(_Model.Delete(Entity("C3"))));
			Assert.Equal("NotDeleteRight", Logistic(_Db.Model("GUEST").Delete(Entity("B2"))));
			Assert.Empty(_Model.Delete(Entity("B2")).Exceptions);
			_Model.Trans.Commit();
			Assert.Equal("0", _Db.Value("SELECT COUNT(*) FROM ZUPRGHDM WHERE UID_CODE = 'B2'"));
		}

		[Fact]
		public void SearchReadsTopPlusOneFilteredRowsWithTheirKeys()
		{
			// Ten more HQ rows give at least thirteen visible entries, so a Top of 10 is expected
			// to return 11 rows, one more than asked.
			for (int i = 10; i < 20; i++) _Db.Execute("INSERT INTO ZUPRGHDM (UID_CODE, ZSECURITY_CODE1) VALUES (@p0, 'HQ')", "K" + i);
			XEventArgs objEventArgs = new XEventArgs();
			objEventArgs.Top = 10;
			Assert.Equal(11, _Model.Search(objEventArgs, Entity("")).Wxf.Rows.Count);
			// T1 names the filtered column and V1 the text. "rav" should match only Bravo, and its
			// PK_DATA should equal the key a B2 entity carries.
			objEventArgs.Data["T1"] = "ZUPRGHDM.ABBR_NAME";
			objEventArgs.Data["V1"] = "rav";
			Wxf objWxf = _Model.Search(objEventArgs, Entity("")).Wxf;
			Assert.Equal("B2", objWxf.Rows.Single()["UID_CODE"]);
			Assert.Equal(Entity("B2").PK_DATA, objWxf.Rows.Single()["PK_DATA"]);
		}

		[Fact]
		public void AUserWithoutAccessGetsNotAccessRight()
		{
			// A model built for an empty user name is expected to refuse both Retrieves and Search
			// with NotAccessRight.
			UID02604AM objModel = _Db.Model("");
			Assert.Equal("NotAccessRight", Logistic(objModel.Retrieves(new XEventArgs(), Entity(""))));
			Assert.Equal("NotAccessRight", Logistic(objModel.Search(new XEventArgs(), Entity(""))));
		}
	}
}
