// Stand-in for the missing Ixlelin.Framework.UI, written from its callers in src/: the ASP.NET handler
// base, the status round trip, a plain sign-in stand-in and a window that renders one plain HTML form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Data;
using Ixlelin.Framework.Util;
using Dot.StreamObject;

namespace Ixlelin.Framework.UI
{
	/// <summary>
	/// The ASP.NET handler: OnInit, Process, then Render into the response.
	/// </summary>
	public class BaseAction : IHttpHandler, IRequiresSessionState
	{
		public StreamContext Trans;
		public string DbName = "";
		public string ZZEventArgs = "";
		public string ZZVIEW_STATUS_CODE = "";

		public bool IsReusable
		{
			get { return false; }
		}

		public void ProcessRequest(HttpContext objHttpContext)
		{
			OnInit(objHttpContext);
			Process();
			HtmlTextWriter objTextWriter = new HtmlTextWriter(objHttpContext.Response.Output);
			Render(objTextWriter);
			objTextWriter.Flush();
		}

		public virtual void OnInit(HttpContext objHttpContext) { }
		public virtual void OnRetrieve(string cDefined_Code) { }
		public virtual void OnDefault() { }
		public virtual void OnAddNew() { }
		public virtual void OnUpdate() { }
		public virtual void OnDelete() { }
		public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }
		public virtual void Render(HtmlTextWriter objTextWriter) { }

