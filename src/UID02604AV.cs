/*
 * Builds and renders a web screen for one ZUPRGHDM record (code, short name, active flag), with a
 * paged list, a quick-search lookup and a toolbar. OnInit must run first: it loads the request
 * status bag, opens the shared StreamContext, loads panel definitions and builds the form from
 * fixed fields, custom-field definitions and permission-gated audit captions, then registers
 * everything with the Window. Render then assembles the toolbar, writes the view codes back to the
 * status bag, turns the lookup option and text into a list filter, processes the list and renders
 * the window. setValue and getValue copy data between the form controls and the UID02604AE entity
 * in opposite directions.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using Ixlelin.Entity;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
	public class UID02604AV
	{
		/// <summary>
		/// Passed as the source name to every ZZTrace call in this class.
		/// </summary>
		private const string ZFILE_NAME = "UID02604AV";
		/// <summary>
		/// Passed to the list panel as its ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN" ;
		
		/// <summary>
		/// OnInit replaces this instance with the panels loaded by dbTab, so anything written here
		/// before OnInit is lost.
		/// </summary>
		private WebPanels objWebPanels = new WebPanels();
		private XEventArgs objXEventArgs = new XEventArgs();
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		private XForm oXForm;
		/// <summary>
		/// Created once in OnInit from DbName and then handed to the converter, permissions,
		/// window, lookup, toolbar loaders and list panel; it stays null until OnInit runs, so
		/// Render cannot run first.
		/// </summary>
		private StreamContext Trans;
		/// <summary>
		/// Handed to the window in Render, so entries added before that call are passed on to the
		/// rendered window.
		/// </summary>
		public  List<LogisticException> Exceptions = new List<LogisticException>();
		/// <summary>
		/// Request status bag: OnInit fills it from the HttpContext and reads the event and view
		/// keys from it; Render writes the view codes back and gives the whole bag to the window.
		/// </summary>
		private XStatus _STATUS_DATA = new XStatus();
		private WebLookup _WebLookup = new WebLookup();
		private WebOption _WebOption = new WebOption();
		
		private Window oWindow = new Window();
		private WebBTNS objWebBTNS = new WebBTNS();
		private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		private string _ATVT_CODE = "";
		/// <summary>
		/// Key used for captions, panels, permissions, toolbar and form; OnInit sets it again to
		/// the same value.
		/// </summary>
		private string UID_CODE = "UID02604A";
		private string _DbName = "";
		private string _DATA_STATUS_CODE = "NONE" ;
		private string _LOGON_LANG = "" ;
		//EventManager
		private string _ZZLiveBlock = "" ;
		private string _ZZEventOpts = "" ;
		private string _ZZVIEW_STATUS_CODE = "" ;
		private string _ZZVIEW_STAGEU_CODE = "" ;
		private string _ZZEventStatus = "" ;
		private string _ZZEventStage = "" ;
		private string _ZZEventArgs = "" ;
		private string _ZZLOGON_ID = "" ;
		private XConvert _Convert = new XConvert();
		private ZZCaptions _Captions = new ZZCaptions();
		
		private UID02604AE _UID02604AEntity = new UID02604AE();
		
		
		/// <summary>
		/// These captions reach the form only when the SECURITY_CODE access check in OnInit passes,
		/// but getValue sets their text either way.
		/// </summary>
		private WebCaption     objZUPRGHDM_USECURITY_CODE1 = new WebCaption();
		private WebCaption     objZUPRGHDM_USECURITY_CODE2 = new WebCaption();
		private WebCaption     objZUPRGHDM_USECURITY_CODE3 = new WebCaption();
		private WebCaption     objZUPRGHDM_USECURITY_CODE4 = new WebCaption();
		private WebCaption     objZUPRGHDM_USECURITY_CODE5 = new WebCaption();
		private WebCaption     objZUPRGHDM_USECURITY_CODE6 = new WebCaption();
		private WebCaption     objZUPRGHDM_UZADD_DATE = new WebCaption();
		private WebCaption     objZUPRGHDM_UZADD_USER = new WebCaption();
		private WebCaption     objZUPRGHDM_UZCHG_DATE = new WebCaption();
		private WebCaption     objZUPRGHDM_UZCHG_USER = new WebCaption();
		private WebCaption     objZUPRGHDM_USECURITY_RIGHT = new WebCaption();
		private WebCaption     objZUPRGHDM_USTAGE_CODE = new WebCaption();
		/// <summary>
		/// Added hidden at index 102000 + 2, so it sorts between the code field (102000) and the
		/// short name field (103000).
		/// </summary>
		private WebHideBox     objDATA_VFS_UXDIR_CODE = new WebHideBox();
		/// <summary>
		/// Always added to the form, unlike the security captions, with its text fixed to the
		/// screen code.
		/// </summary>
		private WebCaption     objZUPRGHDM_XUID_CODE = new WebCaption();
		/// <summary>
		/// Collects each control built from a custom-field definition in OnInit, in definition
		/// order.
		/// </summary>
		private List<AComponent> _ZZCDFElect = new List<AComponent>();
		
		private WebTextBox     objZUPRGHDM_UID_CODE = new WebTextBox();
		private WebBrowser     objZUPRGHDM_UID_CODEBrw = new WebBrowser();
		private WebTextBox     objZUPRGHDM_ABBR_NAME = new WebTextBox();
		private WebCheckBox    objZUPRGHDM_ACTIVE_BIT = new WebCheckBox();
		
		/// <summary>
		/// Copies control text into the entity. On the first request, when the status bag has no
		/// IsPostBack value, a non-empty lnk_ZUPRGHDM_UID_CODE request value replaces the code from
		/// the text box; for example, a link carrying code A1 loads A1 even though the box is still
		/// empty.
		/// </summary>
		public void setValue(){
			_UID02604AEntity.UID_CODE = _Convert.ToString(objZUPRGHDM_UID_CODE.Text) ;
			if (_STATUS_DATA["IsPostBack"] == "") {
				if (ZZGeneral.XRequest("lnk_ZUPRGHDM_UID_CODE") != "") {
			        _UID02604AEntity.UID_CODE = ZZGeneral.XRequest("lnk_ZUPRGHDM_UID_CODE");
				}
			}
			_UID02604AEntity.ABBR_NAME = _Convert.ToString(objZUPRGHDM_ABBR_NAME.Text) ;
			// The checkbox's text is turned into a boolean here, and getValue turns it back with
			// ToString, so both directions use the same text form.
			_UID02604AEntity.ACTIVE_BIT = _Convert.ToBoolean(objZUPRGHDM_ACTIVE_BIT.Text) ;
		}
		
		/// <summary>
		/// Copies entity values into the controls and also stores the code under the panel key
		/// XUID_CODE. The security and audit captions are read-only and only get their text here.
		/// </summary>
		public void getValue()
		{ 
			objWebPanels["UID02604A","XUID_CODE"] = _Convert.ToString(_UID02604AEntity.UID_CODE) ;
			objZUPRGHDM_UID_CODE.Text = _Convert.ToString(_UID02604AEntity.UID_CODE) ;
			objZUPRGHDM_ABBR_NAME.Text = _Convert.ToString(_UID02604AEntity.ABBR_NAME) ;
			objZUPRGHDM_ACTIVE_BIT.Text = _Convert.ToString(_UID02604AEntity.ACTIVE_BIT) ;
			objZUPRGHDM_USECURITY_CODE1.Text = _UID02604AEntity.USECURITY_CODE1 ;
			objZUPRGHDM_USECURITY_CODE2.Text = _UID02604AEntity.USECURITY_CODE2 ;
			objZUPRGHDM_USECURITY_CODE3.Text = _UID02604AEntity.USECURITY_CODE3 ;
			objZUPRGHDM_USECURITY_CODE4.Text = _UID02604AEntity.USECURITY_CODE4 ;
			objZUPRGHDM_USECURITY_CODE5.Text = _UID02604AEntity.USECURITY_CODE5 ;
			objZUPRGHDM_USECURITY_CODE6.Text = _UID02604AEntity.USECURITY_CODE6 ;
			// Unlike the other captions, this one is filled with a plain ToString of the entity
			// value.
			objZUPRGHDM_USECURITY_RIGHT.Text = _UID02604AEntity.USECURITY_RIGHT.ToString() ;
			objZUPRGHDM_UZADD_DATE.Text = _UID02604AEntity.UZADD_DATE ;
			objZUPRGHDM_UZADD_USER.Text = _UID02604AEntity.UZADD_USER ;
			objZUPRGHDM_UZCHG_DATE.Text = _UID02604AEntity.UZCHG_DATE ;
			objZUPRGHDM_UZCHG_USER.Text = _UID02604AEntity.UZCHG_USER ;
		}
		
		/// <summary>
		/// The order of the steps matters: DbName and the status bag come first, Trans before
		/// anything it is handed to, captions before any Caption call, and every panel, lookup,
		/// form and list must be added before the window's own OnInit at the end.
		/// </summary>
		public void OnInit(HttpContext objHttpContext)
		{
			// System Initialization
			UID_CODE   = "UID02604A" ;
			DbName = ZZGeneral.DbName() ;
			// The bag has to be loaded from the context before any of the keys below are read from
			// it.
			_STATUS_DATA.OnInit(objHttpContext) ;
			_STATUS_DATA["ZZXUID_CODE"]                     = UID_CODE  ;
			_STATUS_DATA["ZZUSQL_CODE"] = "QID02604A" ;
			ZZEventOpts   = _STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock   = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG    = _STATUS_DATA["LOGON_LANG"];
			ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
			ZZEventStage  = _STATUS_DATA["ZZEventStage"];
			ZZEventArgs   = _STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

			Trans = new StreamContext(DbName);
			ZZTrace.Debug(ZFILE_NAME, "...123456..." + "---" + ZZLiveBlock);
			XLiveManagement objXLive = XLiveManagement.getInstance();
			objXLive.DbName = DbName ;
			// Logon id and, if the status bag gave none, the language come from the live session
			// block named by ZZLiveBlock; the logon id feeds the access check further down.
			ZZLOGON_ID = objXLive[ZZLiveBlock].getValue("LOGON_ID") ;
			if (LOGON_LANG == "") LOGON_LANG = objXLive[ZZLiveBlock].getValue("LOGON_LANG") ;
			_Convert.ZZLiveBlock = ZZLiveBlock ;
			_Convert.Trans = Trans ;
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName ;
			_DocsPermission.Trans = Trans ;
			
			//DBPanels
			dbTab dao_dbTab = new dbTab();
			dao_dbTab.UID_CODE = UID_CODE ;
			dao_dbTab.Trans = Trans ;
			// Create loads the panel definitions for this screen; the result replaces objWebPanels
			// and is handed to the window next.
			dao_dbTab.Create() ;
			objWebPanels = dao_dbTab.Panels ;
			
			//Window
			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;
			
			ZZSetting oZZSetting = new ZZSetting() ;
			oZZSetting.Trans = Trans ;
			//Quick Field
			_Captions.LoadCaption();
			_WebOption.Name = "Txt_Quick_Field"  ;
			_WebOption.STATUS_CODE = "VIEW"  ;
			_WebOption.VIEW_STATUS_CODE = "VIEW"  ;
			// The setting is read with a default of YES. When true, an any-column option is added
			// as the first entry and the option's STATUS_CODE and VIEW_STAGEU_CODE become HIDDEN;
			// otherwise the option stays in VIEW mode.
			bool ZZLookupAnyColumn = oZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
			if (ZZLookupAnyColumn) {
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN",_Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE = "HIDDEN";
				_WebOption.VIEW_STAGEU_CODE = "HIDDEN";
			}

			// Option keys are table.column names; Render passes the chosen key to the list filter
			// as the column to search.
			_WebOption.Add("ZUPRGHDM.UID_CODE", _Captions.Caption(UID_CODE, "lbl_UID0_CODE"));
			_WebOption.Add("ZUPRGHDM.ABBR_NAME", _Captions.Caption(UID_CODE, "lbl_ABBR_NAME"));
			_WebLookup.UGET_CODE = "QDD02604A" ; 
			_WebLookup.Trans     = Trans;
			_WebLookup.DbName    = DbName;
			_WebLookup.XWebOption = _WebOption;
			oWindow.AddLookUp(_WebLookup);

			//Declaration
			XOption V_XOption = new XOption() ;			
			V_XOption.UID_CODE = UID_CODE ;
			V_XOption.Trans = Trans ;
			XDepend V_XDepend = new XDepend() ;			
			V_XDepend.UID_CODE = UID_CODE ;
			V_XDepend.Trans = Trans ;
			ZZCDF  dao_ZZCDF     = new ZZCDF();
			dao_ZZCDF.UID_CODE   = UID_CODE ;
			dao_ZZCDF.Trans      = Trans ;
			
			//XForm
			oXForm              = new XForm();
			oXForm.UID_CODE     = UID_CODE ;
			oXForm.DbName        = DbName;
			//Map from OBJ
			objZUPRGHDM_UID_CODE.Name = "Txt_ZUPRGHDM_UID_CODE" ;
			objZUPRGHDM_UID_CODE.OnBlurEvents = "" ;
			
			objZUPRGHDM_UID_CODE.Length = 12;
			objZUPRGHDM_UID_CODE.Height        = 0;
			objZUPRGHDM_UID_CODE.Decimal_Point = 0;
			// The code field lists only ADDNEW, while the short name and active flag below list
			// ADDNEW and UPDATE.
			objZUPRGHDM_UID_CODE.STATUS_CODE = "ADDNEW" ;
			objZUPRGHDM_UID_CODE.Compulsory = true;
			objZUPRGHDM_UID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UID0_CODE");
			
			objZUPRGHDM_UID_CODE.COLSPAN  = 1;
			objZUPRGHDM_UID_CODE.ROWSPAN  = 1;
			// Index values 102000, 103000 and 104000 set the order of the fixed fields; custom
			// fields take their Index from ORDINAL, so they sort among these numbers.
			objZUPRGHDM_UID_CODE.Index    = 102000;
			objZUPRGHDM_UID_CODE.NEW_LINE = true ;
			objZUPRGHDM_UID_CODE.NEW_CELL = true ;
			objZUPRGHDM_UID_CODE.LINE_REVEAL = false ;
			oXForm.AddObject(objZUPRGHDM_UID_CODE);
			//Map from Browser
			objZUPRGHDM_UID_CODE.Browser    = objZUPRGHDM_UID_CODEBrw ;
			objZUPRGHDM_UID_CODEBrw.UGET_CODE = "UID_CODE"; 
			objZUPRGHDM_UID_CODEBrw.Data_Viewer = ""; 
			objZUPRGHDM_UID_CODEBrw.ACTIVE_FIELD = "ZUPRGHDM.UID_CODE"; 
			
			// OnBlurEvents was cleared above and is now set to a RefreshData script call that
			// passes the field's own name, Txt_ZUPRGHDM_UID_CODE, as its last argument.
			objZUPRGHDM_UID_CODE.OnBlurEvents = "RefreshData('UID_CODE','XREF','Txt_ZUPRGHDM_UID_CODE');";
			
			objZUPRGHDM_UID_CODE.UGET_CODE = "UID_CODE"; 
			//Map from OBJ
			objZUPRGHDM_ABBR_NAME.Name = "Txt_ZUPRGHDM_ABBR_NAME" ;
			objZUPRGHDM_ABBR_NAME.OnBlurEvents = "" ;
			
			objZUPRGHDM_ABBR_NAME.Length = 20;
			objZUPRGHDM_ABBR_NAME.Height        = 0;
			objZUPRGHDM_ABBR_NAME.Decimal_Point = 0;
			objZUPRGHDM_ABBR_NAME.STATUS_CODE = "ADDNEW,UPDATE" ;
			objZUPRGHDM_ABBR_NAME.Compulsory = false;
			objZUPRGHDM_ABBR_NAME.Caption = _Captions.Caption(UID_CODE, "lbl_ABBR_NAME");
			objZUPRGHDM_ABBR_NAME.COLSPAN  = 1;
			objZUPRGHDM_ABBR_NAME.ROWSPAN  = 1;
			objZUPRGHDM_ABBR_NAME.Index    = 103000;
			objZUPRGHDM_ABBR_NAME.NEW_LINE = true ;
			objZUPRGHDM_ABBR_NAME.NEW_CELL = true ;
			objZUPRGHDM_ABBR_NAME.LINE_REVEAL = false ;
			oXForm.AddObject(objZUPRGHDM_ABBR_NAME);
			//Map from OBJ
			objZUPRGHDM_ACTIVE_BIT.Name = "Txt_ZUPRGHDM_ACTIVE_BIT" ;
			objZUPRGHDM_ACTIVE_BIT.OnBlurEvents = "" ;
			
			objZUPRGHDM_ACTIVE_BIT.Length = 0;
			objZUPRGHDM_ACTIVE_BIT.Height        = 0;
			objZUPRGHDM_ACTIVE_BIT.Decimal_Point = 0;
			objZUPRGHDM_ACTIVE_BIT.STATUS_CODE = "ADDNEW,UPDATE" ;
			objZUPRGHDM_ACTIVE_BIT.Compulsory = false;
			objZUPRGHDM_ACTIVE_BIT.Caption = _Captions.Caption(UID_CODE, "lbl_ACTIVE_BIT");
			
			objZUPRGHDM_ACTIVE_BIT.COLSPAN  = 1;
			objZUPRGHDM_ACTIVE_BIT.ROWSPAN  = 1;
			objZUPRGHDM_ACTIVE_BIT.Index    = 104000;
			objZUPRGHDM_ACTIVE_BIT.NEW_LINE = true ;
			objZUPRGHDM_ACTIVE_BIT.NEW_CELL = true ;
			objZUPRGHDM_ACTIVE_BIT.LINE_REVEAL = false ;
			oXForm.AddObject(objZUPRGHDM_ACTIVE_BIT);
			
			//ZZCDF.Read= CDF Static.Read
			dao_ZZCDF.Process() ;
			AComponent t_XElect ;
			foreach(VContexts vcCDF in dao_ZZCDF.ZZCDFS) {
				// Type code D gives a date box, L a checkbox, N a float box; any other code,
				// including an empty one, gives a text box.
				if (vcCDF.getValue("CDF_TP_CODE") == "D") {
					t_XElect = new WebDateBox();
				} else if (vcCDF.getValue("CDF_TP_CODE") == "L") {
					t_XElect = new WebCheckBox();
				} else if (vcCDF.getValue("CDF_TP_CODE") == "N") {
					t_XElect = new WebFloatBox();
				} else {
					t_XElect = new WebTextBox();
				}
			
				// The control name is the prefix plus the definition's code, so code REF2 gives
				// Txt_CDF_REF2.
				t_XElect.Name = "Txt_CDF_" + vcCDF.getValue("CDF_CODE") ;
				t_XElect.Length        = vcCDF.getInteger("CDF_LENGTH");
				t_XElect.Height        = 1;
				t_XElect.Decimal_Point = vcCDF.getInteger("DECIMAL_POINT");
				t_XElect.STATUS_CODE = vcCDF.getValue("STATUS_CODE") ;
				// A field is compulsory exactly when its column is not nullable.
				t_XElect.Compulsory = !(vcCDF.getBoolean("COLUMN_NULLABLE"));
				// A non-empty LABEL_ID is resolved through the caption table; otherwise CDF_NAME01
				// is used as the caption as it stands.
				if (vcCDF.getValue("LABEL_ID")!="") {
			    	t_XElect.Caption = _Captions.Caption(UID_CODE, vcCDF.getValue("LABEL_ID"));
				} else {
					t_XElect.Caption = vcCDF.getValue("CDF_NAME01") ;
				}
				
				t_XElect.COLSPAN  = 1;
				t_XElect.ROWSPAN  = 1;
				t_XElect.Index    = vcCDF.getInteger("ORDINAL");
				t_XElect.NEW_LINE = true ;
				t_XElect.NEW_CELL = true ;
				t_XElect.LINE_REVEAL = false ;
				_ZZCDFElect.Add(t_XElect) ;
				oXForm.AddObject(t_XElect);
			}
			//AuthObject
			if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE")) {
				objZUPRGHDM_USECURITY_CODE1.NEW_LINE = true;
				objZUPRGHDM_USECURITY_CODE1.Name = "Txt_ZUPRGHDM_USECURITY_CODE1" ;
				objZUPRGHDM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_CODE1);
				objZUPRGHDM_USECURITY_CODE2.Name = "Txt_ZUPRGHDM_USECURITY_CODE2" ;
				objZUPRGHDM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_CODE2);
				objZUPRGHDM_USECURITY_CODE3.NEW_LINE = true;
				objZUPRGHDM_USECURITY_CODE3.Name = "Txt_ZUPRGHDM_USECURITY_CODE3" ;
				objZUPRGHDM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_CODE3);
				objZUPRGHDM_USECURITY_CODE4.Name = "Txt_ZUPRGHDM_USECURITY_CODE4" ;
				objZUPRGHDM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_CODE4);
				objZUPRGHDM_USECURITY_CODE5.NEW_LINE = true;
				objZUPRGHDM_USECURITY_CODE5.Name = "Txt_ZUPRGHDM_USECURITY_CODE5" ;
				objZUPRGHDM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_CODE5);
				objZUPRGHDM_USECURITY_CODE6.Name = "Txt_ZUPRGHDM_USECURITY_CODE6" ;
				objZUPRGHDM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_CODE6);
				objZUPRGHDM_USECURITY_RIGHT.NEW_LINE = true;
				objZUPRGHDM_USECURITY_RIGHT.Name = "Txt_ZUPRGHDM_USECURITY_RIGHT" ;
				objZUPRGHDM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
				oXForm.AuthObject(objZUPRGHDM_USECURITY_RIGHT);
				// The stage caption is the only one in this group with NEW_LINE set to false.
				objZUPRGHDM_USTAGE_CODE.NEW_LINE = false;
				objZUPRGHDM_USTAGE_CODE.Name = "Txt_ZUPRGHDM_USTAGE_CODE" ;
				objZUPRGHDM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
				oXForm.AuthObject(objZUPRGHDM_USTAGE_CODE);
				objZUPRGHDM_UZADD_DATE.NEW_LINE = true;
				objZUPRGHDM_UZADD_DATE.Name = "Txt_ZUPRGHDM_UZADD_DATE" ;
				objZUPRGHDM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
				oXForm.AuthObject(objZUPRGHDM_UZADD_DATE);
				objZUPRGHDM_UZADD_USER.Name = "Txt_ZUPRGHDM_UZADD_USER" ;
				objZUPRGHDM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
				oXForm.AuthObject(objZUPRGHDM_UZADD_USER);
				objZUPRGHDM_UZCHG_DATE.NEW_LINE = true;
				objZUPRGHDM_UZCHG_DATE.Name = "Txt_ZUPRGHDM_UZCHG_DATE" ;
				objZUPRGHDM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
				oXForm.AuthObject(objZUPRGHDM_UZCHG_DATE);
				objZUPRGHDM_UZCHG_USER.Name = "Txt_ZUPRGHDM_UZCHG_USER" ;
				objZUPRGHDM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
				oXForm.AuthObject(objZUPRGHDM_UZCHG_USER);
			}

			//Asset_Manager
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE" ;
			objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL = true ;
			objDATA_VFS_UXDIR_CODE.NEW_LINE = true ;
			objDATA_VFS_UXDIR_CODE.Index    = 102002;
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
		 	oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
			//XDepend
			objZUPRGHDM_XUID_CODE.NEW_LINE = true;
			objZUPRGHDM_XUID_CODE.Name = "Txt_ZUPRGHDM_XUID_CODE" ;
			objZUPRGHDM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
			objZUPRGHDM_XUID_CODE.Text = "UID02604A";
			oXForm.AuthObject(objZUPRGHDM_XUID_CODE);
			_Captions.Caption(UID_CODE, "lbl_XUID_CODE");
			
			// Dependencies are processed and added to the form before the form goes to the window.
			V_XDepend.Process();
			oXForm.AddXDepend(V_XDepend.Depends);
			oWindow.AddWebForm(oXForm);
			
			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			_WebCellsPanel.Name    = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE ;
			_WebCellsPanel.USQL_CODE = "QID02604A" ;
			_WebCellsPanel.STATUS_CODE = "VIEW" ;
			_WebCellsPanel.IsRender    = true ;
			_WebCellsPanel.DbName        = DbName ;
			// The list shows 15 rows per page.
			_WebCellsPanel.PageSize = 15 ;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;
			if (_WebCellsPanel.USQL_CODE != "") {
				oWindow.AddWxfPanel(_WebCellsPanel);
			}
			oWindow.DbName = DbName;
			// Runs last, after the panels, lookup, form and list panel have all been added to the
			// window.
			oWindow.OnInit(objHttpContext);
		}
		
		/// <summary>
		/// Uses Trans, the window and the list panel set up in OnInit. It builds the toolbar,
		/// stores the view codes, applies any lookup filter, processes the list and then renders.
		/// </summary>
		public void Render(HtmlTextWriter objTextWriter)
		{		
			// The list panel's view status is copied into the panels together with the current
			// view stage.
			objWebPanels.setValue(UID_CODE,"view_status", _WebCellsPanel.VIEW_STATUS);  
			objWebPanels[UID_CODE,"stage"] = ZZVIEW_STAGEU_CODE ;
			//WebBTNS
			dbToolbar dao_dbToolbar = new dbToolbar();
			// The base toolbar comes from dbToolbar for UPDATE; two ZZBTNS sets, one of class FUNS
			// and one of class PRINT, are then appended, and a set whose BTNS is null adds
			// nothing.
			dao_dbToolbar.BTNS_CODE = "UPDATE;" ;
			dao_dbToolbar.UID_CODE = UID_CODE ;
			dao_dbToolbar.Trans = Trans ;
			dao_dbToolbar.DATA_STATUS_CODE = _UID02604AEntity.DATA_STATUS_CODE;
			dao_dbToolbar.Process() ;
			objWebBTNS = dao_dbToolbar.XWebBTNS ;
			ZZBTNS dao_ZZBTNS = new ZZBTNS() ;
			dao_ZZBTNS.BTNS_CODE = "UID02604A_FUNS;Basic_VFS" ;
			dao_ZZBTNS.UID_CODE = UID_CODE ;
			dao_ZZBTNS.BTN_CLASS_CODE = "FUNS" ;
			dao_ZZBTNS.Trans = Trans ;
			dao_ZZBTNS.DATA_STATUS_CODE = _UID02604AEntity.DATA_STATUS_CODE;
			dao_ZZBTNS.Process() ;
			if (dao_ZZBTNS.BTNS != null) {
				objWebBTNS.Buttons.AddRange(dao_ZZBTNS.BTNS.Buttons);
			}
			dao_ZZBTNS = new ZZBTNS() ;
			dao_ZZBTNS.BTNS_CODE = "ADVANCE;UID02604A" ;
			dao_ZZBTNS.UID_CODE = UID_CODE ;
			dao_ZZBTNS.BTN_CLASS_CODE = "PRINT" ;
			// Of the two button sets, only the PRINT set is given the view stage code.
			dao_ZZBTNS.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE ;
			dao_ZZBTNS.Trans = Trans ;
			dao_ZZBTNS.DATA_STATUS_CODE = _UID02604AEntity.DATA_STATUS_CODE;
			dao_ZZBTNS.Process() ;
			if (dao_ZZBTNS.BTNS != null) {
				objWebBTNS.Buttons.AddRange(dao_ZZBTNS.BTNS.Buttons);
			}
			oWindow.AddToolBar(objWebBTNS);  
			objZUPRGHDM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE ;
			// Writing the codes back to the bag lets OnInit read them again from
			// ZZVIEW_STATUS_CODE and ZZVIEW_STAGEU_CODE on the next request.
			_STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE ;
			_STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE ;
		
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.Trans = Trans ;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs      = ZZEventArgs;
			// The list panel is pointed at the entity's PK_DATA.
			_WebCellsPanel.Pointer_Value      = _UID02604AEntity.PK_DATA;
			// A filter is added only when both the option text and the lookup text are non-empty.
			// For example, option ZUPRGHDM.ABBR_NAME with lookup text abc falls to the last branch
			// and calls AddXWhereClause with an empty first argument, ZUPRGHDM.ABBR_NAME and abc.
			if (_WebCellsPanel.USQL_CODE != "") {
				if (_WebOption.Text != "") {
					if (_WebLookup.Text != "") {
						// The option text is traced at error level each time a filter is applied.
						ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
                         // An option text containing ";" is treated as a list of columns to
                         // search. The exact value ZZLOOKUP_ANY_COLUMN expands to code and short
                         // name in that same form, starting with a semicolon. Any other value is a
                         // single column.
                         if (_WebOption.Text.IndexOf(";") >= 0) {
                             _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
                         } else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN") {
                             _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", ";ZUPRGHDM.UID_CODE;ZUPRGHDM.ABBR_NAME", _WebLookup.Text);
                         } else {
                             _WebCellsPanel.AddXWhereClause("",_WebOption.Text, _WebLookup.Text);
                         }
					}						
				}
			}
			// Processed only after the view codes, pointer and filter have been set on the panel.
			_WebCellsPanel.Process();
			
			oWindow.WindowsStatus = _STATUS_DATA;
			oWindow.UID_CODE = "UID02604A";
			oWindow.Template = "";
			oWindow.Trans = Trans;			
			oWindow.Exceptions = Exceptions;
			// The window writes the full screen output to the given writer.
			oWindow.Render(objTextWriter);
		}
		
		/// <summary>
		/// Replacing the entity changes which instance setValue, getValue and Render read and
		/// write.
		/// </summary>
		public UID02604AE Entity { 
			get { return _UID02604AEntity ; }
			set { _UID02604AEntity = value; }
		}
		
		/// <summary>
		/// Render reads this text as the search value for the list filter.
		/// </summary>
		public string ZZLookup
		{
			get { return _WebLookup.Text ; }
			set { _WebLookup.Text = value ; }
		}
		/// <summary>
		/// Render reads this text as the column key, or ZZLOOKUP_ANY_COLUMN, for the list filter.
		/// </summary>
		public string ZZWebOption
		{
			get { return _WebOption.Text ; }
			set { _WebOption.Text = value ; }
		}
		
		/// <summary>
		/// Replaced in OnInit by the panels loaded from dbTab.
		/// </summary>
		public WebPanels ZZPanels
		{
			get { return objWebPanels ; }
			set { objWebPanels = value; }
		}
		/// <summary>
		/// OnInit overwrites this with ZZGeneral.DbName(), so a value set beforehand does not
		/// survive.
		/// </summary>
		public string DbName {
			get { return _DbName ; }
			set { _DbName = value  ; }
		}

		/// <summary>
		/// OnInit overwrites this and the event and view properties below from the status bag.
		/// </summary>
		public string ZZLiveBlock {
			get { return _ZZLiveBlock ; }
			set { _ZZLiveBlock = value  ; }
		}

		/// <summary>
		/// Filled in OnInit from the live session block and used for the SECURITY_CODE access
		/// check.
		/// </summary>
		public string ZZLOGON_ID {
			get { return _ZZLOGON_ID ; }
			set { _ZZLOGON_ID = value  ; }
		}


		public string ZZEventOpts {
			get { return _ZZEventOpts ; }
			set { _ZZEventOpts = value  ; }
		}
		public string ZZVIEW_STATUS_CODE {
			get { return _ZZVIEW_STATUS_CODE ; }
			set { _ZZVIEW_STATUS_CODE = value  ; }
		}
		public string ZZVIEW_STAGEU_CODE {
			get { return _ZZVIEW_STAGEU_CODE ; }
			set { _ZZVIEW_STAGEU_CODE = value  ; }
		}
		public string ZZEventStatus {
			get { return _ZZEventStatus ; }
			set { _ZZEventStatus = value  ; }
		}
		public string ZZEventStage {
			get { return _ZZEventStage ; }
			set { _ZZEventStage = value  ; }
		}
		public string ZZEventArgs {
			get { return _ZZEventArgs ; }
			set { _ZZEventArgs = value  ; }
		}
		//#General
		public string LOGON_LANG {
			get { return _LOGON_LANG ; }
			set { _LOGON_LANG = value  ; }
		}
		public string ATVT_CODE {
			get { return _ATVT_CODE ; }
			set { _ATVT_CODE = value ; }
		}
		public string DATA_STATUS_CODE {
			get { return _DATA_STATUS_CODE; }
			set { _DATA_STATUS_CODE = value  ; }
		}
	}
}
