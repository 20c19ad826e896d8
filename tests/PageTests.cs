/*
 * Runs UID02604AUI end to end over an in-memory HttpContext, one session per test. Page builds a
 * request from a query string, attaches the shared session and sets HttpContext.Current for the
 * call. It keeps the rendered HTML in _Html. Post replays the hidden and text inputs of that HTML,
 * overridden by cFields, and adds the ZZEvent fields of the pressed button, so tests chain
 * requests as a browser would. Value, Exceptions and List read results back out of _Html with
 * regular expressions. The sign-in travels in ZZLiveBlock on every request.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using Xunit;
using Ixlelin.UserPanel;

namespace Ixlelin.Tests
{
	/// <summary>
	/// The page jobs through UID02604AUI as the host runs it, one session a test.
	/// </summary>
	public class PageTests
	{
		private TestDb _Db = new TestDb();
		/// <summary>
		/// One container per test instance, shared by every Page call. This lets state kept in
		/// session, such as the last lookup, carry from one request to the next.
		/// </summary>
		private HttpSessionStateContainer _Session = new HttpSessionStateContainer("T", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
		private string _Html;

		public PageTests()
		{
			_Db.Execute("INSERT INTO ZUPRGHDM (UID_CODE, ABBR_NAME, ACTIVE_BIT, ZSECURITY_CODE1, ZSECURITY_RIGHT) VALUES "
				+ "('A1', 'Alpha', 1, 'HQ', 50), ('B2', 'Bravo', 0, 'HQ', 50), ('C3', 'Charlie', 1, 'HQ', 95), ('H9', 'Hidden', 1, 'BR', 50)");
		}

		private string Page(string cQuery)
		{
			StringWriter objOutput = new StringWriter();
			// Every field, posted or not, travels in this query string to UID02604A.aspx, and the
			// response is written into objOutput.
			HttpContext objHttpContext = new HttpContext(new HttpRequest("UID02604A.aspx", "http://127.0.0.1/UID02604A.aspx", cQuery), new HttpResponse(objOutput));
			SessionStateUtility.AddHttpSessionStateToContext(objHttpContext, _Session);
			HttpContext.Current = objHttpContext;
			try
			{
				new UID02604AUI().ProcessRequest(objHttpContext);
				return _Html = objOutput.ToString();
			}
			finally
			{
				// Clearing Current in finally stops a failed request from leaving its context on
				// the thread for later code.
				HttpContext.Current = null;
			}
		}

		/// <summary>
		/// A post from the page shown last: its fields, then the button's.
		/// </summary>
		private string Post(string cEventArgs, string cEventStatus = "", string cFields = "", string cEventOpts = "")
		{
			// Collects name and value from each hidden or text input, HTML-decoding each value and
			// URL-encoding it again. ZZEvent fields are skipped because the button's own are
			// appended below. Any name already in cFields is dropped so the override wins, matched
			// whole through the "&name=" form. Checkboxes and selects are not matched, so their
			// values must be passed in cFields.
			string cQuery = string.Join("&", Regex.Matches(_Html, "<input type=\"(?:hidden|text)\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"").Cast<Match>()
				.Where(m => !m.Groups[1].Value.StartsWith("ZZEvent") && !("&" + cFields).Contains("&" + m.Groups[1].Value + "="))
				.Select(m => m.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(m.Groups[2].Value))));
			return Page(cFields + "&" + cQuery + "&ZZEventArgs=" + HttpUtility.UrlEncode(cEventArgs) + "&ZZEventStatus=" + cEventStatus + "&ZZEventOpts=" + HttpUtility.UrlEncode(cEventOpts));
		}

		private string Value(string cName)
		{
			// Takes the first input with exactly this name in name, id, value order. A missing
			// field gives "", because a failed Match has empty groups.
			return HttpUtility.HtmlDecode(Regex.Match(_Html, "name=\"" + cName + "\" id=\"[^\"]*\" value=\"([^\"]*)\"").Groups[1].Value);
		}

		private string Exceptions()
		{
			// Comma-joins the trimmed text of each class="exception" element, so a page without
			// exceptions gives "".
			return string.Join(",", Regex.Matches(_Html, "class=\"exception\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value.Trim()));
		}

		[Fact]
		public void OpenShowsTheFirstEntryWithCaptionsToolbarLookupListAndExtraFields()
		{
			// Adds an extra field definition for this page. The form should then show a Colour
			// label between Short name and Active.
			_Db.Execute("INSERT INTO ZZCDF VALUES ('UID02604A', 'COLOR', 'T', 'Colour', '', 10, 0, 'ADDNEW,UPDATE', 1, 103500)");
			// The first DEMO load should show A1 with required labels marked " *" and HQ shown as
			// text. It should also show the view toolbar without Save, the any-column lookup
			// selector, and a list of all four codes.
			Page("ZZLiveBlock=DEMO");
			Assert.Equal("A1 Alpha True", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Value("Txt_ZUPRGHDM_ABBR_NAME") + " " + Value("Txt_ZUPRGHDM_ACTIVE_BIT"));
			Assert.Contains(">Code *</label>", _Html);
			Assert.Matches(">Short name</label>.*>Colour</label>.*>Active</label>.*>Security code 1</label> <span[^>]*>HQ<", _Html);
			Assert.Matches(">First<.*>Prev<.*>Next<.*>Last<.*>New<.*>Edit<.*>Delete<", _Html);
			Assert.DoesNotContain(">Save<", _Html);
			Assert.Equal("ZZLOOKUP_ANY_COLUMN", Value("Txt_Quick_Field"));
			Assert.Matches("class=\"pointer\".*<td>A1</td>.*<td>B2</td>.*<td>C3</td>.*<td>H9</td>", _Html);

			// lnk_ZUPRGHDM_UID_CODE opens a given entry directly. As GUEST the security fields are
			// left out.
			Page("ZZLiveBlock=GUEST&lnk_ZUPRGHDM_UID_CODE=B2");
			Assert.Equal("Bravo", Value("Txt_ZUPRGHDM_ABBR_NAME"));
			Assert.DoesNotContain("Security code 1", _Html);
		}

		[Fact]
		public void MoveThroughTheEntries()
		{
			Page("ZZLiveBlock=DEMO");
			// Stepping past either end keeps the current entry and reports DataEOF or DataBOF.
			Post("RETRIEVE;NEXT", "VIEW");
			Assert.Equal("B2", Value("Txt_ZUPRGHDM_UID_CODE"));
			Post("RETRIEVE;LAST", "VIEW");
			Post("RETRIEVE;NEXT", "VIEW");
			Assert.Equal("C3 UID_CODE DataEOF DataEOF", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Exceptions());
			Post("RETRIEVE;FIRST", "VIEW");
			Post("RETRIEVE;PREV", "VIEW");
			Assert.Equal("A1 UID_CODE DataBOF DataBOF", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Exceptions());
		}

		[Fact]
		public void AddAnEntryWithNewAndSave()
		{
			Page("ZZLiveBlock=DEMO");
			// DEFAULT with status ADDNEW switches to adding. The code field is blank and editable
			// with an onblur refresh, and Active comes checked.
			Post("DEFAULT", "ADDNEW");
			Assert.Equal("ADDNEW", Value("ZZVIEW_STATUS_CODE"));
			Assert.Contains("name=\"Txt_ZUPRGHDM_UID_CODE\" id=\"Txt_ZUPRGHDM_UID_CODE\" value=\"\" maxlength=\"12\" onblur=\"RefreshData(", _Html);
			Assert.Contains("name=\"Txt_ZUPRGHDM_ACTIVE_BIT\" id=\"Txt_ZUPRGHDM_ACTIVE_BIT\" value=\"True\" checked>", _Html);
			// Only the checkbox is posted, and the code field was rendered empty, so DataMiss
			// follows. The taken code B2 gives DataExist and keeps ADDNEW. The full save returns
			// to VIEW and shows ADMIN as adder.
			Post("ADDNEW", "VIEW", "Txt_ZUPRGHDM_ACTIVE_BIT=True");
			Assert.Equal("UID_CODE DataMiss", Exceptions());
			Post("ADDNEW", "VIEW", "Txt_ZUPRGHDM_UID_CODE=B2&Txt_ZUPRGHDM_ABBR_NAME=Again");
			Assert.Equal("UID_CODE DataExist B2 ADDNEW", Exceptions() + " " + Value("ZZVIEW_STATUS_CODE"));
			Post("ADDNEW", "VIEW", "Txt_ZUPRGHDM_UID_CODE=D4&Txt_ZUPRGHDM_ABBR_NAME=Delta&Txt_ZUPRGHDM_ACTIVE_BIT=True");
			Assert.Equal(" VIEW", Exceptions() + " " + Value("ZZVIEW_STATUS_CODE"));
			Assert.Contains(">Added by</label> <span id=\"Txt_ZUPRGHDM_UZADD_USER\">ADMIN<", _Html);
			Assert.Equal("Delta 1 ADMIN HQ", _Db.Value("SELECT ABBR_NAME || ' ' || ACTIVE_BIT || ' ' || ZADD_USER || ' ' || ZSECURITY_CODE1 FROM ZUPRGHDM WHERE UID_CODE = 'D4'"));
		}

		[Fact]
		public void ChangeAnEntryWithEditAndSave()
		{
			Page("ZZLiveBlock=DEMO&lnk_ZUPRGHDM_UID_CODE=B2");
			// RETRIEVE with status UPDATE opens editing with the code read-only. The checkbox must
			// be posted explicitly, since Post skips it.
			Post("RETRIEVE", "UPDATE");
			Assert.Contains("name=\"Txt_ZUPRGHDM_ABBR_NAME\" id=\"Txt_ZUPRGHDM_ABBR_NAME\" value=\"Bravo\" maxlength=\"20\">", _Html);
			Assert.Contains("value=\"B2\" maxlength=\"12\" readonly>", _Html);
			Post("UPDATE", "VIEW", "Txt_ZUPRGHDM_ABBR_NAME=Beta&Txt_ZUPRGHDM_ACTIVE_BIT=True");
			Assert.Equal("Beta 1 ADMIN", _Db.Value("SELECT ABBR_NAME || ' ' || ACTIVE_BIT || ' ' || ZCHG_USER FROM ZUPRGHDM WHERE UID_CODE = 'B2'"));
			Assert.Contains(">Changed by</label> <span id=\"Txt_ZUPRGHDM_UZCHG_USER\">ADMIN<", _Html);
			// After NEXT moves to C3, whose right of 95 is above the user's, the save fails with
			// DataNotFd and the page stays in UPDATE.
			Post("RETRIEVE;NEXT", "VIEW");
			Post("RETRIEVE", "UPDATE");
			Post("UPDATE", "VIEW", "Txt_ZUPRGHDM_ABBR_NAME=Gamma");
			Assert.Equal("UID_CODE DataNotFd UPDATE", Exceptions() + " " + Value("ZZVIEW_STATUS_CODE"));
			// A GUEST post with no page rendered first is refused at page level and reported
			// against UID02604A.
			Page("ZZLiveBlock=GUEST&IsPostBack=1&ZZEventArgs=UPDATE&Txt_ZUPRGHDM_UID_CODE=A1");
			Assert.Equal("UID02604A NotUpdateRight", Exceptions());
		}

		[Fact]
		public void DeleteShowsTheNextEntry()
		{
			Page("ZZLiveBlock=DEMO&lnk_ZUPRGHDM_UID_CODE=A1");
			// Deleting A1 should show the next entry, B2. The later delete targets C3 after NEXT
			// and fails with DataNotFd.
			Post("DELETE", "VIEW");
			Assert.Equal("B2", Value("Txt_ZUPRGHDM_UID_CODE"));
			Assert.Equal("0", _Db.Value("SELECT COUNT(*) FROM ZUPRGHDM WHERE UID_CODE = 'A1'"));
			Post("RETRIEVE;NEXT", "VIEW");
			Post("DELETE", "VIEW");
			Assert.Equal("UID_CODE DataNotFd", Exceptions());
			Page("ZZLiveBlock=GUEST&IsPostBack=1&ZZEventArgs=DELETE&Txt_ZUPRGHDM_UID_CODE=B2");
			Assert.Equal("UID02604A NotDeleteRight", Exceptions());
		}

		[Fact]
		public void CancelLeavesAddingForTheFirstEntry()
		{
			Page("ZZLiveBlock=DEMO&lnk_ZUPRGHDM_UID_CODE=B2");
			Post("DEFAULT", "ADDNEW");
			// CANCEL ignores the typed code X and returns to A1 in VIEW.
			Post("RETRIEVE;CANCEL", "VIEW", "Txt_ZUPRGHDM_UID_CODE=X");
			Assert.Equal("A1 VIEW", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Value("ZZVIEW_STATUS_CODE"));
		}

		[Fact]
		public void LeavingTheCodeFieldWhileAddingLoadsAnExistingCode()
		{
			Page("ZZLiveBlock=DEMO");
			Post("DEFAULT", "ADDNEW");
			// An empty status with XREF is the code field's refresh. The unknown Q7 keeps adding
			// with Q7 in place, while the existing C3 loads its name.
			Post("RETRIEVE;XREF", "", "Txt_ZUPRGHDM_UID_CODE=Q7");
			Assert.Equal("Q7 ADDNEW", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Value("ZZVIEW_STATUS_CODE"));
			Post("RETRIEVE;XREF", "", "Txt_ZUPRGHDM_UID_CODE=C3");
			Assert.Equal("Charlie", Value("Txt_ZUPRGHDM_ABBR_NAME"));
		}

		[Fact]
		public void AUserDefinedEventCommitsNothing()
		{
			Page("ZZLiveBlock=DEMO");
			// A user-defined event keeps the posted text and the UPDATE status, and the database
			// still holds Alpha.
			Post("PRINT;LABEL", "UPDATE", "Txt_ZUPRGHDM_ABBR_NAME=Changed");
			Assert.Equal("Changed UPDATE", Value("Txt_ZUPRGHDM_ABBR_NAME") + " " + Value("ZZVIEW_STATUS_CODE"));
			Assert.Equal("Alpha", _Db.Value("SELECT ABBR_NAME FROM ZUPRGHDM WHERE UID_CODE = 'A1'"));
		}

		[Fact]
		public void AnUnknownSignInGetsNotAccessRightAndOtherCodesStayUnseen()
		{
			// NOBODY is refused for the whole page. DEMO asking for H9 gets an empty form.
			Page("ZZLiveBlock=NOBODY");
			Assert.Equal("UID02604A NotAccessRight", Exceptions());
			Page("ZZLiveBlock=DEMO&lnk_ZUPRGHDM_UID_CODE=H9");
			Assert.Equal("", Value("Txt_ZUPRGHDM_ABBR_NAME"));
		}

		private string List()
		{
			// Reads the first cell after each list row's button cell, which holds the entry code.
			return string.Join(",", Regex.Matches(_Html, "</button> </td><td>([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		[Fact]
		public void LookupByAnyColumnShowsTheFirstMatchAndFiltersTheList()
		{
			Page("ZZLiveBlock=DEMO");
			// Any-column "r" matches Bravo and Charlie, so the form shows the first match, B2, and
			// the list narrows to B2,C3. A text matching nothing keeps B2 on screen and empties
			// the list.
			Post("RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Lookup=r");
			Assert.Equal("B2 B2,C3", Value("Txt_ZUPRGHDM_UID_CODE") + " " + List());
			Post("RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Lookup=nothing");
			Assert.Equal("B2 ", Value("Txt_ZUPRGHDM_UID_CODE") + " " + List());
		}

		[Fact]
		public void LookupByOneColumnWhenAnyColumnIsOff()
		{
			// With ZZLOOKUP_ANY_COLUMN set to NO, the selector becomes a select of single columns
			// and has to be posted explicitly. "3" in UID_CODE finds C3. "3" in ABBR_NAME matches
			// nothing, so C3 stays on screen and the list is empty.
			_Db.Execute("INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', 'NO')");
			Page("ZZLiveBlock=DEMO");
			Assert.Contains("<select name=\"Txt_Quick_Field\"><option value=\"ZUPRGHDM.UID_CODE\">Code</option><option value=\"ZUPRGHDM.ABBR_NAME\">Short name</option>", _Html);
			Post("RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Field=ZUPRGHDM.UID_CODE&Txt_Quick_Lookup=3");
			Assert.Equal("C3 C3", Value("Txt_ZUPRGHDM_UID_CODE") + " " + List());
			Post("RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Field=ZUPRGHDM.ABBR_NAME&Txt_Quick_Lookup=3");
			Assert.Equal("C3 ", Value("Txt_ZUPRGHDM_UID_CODE") + " " + List());
		}

		[Fact]
		public void PickAnEntryFromTheList()
		{
			Page("ZZLiveBlock=DEMO");
			// Cuts B2's PK_DATA out of its Pick button's onclick, where it follows an encoded
			// quote, and posts it decoded as ZZEventOpts. The picked row should then carry class
			// pointer.
			string cPK_DATA = Regex.Match(_Html, "&#39;([^&']*)'\\)\">Pick</button> </td><td>B2<").Groups[1].Value;
			Post("RETRIEVE;PICKUP", "VIEW", "", HttpUtility.HtmlDecode(cPK_DATA));
			Assert.Equal("Bravo", Value("Txt_ZUPRGHDM_ABBR_NAME"));
			Assert.Contains("class=\"pointer\"><td><button type=\"button\" onclick=\"ZZPost('RETRIEVE;PICKUP&#39;,&#39;VIEW&#39;,&#39;" + cPK_DATA, _Html);
		}

		[Fact]
		public void ActivatingTheTabAgainRestoresTheLookupAndTheEntry()
		{
			Page("ZZLiveBlock=DEMO");
			// ACTIVETAB posted with no fields should restore, from the session, the last lookup
			// text, its filtered list and the entry it found. A later lookup of "2" replaces all
			// three.
			Post("RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Lookup=harl");
			Page("ZZLiveBlock=DEMO&IsPostBack=1&ZZEventArgs=RETRIEVE;ACTIVETAB");
			Assert.Equal("C3 harl C3", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Value("Txt_Quick_Lookup") + " " + List());
			Page("ZZLiveBlock=DEMO&IsPostBack=1&ZZEventArgs=RETRIEVE;LOOKUP&Txt_Quick_Lookup=2");
			Page("ZZLiveBlock=DEMO&IsPostBack=1&ZZEventArgs=RETRIEVE;ACTIVETAB");
			Assert.Equal("B2 2 B2", Value("Txt_ZUPRGHDM_UID_CODE") + " " + Value("Txt_Quick_Lookup") + " " + List());
		}

		[Fact]
		public void TheListPagesByFifteen()
		{
			// Twenty more rows make 24 entries and 15 on the first page. Wxf_PAGE=1 is the second
			// page, expected to hold the remaining nine, K21 to K29, with a Previous page link.
			for (int i = 10; i < 30; i++) _Db.Execute("INSERT INTO ZUPRGHDM (UID_CODE, ABBR_NAME, ZSECURITY_CODE1) VALUES (@p0, 'x', 'HQ')", "K" + i);
			Page("ZZLiveBlock=DEMO");
			Assert.Equal(15, List().Split(',').Length);
			Post("RETRIEVE;", "VIEW", "Wxf_PAGE=1");
			Assert.Equal("K21,K22,K23,K24,K25,K26,K27,K28,K29", List());
			Assert.Contains(">Previous page<", _Html);
		}
	}
}