		/// <summary>
		/// ZZEventArgs "ACTION" or "ACTION;DEFINED" picks the handler; "" is the first load.
		/// </summary>
		public virtual void Process()
		{
			string[] oaArgs = (ZZEventArgs + ";").Split(';');
			switch (oaArgs[0])
			{
				case "":
				case "RETRIEVE": OnRetrieve(oaArgs[1]); break;
				case "DEFAULT": OnDefault(); break;
				case "ADDNEW": OnAddNew(); break;
				case "UPDATE": OnUpdate(); break;
				case "DELETE": OnDelete(); break;
				default: OnUserDef(oaArgs[0], oaArgs[1]); break;
			}
		}
	}

	internal static class XHtml
	{
		public static string Text(string cText) { return HttpUtility.HtmlEncode(cText); }

		public static void Input(HtmlTextWriter w, string cType, string cName, string cValue, string cMore)
		{
			w.Write("<input type=\"" + cType + "\" name=\"" + cName + "\" id=\"" + cName + "\" value=\"" + HttpUtility.HtmlAttributeEncode(cValue) + "\"" + cMore + ">");
		}

		/// <summary>
		/// A button that posts the form with these ZZEventArgs, ZZEventStatus and ZZEventOpts.
		/// </summary>
		public static void Button(HtmlTextWriter w, string cCaption, string cArgs, string cStatus, string cOpts)
		{
			w.Write("<button type=\"button\" onclick=\"ZZPost('" + HttpUtility.HtmlAttributeEncode(cArgs + "','" + cStatus + "','" + cOpts) + "')\">" + Text(cCaption) + "</button> ");
		}

		/// <summary>
		/// Whether the view status ("" counts as VIEW) is in a ',' or ';' separated list.
		/// </summary>
		public static bool Listed(string cList, string cView_Status)
		{
			return cList.Split(',', ';').Contains(cView_Status == "" ? "VIEW" : cView_Status);
		}
	}

	/// <summary>
	/// The status data, round-tripped in hidden fields: the event fields are written empty (only a
	/// button sets them) and IsPostBack is set on every post.
	/// </summary>
	public class XStatus
	{
		private static readonly string[] EVENT_KEYS = { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" };
		private VContexts _Values = new VContexts();

		public string this[string cKey]
		{
			get { return _Values[cKey]; }
			set { _Values[cKey] = value; }
		}

		public void OnInit(HttpContext objHttpContext)
		{
			foreach (string cKey in EVENT_KEYS.Concat(new[] { "ZZLiveBlock", "LOGON_LANG", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "IsPostBack" }))
			{
				_Values[cKey] = ZZGeneral.XRequest(objHttpContext, cKey);
			}
		}

		public void Render(HtmlTextWriter w)
		{
			foreach (string cKey in _Values.Keys)
			{
				XHtml.Input(w, "hidden", cKey, EVENT_KEYS.Contains(cKey) ? "" : cKey == "IsPostBack" ? "1" : _Values[cKey], "");
			}
		}
	}

	/// <summary>
	/// Plain sign-in stand-in (sign-in is not rebuilt): a live block's LOGON_ID and LOGON_LANG from
	/// ZZLIVE_BLOCK; an unknown block gives an empty logon id.
	/// </summary>
	public class XLiveManagement
	{
		private static XLiveManagement _Instance = new XLiveManagement();
		public string DbName = "";

		public static XLiveManagement getInstance() { return _Instance; }

		public VContexts this[string cLiveBlock]
		{
			get { return XTable.Row(new StreamContext(DbName), "SELECT LOGON_ID, LOGON_LANG FROM ZZLIVE_BLOCK WHERE LIVE_BLOCK = @p0", cLiveBlock); }
		}
	}

	/// <summary>
	/// A form control: editable when the view status is in STATUS_CODE, hidden for HIDDEN, read-only
	/// (still posted) otherwise.
	/// </summary>
	public class AComponent
	{
		public string Name = "";
		public string Caption = "";
		public string Text = "";
		public string STATUS_CODE = "";
		public string OnBlurEvents = "";
		public int Length, Height, Decimal_Point, COLSPAN, ROWSPAN, Index;
		public bool Compulsory, NEW_LINE, NEW_CELL, LINE_REVEAL;
		protected string InputType = "text";

		public virtual void Render(HtmlTextWriter w, string cView_Status)
		{
			if (STATUS_CODE == "HIDDEN")
			{
				XHtml.Input(w, "hidden", Name, Text, "");
				return;
			}
			w.Write("<div><label for=\"" + Name + "\">" + XHtml.Text(Caption) + (Compulsory ? " *" : "") + "</label> ");
			Field(w, XHtml.Listed(STATUS_CODE, cView_Status));
			w.Write("</div>");
		}

		protected virtual void Field(HtmlTextWriter w, bool bEdit)
		{
			XHtml.Input(w, InputType, Name, Text, (Length > 0 ? " maxlength=\"" + Length + "\"" : "") + (!bEdit ? " readonly" : OnBlurEvents == "" ? "" : " onblur=\"" + HttpUtility.HtmlAttributeEncode(OnBlurEvents) + "\""));
		}
	}

	public class WebTextBox : AComponent
	{
		public WebBrowser Browser;
		public string UGET_CODE = "";
	}

	public class WebDateBox : AComponent
	{
		public WebDateBox() { InputType = "date"; }
	}

	public class WebFloatBox : AComponent
	{
		public WebFloatBox() { InputType = "number"; }
	}

	public class WebHideBox : AComponent
	{
	}

	/// <summary>
	/// Carries "True" when ticked; read-only, it shows a disabled box and posts its value hidden.
	/// </summary>
	public class WebCheckBox : AComponent
	{
		protected override void Field(HtmlTextWriter w, bool bEdit)
		{
			bool bChecked = new XConvert().ToBoolean(Text);
			w.Write("<input type=\"checkbox\"" + (bEdit ? " name=\"" + Name + "\" id=\"" + Name + "\" value=\"True\"" : " disabled") + (bChecked ? " checked" : "") + ">");
			if (!bEdit) XHtml.Input(w, "hidden", Name, bChecked.ToString(), "");
		}
	}

	/// <summary>
	/// Text shown with its caption, never posted.
	/// </summary>
	public class WebCaption : AComponent
	{
		public override void Render(HtmlTextWriter w, string cView_Status)
		{
			w.Write("<div><label>" + XHtml.Text(Caption) + "</label> <span id=\"" + Name + "\">" + XHtml.Text(Text) + "</span></div>");
		}
	}

	/// <summary>
	/// Plain stand-in: holds what the screen sets on it.
	/// </summary>
	public class WebBrowser
	{
		public string UGET_CODE = "";
		public string Data_Viewer = "";
		public string ACTIVE_FIELD = "";
	}

	public class XForm
	{
		public string UID_CODE = "";
		public string DbName = "";
		public List<AComponent> Objects = new List<AComponent>();
		public List<AComponent> AuthObjects = new List<AComponent>();
		public List<string> XDepends = new List<string>();

		public void AddObject(AComponent objComponent) { Objects.Add(objComponent); }
		public void AuthObject(WebCaption objCaption) { AuthObjects.Add(objCaption); }
		public void AddXDepend(List<string> objDepends) { XDepends = objDepends; }
	}

	/// <summary>
	/// Plain stand-ins: this screen declares no options or field dependencies.
	/// </summary>
	public class XOption : BLogic
	{
		public string UID_CODE = "";
	}

	public class XDepend : BLogic
	{
		public string UID_CODE = "";
		public List<string> Depends = new List<string>();
		public void Process() { }
	}

	/// <summary>
	/// The ZZCDF rows (extra fields) of the UID, in ORDINAL order.
	/// </summary>
	public class ZZCDF : BLogic
	{
		public string UID_CODE = "";
		public List<VContexts> ZZCDFS = new List<VContexts>();

		public void Process()
		{
			ZZCDFS = XTable.Rows(Trans, "SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
		}
	}

	/// <summary>
	/// The ZZCAPTION text of a label, else the label itself.
	/// </summary>
	public class ZZCaptions
	{
		public string DbName = "";
		private VContexts _Captions = new VContexts();

		public void LoadCaption()
		{
			foreach (VContexts vcRow in XTable.Rows(new StreamContext(DbName), "SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
			{
				_Captions[vcRow["UID_CODE"] + "." + vcRow["LABEL_ID"]] = vcRow["CAPTION"];
			}
		}

		public string Caption(string cUID_CODE, string cLabel)
		{
			string cCaption = _Captions[cUID_CODE + "." + cLabel];
			return cCaption == "" ? cLabel : cCaption;
		}
	}

	/// <summary>
	/// Toolbar buttons (ZZBTNS rows); each shows when the view status is in its STATUS_CODE list.
	/// </summary>
	public class WebBTNS
	{
		public List<VContexts> Buttons = new List<VContexts>();

		public void Render(HtmlTextWriter w, string cView_Status)
		{
			foreach (VContexts vcButton in Buttons.Where(b => XHtml.Listed(b["STATUS_CODE"], cView_Status)))
			{
				XHtml.Button(w, vcButton["CAPTION"], vcButton["EVENT_ARGS"], vcButton["EVENT_STATUS"], "");
			}
		}
	}

	/// <summary>
	/// The ZZBTNS rows of each BTNS_CODE in the ';' list (of BTN_CLASS_CODE when set) in ORDINAL
	/// order; a row with a DATA_STATUS_CODE needs that data status.
	/// </summary>
	public class ZZBTNS : BLogic
	{
		public string BTNS_CODE = "";
		public string UID_CODE = "";
		public string BTN_CLASS_CODE = "";
		public string DATA_STATUS_CODE = "";
		public string VIEW_STAGEU_CODE = "";
		public WebBTNS BTNS = new WebBTNS();

		public void Process()
		{
			foreach (string cBTNS_CODE in BTNS_CODE.Split(';'))
			{
				BTNS.Buttons.AddRange(XTable.Rows(Trans, "SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND (@p1 = '' OR BTN_CLASS_CODE = @p1) ORDER BY ORDINAL", cBTNS_CODE, BTN_CLASS_CODE)
					.Where(b => b["DATA_STATUS_CODE"] == "" || b["DATA_STATUS_CODE"] == DATA_STATUS_CODE));
			}
		}
	}

	public class dbToolbar : ZZBTNS
	{
		public WebBTNS XWebBTNS
		{
			get { return BTNS; }
		}
	}

	/// <summary>
	/// A select of its entries, or a hidden field holding the first entry when STATUS_CODE is HIDDEN.
	/// </summary>
	public class WebOption
	{
		public string Name = "";
		public string Text = "";
		public string STATUS_CODE = "";
		public string VIEW_STATUS_CODE = "";
		public string VIEW_STAGEU_CODE = "";
		private List<string[]> _Entries = new List<string[]>();

		public void Add(string cValue, string cCaption) { _Entries.Add(new[] { cValue, cCaption }); }

		public void Render(HtmlTextWriter w)
		{
			if (STATUS_CODE == "HIDDEN")
			{
				XHtml.Input(w, "hidden", Name, _Entries.Count > 0 ? _Entries[0][0] : "", "");
				return;
			}
			w.Write("<select name=\"" + Name + "\">");
			foreach (string[] oaEntry in _Entries)
			{
				w.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(oaEntry[0]) + "\"" + (oaEntry[0] == Text ? " selected" : "") + ">" + XHtml.Text(oaEntry[1]) + "</option>");
			}
			w.Write("</select> ");
		}
	}

	/// <summary>
	/// The lookup text box with its option, and a button posting RETRIEVE;LOOKUP.
	/// </summary>
	public class WebLookup : BLogic
	{
		public string Name = "Txt_Quick_Lookup";
		public string Text = "";
		public string UGET_CODE = "";
		public string DbName = "";
		public WebOption XWebOption;

		public void Render(HtmlTextWriter w)
		{
			XWebOption.Render(w);
			XHtml.Input(w, "text", Name, Text, "");
			XHtml.Button(w, "Find", "RETRIEVE;LOOKUP", "VIEW", "");
		}
	}

	/// <summary>
	/// Strings and VContexts by (UID, key), kept for a UID in the ASP.NET session by dbTab.
	/// </summary>
	public class WebPanels
	{
		private Dictionary<string, object> _Values = new Dictionary<string, object>();

		public string this[string cUID_CODE, string cKey]
		{
			get { object objValue; return _Values.TryGetValue(cUID_CODE + "." + cKey, out objValue) ? objValue as string ?? "" : ""; }
			set { _Values[cUID_CODE + "." + cKey] = value; }
		}

		public VContexts getVContexts(string cUID_CODE, string cKey)
		{
			object objValue;
			return _Values.TryGetValue(cUID_CODE + "." + cKey, out objValue) ? objValue as VContexts ?? new VContexts() : new VContexts();
		}

		public void setValue(string cUID_CODE, string cKey, VContexts vcValue) { _Values[cUID_CODE + "." + cKey] = vcValue; }
	}

	/// <summary>
	/// Panels: the WebPanels of the UID in the ASP.NET session, a new one where there is no session.
	/// </summary>
	public class dbTab : BLogic
	{
		public string UID_CODE = "";
		public WebPanels Panels = new WebPanels();

		public void Create()
		{
			HttpSessionState objSession = HttpContext.Current == null ? null : HttpContext.Current.Session;
			if (objSession == null) return;
			Panels = objSession["WebPanels." + UID_CODE] as WebPanels ?? Panels;
			objSession["WebPanels." + UID_CODE] = Panels;
		}
	}

	/// <summary>
	/// The list panel: its USQL_CODE query with the filters given to AddXWhereClause, one page of
	/// PageSize rows (VIEW_STATUS keeps the page), the row of Pointer_Value marked, and a button a row
	/// posting RETRIEVE;PICKUP with ZZEventOpts = its PK_DATA.
	/// </summary>
	public class WebCellsPanel : BLogic
	{
		public string ZZMUKI_EDITION = "";
		public string Name = "";
		public string UID_CODE = "";
		public string USQL_CODE = "";
		public string STATUS_CODE = "";
		public string DbName = "";
		public string VIEW_STATUS_CODE = "";
		public string VIEW_STAGEU_CODE = "";
		public string ZZEventArgs = "";
		public string Pointer_Value = "";
		public bool IsRender, WxfLook_Up;
		public int PageSize;
		public VContexts VIEW_STATUS = new VContexts();
		public Wxf Wxf = new Wxf();
		private List<string[]> _Where = new List<string[]>();

		public void OnInit(HttpContext objHttpContext)
		{
			string cPage = ZZGeneral.XRequest(objHttpContext, Name + "_PAGE");
			if (cPage != "") VIEW_STATUS["PAGE"] = cPage;
		}

		public void AddXWhereClause(string cMode, string cColumns, string cValue) { _Where.Add(new[] { cMode, cColumns, cValue }); }

		public void Process()
		{
			ZZSQLStatement sqlStatement = new ZZSQLStatement();
			sqlStatement.Trans = Trans;
			sqlStatement.UID_CODE = UID_CODE;
			sqlStatement.Restrict = (VIEW_STATUS.getInteger("PAGE") + 1) * PageSize + 1;
			sqlStatement.Process(USQL_CODE);
			ZZQLite oZZQLite = sqlStatement.oZZQLite;
			foreach (string[] oaWhere in _Where) oZZQLite.AddXWhereClause(oaWhere[0], oaWhere[1], oaWhere[2]);
			oZZQLite.Make();

			QueryRows qrRows = new QueryRows(Trans);
			qrRows.CommandText = oZZQLite.SQLStatement;
			qrRows.Open();
			ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
			objZZCOLUMN.Trans = Trans;
			Wxf = new Wxf();
			oZZQLite.AttributeMappings.ForEach(Wxf.XDeclare);
			for (; !qrRows.EOF; qrRows.MoveNext())
			{
				Wxf.AddNew();
				Wxf.PK_DATA = "";
				for (int i = 0; i < oZZQLite.AttributeMappings.Count; i++)
				{
					AttributeMapping oAttributeMapping = oZZQLite.AttributeMappings[i];
					Wxf[oAttributeMapping.Name] = qrRows[i];
					objZZCOLUMN.getDefault(oAttributeMapping.TableName, oAttributeMapping.ColumnName);
					if (objZZCOLUMN.PK_COLUMN_BIT) Wxf.PK_DATA += (Wxf.PK_DATA == "" ? "" : "|") + ZZGeneral.Base64Encoder(oAttributeMapping.ColumnName + "=" + qrRows[i]);
				}
				Wxf.Update();
			}
			qrRows.Close();
		}

		public void Render(HtmlTextWriter w)
		{
			int iPage = VIEW_STATUS.getInteger("PAGE");
			XHtml.Input(w, "hidden", Name + "_PAGE", iPage.ToString(), "");
			w.Write("<table class=\"list\"><tr><th></th>" + string.Concat(Wxf.Names.Select(n => "<th>" + XHtml.Text(n) + "</th>")) + "</tr>");
			foreach (VContexts vcRow in Wxf.Rows.Skip(iPage * PageSize).Take(PageSize))
			{
				bool bPointer = vcRow["PK_DATA"] == Pointer_Value;
				w.Write("<tr" + (bPointer ? " class=\"pointer\"" : "") + "><td>");
				XHtml.Button(w, bPointer ? "> Pick" : "Pick", "RETRIEVE;PICKUP", "VIEW", vcRow["PK_DATA"]);
				w.Write("</td>" + string.Concat(Wxf.Names.Select(n => "<td>" + XHtml.Text(vcRow[n]) + "</td>")) + "</tr>");
			}
			w.Write("</table>");
			if (iPage > 0) w.Write("<button type=\"button\" onclick=\"ZZPage('" + Name + "_PAGE'," + (iPage - 1) + ")\">Previous page</button> ");
			if (Wxf.Rows.Count > (iPage + 1) * PageSize) w.Write("<button type=\"button\" onclick=\"ZZPage('" + Name + "_PAGE'," + (iPage + 1) + ")\">Next page</button>");
		}
	}

	/// <summary>
	/// One plain HTML form: hidden status, toolbar, lookup, exceptions, the controls in Index order
	/// with their captions, the AuthObject captions and the list panel.
	/// </summary>
	public class Window : BLogic
	{
		private const string SCRIPT = "var ZZWait;"
			+ "function ZZPost(a,s,o){var f=document.forms[0];clearTimeout(ZZWait);f.ZZEventArgs.value=a;f.ZZEventStatus.value=s;f.ZZEventOpts.value=o;f.submit();}"
			+ "function ZZPage(n,p){document.forms[0][n].value=p;ZZPost('RETRIEVE;','VIEW','');}"
			+ "function RefreshData(u,e,n){var x=document.forms[0][n];if(x.value!=x.defaultValue)ZZWait=setTimeout(function(){ZZPost('RETRIEVE;'+e,'','');},300);}";
		public string LOGON_LANG = "";
		public string DbName = "";
		public string VIEW_STATUS_CODE = "";
		public string VIEW_STAGEU_CODE = "";
		public string UID_CODE = "";
		public string Template = "";
		public XStatus WindowsStatus = new XStatus();
		public List<LogisticException> Exceptions = new List<LogisticException>();
		private WebPanels _Panels = new WebPanels();
		private WebLookup _Lookup;
		private XForm _Form = new XForm();
		private WebCellsPanel _WxfPanel;
		private WebBTNS _ToolBar = new WebBTNS();

		public void AddPanels(WebPanels objPanels) { _Panels = objPanels; }
		public void AddLookUp(WebLookup objLookup) { _Lookup = objLookup; }
		public void AddWebForm(XForm objForm) { _Form = objForm; }
		public void AddWxfPanel(WebCellsPanel objPanel) { _WxfPanel = objPanel; }
		public void AddToolBar(WebBTNS objToolBar) { _ToolBar = objToolBar; }

		/// <summary>
		/// Puts the posted value of each control, the lookup text and the option into their Text.
		/// </summary>
		public void OnInit(HttpContext objHttpContext)
		{
			foreach (AComponent objComponent in _Form.Objects) objComponent.Text = ZZGeneral.XRequest(objHttpContext, objComponent.Name);
			_Lookup.Text = ZZGeneral.XRequest(objHttpContext, _Lookup.Name);
			_Lookup.XWebOption.Text = ZZGeneral.XRequest(objHttpContext, _Lookup.XWebOption.Name);
		}

		public void Render(HtmlTextWriter w)
		{
			w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + UID_CODE + "</title><script>" + SCRIPT + "</script></head><body><form method=\"post\">");
			WindowsStatus.Render(w);
			w.Write("<div class=\"toolbar\">");
			_ToolBar.Render(w, VIEW_STATUS_CODE);
			w.Write("</div><div class=\"lookup\">");
			_Lookup.Render(w);
			w.Write("</div>");
			foreach (LogisticException x in Exceptions) w.Write("<p class=\"exception\">" + XHtml.Text(x.Name + " " + x.Logistic + " " + x.Refx) + "</p>");
			foreach (AComponent objComponent in _Form.Objects.OrderBy(c => c.Index).Concat(_Form.AuthObjects)) objComponent.Render(w, VIEW_STATUS_CODE);
			if (_WxfPanel != null) _WxfPanel.Render(w);
			w.Write("</form></body></html>");
		}
	}
}
