/*
 * Handles one page's record actions for rows keyed by UID_CODE in table ZUPRGHDM. The view object
 * _UID02604AV holds request state and the current entity, and the model _UID02604AM does the data
 * work. OnInit loads the view from the HTTP context and copies its database name, event arguments,
 * status and logon id across. Process opens a writeable StreamContext, shares it with the model
 * and runs base.Process, rolling back on an exception and closing the context at the end. Each
 * action sends the view's entity to the model, keeps the result only on success, and always passes
 * its exceptions to the view.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Collections.Generic;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Data;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
	public class UID02604AUI : BaseAction
	{
		/// <summary>
		/// Tag passed to every ZZTrace call in this class, so debug and error output can be
		/// filtered by it.
		/// </summary>
		private const string ZFILE_NAME = "UID02604AC";
		private const string IXLELIN_EDITION = "MIN";	
		
		/// <summary>
		/// Shared by OnRetrieve and OnUserDef and kept for the instance's lifetime, so fields set
		/// by one call stay set for the next.
		/// </summary>
		private XEventArgs _XEventArgs  = new XEventArgs();
		private UID02604AM _UID02604AM  = new UID02604AM();

		private WebLookup  objWebLookup = new WebLookup();
		private WebOption  objWebOption = new WebOption();

		private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
		private ZZCaptions	  _Captions    = new ZZCaptions();
		private UID02604AV _UID02604AV = new UID02604AV();		
		
		public UID02604AUI()
		{
		}

		/// <summary>
		/// Sets up the key or lookup according to cDefined_Code, calls the model's Retrieves, and
		/// keeps the result only when it comes back "Verified". Any other code, such as "NEXT" from
		/// OnDelete, skips all three setup branches and sends the entity as it is.
		/// </summary>
		public override void OnRetrieve(string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;

			UID02604AE oEntity = _UID02604AV.Entity;

			if (cDefined_Code == "LOOKUP")
			{
		
				// An empty ZZWebOption falls back to a lookup on UID_CODE. Each branch also saves
				// the lookup text and column into ZZPanels under "UID02604A", which is where the
				// ACTIVETAB branch reads them back.
				if (_UID02604AV.ZZWebOption != "")	
				{
					// "ZZLOOKUP_ANY_COLUMN" searches both key and name. The list has a leading
					// separator: ";ZUPRGHDM.UID_CODE;ZUPRGHDM.ABBR_NAME".
					if (_UID02604AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")	
					{
						_XEventArgs.Data["LOOKUP_DATA"]        = _UID02604AV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02604AV.ZZWebOption;

						_UID02604AV.ZZPanels["UID02604A","lookup"] = _UID02604AV.ZZLookup;
						_UID02604AV.ZZPanels["UID02604A","column"] = _UID02604AV.ZZWebOption;
					}
					else
					{
						_XEventArgs.Data["LOOKUP_DATA"]        = _UID02604AV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = ";ZUPRGHDM.UID_CODE;ZUPRGHDM.ABBR_NAME";

						_UID02604AV.ZZPanels["UID02604A","lookup"] = _UID02604AV.ZZLookup;
						_UID02604AV.ZZPanels["UID02604A","column"] = "ZZLOOKUP_ANY_COLUMN";	
					}
				}
				else
				{
					_XEventArgs.Data["LOOKUP_DATA"]        = _UID02604AV.ZZLookup;
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "UID_CODE";

					_UID02604AV.ZZPanels["UID02604A","lookup"] = _UID02604AV.ZZLookup;
					_UID02604AV.ZZPanels["UID02604A","column"] = "UID_CODE";
				}				
			}

			if (cDefined_Code == "PICKUP")
			{
				// ZZEventOpts is split into key=value pairs on '|' and '=' with Base64 decoding
				// on. The UID_CODE entry becomes the record key, the same UID_CODE=value form that
				// PK_DATA encodes.
				Spliter oSpliter = new Spliter(_UID02604AV.ZZEventOpts);
						  oSpliter.Separator  = '|';
						  oSpliter.Separatorb = '=';
						  oSpliter.DecodeBase64 = true;
						  oSpliter.Split();
		
				oEntity.UID_CODE = oSpliter["UID_CODE"];
			}

			if (cDefined_Code == "ACTIVETAB")
			{
				// Restores the lookup, column, stage, view status and record key from ZZPanels, so
				// switching tabs re-retrieves the same record and search.
				_UID02604AV.ZZLookup     = _UID02604AV.ZZPanels["UID02604A","lookup"];
				_UID02604AV.ZZWebOption  = _UID02604AV.ZZPanels["UID02604A","column"];
				_UID02604AV.ZZEventStage = _UID02604AV.ZZPanels["UID02604A","stage"];
					
				oWebWxfPanel.VIEW_STATUS = _UID02604AV.ZZPanels.getVContexts("UID02604A","view_status");
				oEntity.UID_CODE = _UID02604AV.ZZPanels["UID02604A","XUID_CODE"];
			}

			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE1 ");


			// Nothing is committed here. The outcome is judged only by DATA_STATUS_CODE, which
			// defaults to "Unproven" on a new entity.
			UID02604AE oEntity2 =  _UID02604AM.Retrieves(_XEventArgs,oEntity);

			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity2.DATA_STATUS_CODE);
			foreach (LogisticException e in oEntity2.Exceptions)
			{
			  ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + e.Name + " - " + e.Logistic + " - " + e.Refx);
			}

			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity2.Exceptions.Count);

		
			ZZTrace.Debug(ZFILE_NAME,oEntity2.UID_CODE);

			// A result that is not "Verified" leaves the view's previous entity and view
			// status/stage in place. The event status and stage move to the view only on success.
			if (cDefined_Code == "LOOKUP")
			{
				if (oEntity2.DATA_STATUS_CODE=="Verified")
				{
					_UID02604AV.Entity = oEntity2;
					_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
					_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;
				}
			}
			else
			{
				if (oEntity2.DATA_STATUS_CODE=="Verified")
				{
					_UID02604AV.Entity = oEntity2;
					_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
					_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;
				}
			}

			// The list is replaced on every call, so an empty list clears exceptions left by an
			// earlier action.
			_UID02604AV.Exceptions = oEntity2.Exceptions;
		}

		/// <summary>
		/// Commits and takes the model's defaulted entity only when it reports no exceptions.
		/// Otherwise the transaction is left uncommitted for Process to roll back or close.
		/// </summary>
		public override void OnDefault()
		{
			UID02604AE oEntity = _UID02604AM.Default(_UID02604AV.Entity);

			if (oEntity.Exceptions.Count == 0)
			{
				base.Trans.Commit();
				_UID02604AV.Entity = oEntity;
				_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
				_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;
			}

			_UID02604AV.Exceptions = oEntity.Exceptions;
		}

		/// <summary>
		/// Same commit-on-no-exceptions pattern as OnDefault, with the returned entity's status and
		/// each exception traced before the check.
		/// </summary>
		public override void OnUpdate()
		{	
			UID02604AE oEntity = _UID02604AM.Update(_UID02604AV.Entity);

			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
			foreach (LogisticException e in oEntity.Exceptions)
			{
			  ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + e.Name + " - " + e.Logistic + " - " + e.Refx);
			}

			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);

			if (oEntity.Exceptions.Count == 0)
			{
				base.Trans.Commit();
				_UID02604AV.Entity = oEntity;
				_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
				_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;
			}

			_UID02604AV.Exceptions = oEntity.Exceptions;
		}
		/// <summary>
		/// Inserts through the model's AddNew. On any exception the view keeps the unsaved entity
		/// so the user's input is not lost.
		/// </summary>
		public override void OnAddNew()
		{
			UID02604AE oEntity = _UID02604AM.AddNew(_UID02604AV.Entity);

			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
			foreach (LogisticException e in oEntity.Exceptions)
			{
			  ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + e.Name + " - " + e.Logistic + " - " + e.Refx);
			}

			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);

			if (oEntity.Exceptions.Count == 0)
			{
				base.Trans.Commit();
				_UID02604AV.Entity = oEntity;
				_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
				_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;
			}

			_UID02604AV.Exceptions = oEntity.Exceptions;
		}
		/// <summary>
		/// After a successful delete, the removed record is not put back into the view.
		/// OnRetrieve("NEXT") decides what the view shows next.
		/// </summary>
		public override void OnDelete()
		{
			UID02604AE oEntity = _UID02604AM.Delete(_UID02604AV.Entity);

			if (oEntity.Exceptions.Count == 0)
			{
				base.Trans.Commit();
				// The delete is committed before the view moves on with a "NEXT" retrieve. The
				// last line then replaces whatever exceptions that retrieve set with the delete's own.
				this.OnRetrieve("NEXT");
				_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
				_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;
			}

			_UID02604AV.Exceptions = oEntity.Exceptions;
		}

		/// <summary>
		/// Packs the action, defined code, current view status and the fixed sender "UID02604A"
		/// into the shared event args. Unlike the other actions, success here does not commit the
		/// transaction.
		/// </summary>
		public override void OnUserDef(string cAction_Code, string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			_XEventArgs.Events    = cAction_Code;
			_XEventArgs.STATUS_CODE = _UID02604AV.ZZVIEW_STATUS_CODE;
			_XEventArgs.Sender = "UID02604A";

			UID02604AE oEntity = _UID02604AM.UserDefine(_XEventArgs,_UID02604AV.Entity);

			if (oEntity.Exceptions.Count == 0)
			{
				_UID02604AV.Entity = oEntity;

				_UID02604AV.ZZVIEW_STATUS_CODE = _UID02604AV.ZZEventStatus;
				_UID02604AV.ZZVIEW_STAGEU_CODE = _UID02604AV.ZZEventStage;

				ZZTrace.Debug(ZFILE_NAME,cAction_Code + "," + cDefined_Code);
			}

			_UID02604AV.Exceptions = oEntity.Exceptions;	
		}

		public override void Process()
		{
			try
			{
				// Every action above commits through this context, and the model must hold the
				// same one, or its work would fall outside that commit.
				base.Trans = new StreamContext(base.DbName);
				base.Trans.Writeable = true;
				_UID02604AM.Trans = base.Trans;

				// ZZLiveBlock has to be copied before Initialize, because it is the only model
				// setting made between the two calls.
				_UID02604AM.ZZLiveBlock = _UID02604AV.ZZLiveBlock;
				_UID02604AM.Initialize();

 				base.Process();

				ZZTrace.Debug(ZFILE_NAME,"Process");
			}
			catch (LogisticException x)
			{
				// Business errors are appended to the view's current list so they are shown. Any
				// other exception is only logged, and errors from the rollback itself are logged
				// or dropped so the original failure is not masked.
				_UID02604AV.Exceptions.Add(x);
				ZZTrace.Error(ZFILE_NAME,x);

				try  {base.Trans.RollBack();}	
				catch (Exception be) {ZZTrace.Error(ZFILE_NAME,be);}
			}
			catch (Exception xx)
			{
				ZZTrace.Error(ZFILE_NAME,xx);
				
				try  {base.Trans.RollBack();}	
				catch {}
			}
			finally
			{
				// Runs on success and failure alike, so the context is closed once the request's
				// actions end.
				base.Trans.Close();
				ZZTrace.Debug(ZFILE_NAME,"Finally");
			}
		}

		public override void OnInit(System.Web.HttpContext objHttpContext)
		{	
			// The view must read the HTTP context first, since every value copied below comes from
			// it. setValue runs last, after the base action and model have their settings.
			_UID02604AV.OnInit(objHttpContext);
			
			base.DbName = _UID02604AV.DbName;

			base.ZZEventArgs = _UID02604AV.ZZEventArgs;
			base.ZZVIEW_STATUS_CODE = _UID02604AV.ZZVIEW_STATUS_CODE;
			
			_UID02604AM.ZZLOGON_ID = _UID02604AV.ZZLOGON_ID;
			
			_UID02604AV.setValue();
		}

		public override void Render(HtmlTextWriter objTextWriter)
		{
			// getValue gathers the view's values before Render writes the HTML, so the page
			// reflects whatever the actions left in the view.
			_UID02604AV.getValue();
			_UID02604AV.Render(objTextWriter);
		}
	}


	/// <summary>
	/// Only UID_CODE, ABBR_NAME and ACTIVE_BIT are mapped to ZUPRGHDM columns. The remaining
	/// members carry status, security and audit values alongside the row.
	/// </summary>
	public class UID02604AE : EntityObject
	{		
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
		/// Starts empty. Every action treats Count == 0 as success.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();

		public string DATA_STATUS_CODE
		{
			get { return this._DATA_STATUS_CODE;}
			set { this._DATA_STATUS_CODE = value; }
		} private string _DATA_ATVT_CODE   = "";	
		  private string _DATA_STATUS_CODE = "Unproven";	

		public string DATA_ATVT_CODE
		{
			get { return this._DATA_ATVT_CODE;}
			set { this._DATA_ATVT_CODE = value; }
		}
		
		public string ATVT_CODE
		{
			get { return this._ATVT_CODE;}
			set { this._ATVT_CODE = value; }
		} private string _ATVT_CODE = "";	


		public string P_DATA
		{
			get { return this._P_DATA;}
			set { this._P_DATA = value; }
		} private string _P_DATA = "";	

		public Wxf Wxf
		{
			get { return this._Wxf;}
			set { this._Wxf = value; }
		} private Wxf _Wxf = new Wxf();	

		public string PK_DATA
		{
			// Recomputed on each read from the current UID_CODE. For UID_CODE "A1",
			// ZZGeneral.Base64Encoder is given "UID_CODE=A1".
			get {
			   return ZZGeneral.Base64Encoder("UID_CODE=" + this.UID_CODE);
			}
		}

		public string USECURITY_CODE1
		{
			get { return this._USECURITY_CODE1;}
			set { this._USECURITY_CODE1 = value; }
		}

		public string USECURITY_CODE2
		{
			get { return this._USECURITY_CODE2;}
			set { this._USECURITY_CODE2 = value; }
		}
		     
		public string USECURITY_CODE3
		{
			get { return this._USECURITY_CODE3;}
			set { this._USECURITY_CODE3 = value; }
		}
		     
		public string USECURITY_CODE4
		{
			get { return this._USECURITY_CODE4;}
			set { this._USECURITY_CODE4 = value; }
		}
		     
		public string USECURITY_CODE5
		{
			get { return this._USECURITY_CODE5;}
			set { this._USECURITY_CODE5 = value; }
		}
		     
		public string USECURITY_CODE6
		{
			get { return this._USECURITY_CODE6;}
			set { this._USECURITY_CODE6 = value; }
		}
		     
		public int USECURITY_RIGHT
		{
			get { return this._USECURITY_RIGHT;}
			set { this._USECURITY_RIGHT = value; }
		} private string _USECURITY_CODE1 = "";
		      private string _USECURITY_CODE2 = "";
		      private string _USECURITY_CODE3 = "";
		      private string _USECURITY_CODE4 = "";
		      private string _USECURITY_CODE5 = "";
		      private string _USECURITY_CODE6 = "";
	          private int    _USECURITY_RIGHT = 50;


		public string UZADD_DATE
		{
			get { return this._UZADD_DATE;}
			set { this._UZADD_DATE = value; }
		} private string _UZADD_DATE = "";	


		public string UZADD_USER
		{
			get { return this._UZADD_USER;}
			set { this._UZADD_USER = value; }
		} private string _UZADD_USER = "";	


		public string UZCHG_DATE
		{
			get { return this._UZCHG_DATE;}
			set { this._UZCHG_DATE = value; }
		} private string _UZCHG_DATE = "";	


		public string UZCHG_USER
		{
			get { return this._UZCHG_USER;}
			set { this._UZCHG_USER = value; }
		} private string _UZCHG_USER = "";	
	}
}
