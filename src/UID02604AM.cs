/*
 * Handles the business rules for records in the ZUPRGHDM table, keyed by UID_CODE: checking,
 * defaulting, searching into a grid, browsing one record at a time, adding, updating and deleting.
 * Initialize has to run once the inherited Trans, ZZLiveBlock and ZZLOGON_ID are set, because it
 * is the only place that hands them to the helper objects. The public operations report failures
 * by adding LogisticException entries to the entity's Exceptions instead of throwing, and return
 * the same entity. Search, Retrieves, AddNew, Update and Delete first check a document right for
 * "UID02604A". AddNew and Update run Verify and stop if it reports anything.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Entity;

using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Each query method writes into the shared query fields, so their values from one call must
    /// not be relied on in the next.
    /// </summary>
    public class UID02604AM : BLogic
    {
        /// <summary>
        /// Tag passed to ZZTrace.Debug so that trace lines from this class can be told apart.
        /// </summary>
        private const string ZFILE_NAME = "UID02604AM";
        private const string IXLELIN_EDITION = "MIN";

        /// <summary>
        /// Each query method replaces this. Retrieves uses a local of the same name instead of this
        /// field.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;
        private List<EntityObject> objEntityContainer;
        /// <summary>
        /// Reassigned by Verify, Retrieves, Update and Delete before every query. It is also the
        /// object that the permission helpers add their row restrictions to.
        /// </summary>
        private Condition objCondition;
        /// <summary>
        /// The constructor sets UID_CODE on it so that Default looks up this screen's defaults.
        /// </summary>
        private ZZDefault objDefault = new ZZDefault();
        /// <summary>
        /// Set up against ZUPRGHDM in Initialize. Adds row-level restrictions to queries, and
        /// supplies the security codes that AddNew stamps on a new row.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        private ZZSetting _Setting = new ZZSetting();
        private XConvert _Convert = new XConvert();

        public UID02604AM()
        {
            // getDefault calls made later by Default depend on this code, so it is set before
            // Initialize can run.
            objDefault.UID_CODE = "UID02604A";
        }

        public void Initialize()
        {
            // These assignments copy values the base class holds. If Initialize is skipped, the
            // helpers never receive the transaction.
            objDefault.ZZLiveBlock = ZZLiveBlock;
            objDefault.Trans = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;

            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans = Trans;
            _DataPermission.TABLE_NAME = "ZUPRGHDM";
            _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
            // Loads the logon user's access for ZUPRGHDM. AddNew calls it again before it reads
            // ACCESS_AUTH.
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = ZZLiveBlock;
            _DocsPermission.Trans = Trans;

            _Setting.ZZLOGON_ID = ZZLOGON_ID;
            _Setting.Trans = Trans;

        }

        public UID02604AE Verify(UID02604AE _Entity)
        {
            // Trimming comes before every check, so " A1 " is looked up as "A1". Trim throws if
            // UID_CODE is null.
            _Entity.UID_CODE = _Entity.UID_CODE.Trim();
            if (_Entity.UID_CODE.IsNullOrEmpty())
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataMiss", ""));
            }



            // The lookup is skipped when the code is empty, so an empty code yields only DataMiss
            // and never a second DataNotFd. It is skipped while adding too, since a new code is not
            // in the table yet: AddNew checks for a taken code itself.
            if (!_Entity.UID_CODE.IsNullOrEmpty() && _Entity.ATVT_CODE != "ADDNEW")
            {
                objRetrieveEntity = new CriteriaRetrieve(typeof(ZUPRGHDMEntity));
                // One row is enough to prove the code exists.
                objRetrieveEntity.Top = 1;
                objCondition = objRetrieveEntity.NewCondition();

                objCondition.Equals("UID_CODE", _Entity.UID_CODE);

                _DataPermission.TABLE_NAME = "ZUPRGHDM";
                // With the access condition added, a row the user may not see is reported as
                // DataNotFd, the same as a missing row.
                _DataPermission.AccessCondition(objCondition);

                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);

                if (objEntityContainer.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", _Entity.UID_CODE));
                }
                else
                {
                    ZUPRGHDMEntity objZUPRGHDMEntity = (ZUPRGHDMEntity)objEntityContainer[0];
                    // A row that is returned but not Verified is also treated as not found.
                    if (objZUPRGHDMEntity.Verified)
                    {
                        // Replaces the entered code with the code as it is stored in the table.
                        _Entity.UID_CODE = objZUPRGHDMEntity.UID_CODE;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", _Entity.UID_CODE));
                    }
                }

            }



            return _Entity;
        }

        /// <summary>
        /// Returns a new list holding the same entity instances, in input order, each checked. An
        /// empty input gives an empty list.
        /// </summary>
        public List<UID02604AE> Verify(List<UID02604AE> _Entitys)
        {
            List<UID02604AE> _Result = new List<UID02604AE>();
            foreach (UID02604AE _Entity in _Entitys)
            {
                _Result.Add(Verify(_Entity));
            }
            return _Result;
        }

        /// <summary>
        /// Each field is passed to getDefault together with its current value, and the result
        /// replaces the field. The other fields stay as they are.
        /// </summary>
        public UID02604AE Default(UID02604AE _Entity)
        {
            _Entity.UID_CODE = objDefault.getDefault("UID_CODE", _Entity.UID_CODE);
            _Entity.ABBR_NAME = objDefault.getDefault("ABBR_NAME", _Entity.ABBR_NAME);
            _Entity.ACTIVE_BIT = objDefault.getDefault("ACTIVE_BIT", _Entity.ACTIVE_BIT);
            return _Entity;
        }

        /// <summary>
        /// Applies the single-entity Default to each item in turn. An empty input gives an empty
        /// list.
        /// </summary>
        public List<UID02604AE> Default(List<UID02604AE> _Entitys)
        {
            List<UID02604AE> _Result = new List<UID02604AE>();
            foreach (UID02604AE _Entity in _Entitys)
            {
                _Result.Add(Default(_Entity));
            }
            return _Result;
        }


        /// <summary>
        /// Builds the stored query "QID02604A" with up to three filter pairs from the event data.
        /// It reads the rows into a Wxf grid that it attaches to the entity.
        /// </summary>
        public UID02604AE Search(XEventArgs objEventArgs, UID02604AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02604A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02604A", "NotAccessRight", ""));
                return _Entity;
            }

            ZZSQLStatement sqlStatement = new ZZSQLStatement();
            sqlStatement.Trans = Trans;
            sqlStatement.UID_CODE = "UID02604A";
            sqlStatement.ZZLiveBlock = ZZLiveBlock;
            sqlStatement.Restrict = objEventArgs.Top + 1;
            sqlStatement.Process("QID02604A");

            ZZQLite oZZQLite = sqlStatement.oZZQLite;
            // Each of the three pairs goes in as a separate where clause, T1 with V1, then T2 with
            // V2, then T3 with V3.
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);

            // Make must run after every where clause has been added, because the SQL text it
            // produces is read on the next lines.
            oZZQLite.Make();

            QueryRows qrRows = new QueryRows(Trans);

            qrRows.CommandText = oZZQLite.SQLStatement;
            qrRows.Top = objEventArgs.Top + 1;
            qrRows.Open();

            Wxf _WXF = new Wxf();
            // Grid columns are declared from the attribute mappings, in mapping order, and
            // declaration must finish before the first AddNew.
            _WXF.XDeclareStart();
            foreach (AttributeMapping oAttributeMapping in oZZQLite.AttributeMappings)
            {
                _WXF.XDeclare(oAttributeMapping);
            }
            _WXF.XDeclareFinal();


            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;

            string P_DATA;
            Object gValue;
            int iYindex;
            while (!qrRows.EOF)
            {
                P_DATA = "";
                _WXF.AddNew();
                iYindex = 0;
                foreach (AttributeMapping oAttributeMapping in oZZQLite.AttributeMappings)
                {
                    // Values are read by position, so the n-th mapping must match the n-th column
                    // of the query result.
                    gValue = qrRows[iYindex];
                    _WXF[oAttributeMapping.Name] = gValue;
                    // Loads column metadata for the mapping's table and column. Only PK_COLUMN_BIT
                    // is used from it.
                    objZZCOLUMN.getDefault(oAttributeMapping.TableName, oAttributeMapping.ColumnName);
                    if (objZZCOLUMN.PK_COLUMN_BIT)
                    {
                        if (P_DATA != "")
                        {
                            P_DATA += "|";
                        }
                        // Each key column becomes Base64 of "NAME=value", and the parts are joined
                        // by "|". UID_CODE = A1 gives Base64("UID_CODE=A1"), and a null value
                        // gives "UID_CODE=". Base64 text never contains "|", so the joined string
                        // splits back without ambiguity.
                        P_DATA += ZZGeneral.Base64Encoder(oAttributeMapping.ColumnName + "=" + gValue);
                    }
                    iYindex += 1;
                }

                _WXF.PK_DATA = P_DATA;
                // Commits the row built since AddNew, key string included.
                _WXF.Update();
                qrRows.MoveNext();
            }
            // The reader is closed only after the last row. An exception inside the loop would
            // leave it open.
            qrRows.Close();

            _Entity.Wxf = _WXF;
            return _Entity;
        }

        /// <summary>
        /// Navigation is chosen by UDEF_CODE, and at most Top rows are fetched. Only the first row
        /// is copied into the entity.
        /// </summary>
        public UID02604AE Retrieves(XEventArgs objEventArgs, UID02604AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02604A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02604A", "NotAccessRight", ""));
                return _Entity;
            }

            CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(ZUPRGHDMEntity));
            objRetrieveEntity.Top = objEventArgs.Top;
            objCondition = objRetrieveEntity.NewCondition();
            // When true, FIRST means the lowest UID_CODE and NEXT moves upward. When false, both
            // run the other way.
            Boolean bAS_ASC = _Setting.getBoolean("ZZOrderByAsc", "YES");
            string[] oaCName;

            String LOOKUP_COLUMN_NAME;
            String LOOKUP_DATA;
            Condition objxCondition;

            switch (objEventArgs.UDEF_CODE)
            {
                case "FIRST":
                    objRetrieveEntity.OrderBy("UID_CODE", bAS_ASC);
                    break;
                case "LAST":
                    // Reversing the order puts the last record first, so the first row is the one
                    // wanted.
                    objRetrieveEntity.OrderBy("UID_CODE", !bAS_ASC);
                    break;
                case "NEXT":
                    // The starting point is P_DATA when it is set, otherwise UID_CODE. Ascending
                    // from code "B", the rows above "B" are sorted ascending, and the first of
                    // them is the next record.
                    if (_Entity.P_DATA == "")
                    {
                        if (bAS_ASC)
                        {
                            objCondition.GreaterThan("UID_CODE", _Entity.UID_CODE);
                        }
                        else
                        {
                            objCondition.LessThan("UID_CODE", _Entity.UID_CODE);
                        }
                    }
                    else
                    {
                        if (bAS_ASC)
                        {
                            objCondition.GreaterThan("UID_CODE", _Entity.P_DATA);
                        }
                        else
                        {
                            objCondition.LessThan("UID_CODE", _Entity.P_DATA);
                        }
                    }
                    objRetrieveEntity.OrderBy("UID_CODE", bAS_ASC);
                    break;
                case "PREV":
                    // Both branches reverse the order. Ascending from code "B", the rows below "B"
                    // are sorted descending, so the first row is the one just before "B".
                    if (bAS_ASC)
                    {
                        objCondition.LessThan("UID_CODE", _Entity.UID_CODE);
                        objRetrieveEntity.OrderBy("UID_CODE", !bAS_ASC);
                    }
                    else
                    {
                        objCondition.GreaterThan("UID_CODE", _Entity.UID_CODE);
                        objRetrieveEntity.OrderBy("UID_CODE", !bAS_ASC);
                    }
                    break;
                case "CANCEL":
                    // No condition is added, so the first record in the configured order comes
                    // back.
                    objRetrieveEntity.OrderBy("UID_CODE", bAS_ASC);
                    break;
                case "LOOKUP":
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);

                    LOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    LOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];

                    // The trailing ";" makes Split always end with an empty element. Each name is
                    // used only if it is empty or is a public property of ZUPRGHDMEntity, bare or
                    // qualified as "ZUPRGHDM.NAME", matched without regard to case, which keeps
                    // free text out of the column names.
                    LOOKUP_COLUMN_NAME += ";";
                    // "ABBR_NAME;X" splits into ABBR_NAME, X and "". X is dropped unless it is a
                    // property, and the trailing "" still reaches Expression.
                    oaCName = LOOKUP_COLUMN_NAME.Split(';');

                    int iaCName = 0;
                    while (iaCName < oaCName.Length)
                    {
                        String COLUMN_NAME = oaCName[iaCName];
                        if (COLUMN_NAME == "" || IsLookupColumn(COLUMN_NAME))
                        {
                            // When the event data holds more than one entry, each accepted column
                            // gets its own nested condition. Otherwise the expression is added
                            // straight to the main condition.
                            if (objEventArgs.Data.Count > 1)
                            {
                                objxCondition = objCondition.NewCondition();
                                objxCondition.Expression(COLUMN_NAME, LOOKUP_DATA);
                            }
                            else
                            {
                                objCondition.Expression(COLUMN_NAME, LOOKUP_DATA);
                            }
                        }

                        iaCName = iaCName + 1;
                    }

                    objRetrieveEntity.OrderBy("UID_CODE", bAS_ASC);
                    break;

                case "ACTIVETAB":
                    // An empty code adds no condition, so the whole table is read in the
                    // configured order.
                    if (_Entity.UID_CODE != "")
                    {
                        objCondition.Equals("UID_CODE", _Entity.UID_CODE);
                    }

                    objRetrieveEntity.OrderBy("UID_CODE", bAS_ASC);
                    break;

                default:
                    // Same rule as ACTIVETAB: an exact match when a code is given, otherwise every
                    // row in the configured order.
                    if (_Entity.UID_CODE != "")
                    {
                        objCondition.Equals("UID_CODE", _Entity.UID_CODE);
                    }


                    objRetrieveEntity.OrderBy("UID_CODE", bAS_ASC);
                    break;
            }

            // Added after the navigation conditions for every case, so browsing only passes over
            // rows the user may see.
            _DataPermission.AccessCondition(objCondition);
            List<ZUPRGHDMEntity> _Container_ZUPRGHDMEntity = Trans.RetrieveEntitys<ZUPRGHDMEntity>(objRetrieveEntity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...[" + _Container_ZUPRGHDMEntity.Count);
            // An empty result for NEXT, PREV, FIRST or LAST returns at once with DataEOF, DataBOF
            // or DataBlank.
            if (_Container_ZUPRGHDMEntity.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataEOF", "DataEOF"));
                return _Entity;
            }
            else if (_Container_ZUPRGHDMEntity.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataBOF", "DataBOF"));
                return _Entity;
            }
            else if (_Container_ZUPRGHDMEntity.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataBlank", "DataBlank"));
                return _Entity;
            }

            // An empty LOOKUP leaves the entity unchanged and without status. An empty ACTIVETAB
            // returns right away. An empty CANCEL still marks the entity Verified.
            if (_Container_ZUPRGHDMEntity.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
            }
            else if (_Container_ZUPRGHDMEntity.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
            {
                return _Entity;
            }
            else if (_Container_ZUPRGHDMEntity.Count == 0)
            {
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
            }
            else
            {
                ZUPRGHDMEntity _ZUPRGHDMEntity = _Container_ZUPRGHDMEntity[0];
                // Sets the static trace flag every time a row is found. Nothing in this class sets
                // it back.
                ZZTrace.IXLELIN_DEBUG_LOG = true;

                _Entity.UID_CODE = _ZUPRGHDMEntity.UID_CODE;

                

                _Entity.ABBR_NAME = _ZUPRGHDMEntity.ABBR_NAME;
                _Entity.ACTIVE_BIT = _ZUPRGHDMEntity.ACTIVE_BIT;

                // Audit dates are turned into strings for the entity. The audit users and the six
                // security codes are copied as they are.
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(_ZUPRGHDMEntity.ZADD_DATE);
                _Entity.UZADD_USER = _ZUPRGHDMEntity.ZADD_USER;
                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_ZUPRGHDMEntity.ZCHG_DATE);
                _Entity.UZCHG_USER = _ZUPRGHDMEntity.ZCHG_USER;
                _Entity.USECURITY_CODE1 = _ZUPRGHDMEntity.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2 = _ZUPRGHDMEntity.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3 = _ZUPRGHDMEntity.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4 = _ZUPRGHDMEntity.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5 = _ZUPRGHDMEntity.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6 = _ZUPRGHDMEntity.ZSECURITY_CODE6;

                _Entity.DATA_STATUS_CODE = "Verified";
            }

            return _Entity;
        }

        public UID02604AE AddNew(UID02604AE _Entity)
        {
            // A failed right check returns before ATVT_CODE is set or Verify runs.
            if (!_DocsPermission.AccessRight("UID02604A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02604A", "NotAddnewRight", ""));
                return _Entity;
            }
            // Verify reads this value to decide whether to skip its lookup.
            _Entity.ATVT_CODE = "ADDNEW";
            // Verify runs first, so an empty code is reported before the duplicate check below.
            // While adding, Verify does not look the code up.
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            ZUPRGHDMEntity objEntity = new ZUPRGHDMEntity();
            ZZHDKeyLib objZZHDKeyLib = new ZZHDKeyLib();
            objZZHDKeyLib.Trans = Trans;

            objEntity.UID_CODE = _Entity.UID_CODE;
            // Loads by the key set on objEntity. The duplicate check goes by key alone, without
            // the access condition that Verify uses.
            Trans.RetrieveEntity(objEntity);

            // Verified means a row with this code already exists, so the add stops with DataExist.
            if (objEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataExist", _Entity.UID_CODE));
                return _Entity;
            }

            objEntity.ZADD_DATE = DateTime.Now;
            objEntity.ZADD_USER = ZZLOGON_ID;
            _DataPermission.TABLE_NAME = "ZUPRGHDM";
            // Reloads the access data so that ACCESS_AUTH matches ZUPRGHDM before the security
            // codes are read from it.
            _DataPermission.DataAccessRight();
            objEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            objEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            objEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            objEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            objEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            objEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            objEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

            _Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
            _Entity.UZADD_USER = objEntity.ZADD_USER;
            // Nothing here sets ZCHG_DATE or ZCHG_USER, so the entity gets whatever values the new
            // object holds.
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = objEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;

            // The editable fields are copied last, just before the save.
            objEntity.UID_CODE = _Entity.UID_CODE;
            objEntity.ABBR_NAME = _Entity.ABBR_NAME;
            objEntity.ACTIVE_BIT = _Entity.ACTIVE_BIT;
            
            Trans.SaveChanges(objEntity);
            // Verified is set only once SaveChanges has returned.
            _Entity.DATA_STATUS_CODE = "Verified";

            return _Entity;
        }

        public UID02604AE Update(UID02604AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02604A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02604A", "NotUpdateRight", ""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "UPDATE";
            // Verify then trims the code, reports an empty code and checks that the row exists
            // under the access condition. Any exception ends the update.
            if (_Entity.UID_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataMiss", ""));
            }
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            objRetrieveEntity = new CriteriaRetrieve(typeof(ZUPRGHDMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("UID_CODE", _Entity.UID_CODE);
            // Uses the update restriction rather than the access restriction. A row the user may
            // see but not change cannot be found here and ends as DataNotFd.
            _DataPermission.UpdateCondition(objCondition);

            EntityObject objEntity = Trans.RetrieveEntity(objRetrieveEntity);

            // A null result and a row that is not Verified are both reported as DataNotFd.
            if (objEntity != null)
            {
                ZUPRGHDMEntity objZUPRGHDMEntity = (ZUPRGHDMEntity)objEntity;
                if (objZUPRGHDMEntity.Verified)
                {
                    objZUPRGHDMEntity.ZCHG_DATE = DateTime.Now;
                    objZUPRGHDMEntity.ZCHG_USER = ZZLOGON_ID;

                    // Written with the code used in the match, so the key value does not change.
                    objZUPRGHDMEntity.UID_CODE = _Entity.UID_CODE;
                    objZUPRGHDMEntity.ABBR_NAME = _Entity.ABBR_NAME;
                    objZUPRGHDMEntity.ACTIVE_BIT = _Entity.ACTIVE_BIT;
                    Trans.SaveChanges(objZUPRGHDMEntity);

                    // Echoes the stored audit and security values back after the save, including
                    // the new change stamp.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(objZUPRGHDMEntity.ZADD_DATE);
                    _Entity.UZADD_USER = objZUPRGHDMEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objZUPRGHDMEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = objZUPRGHDMEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = objZUPRGHDMEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = objZUPRGHDMEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = objZUPRGHDMEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = objZUPRGHDMEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = objZUPRGHDMEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = objZUPRGHDMEntity.ZSECURITY_CODE6;
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", ""));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", ""));
            }
            return _Entity;


        }

        public UID02604AE Delete(UID02604AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02604A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02604A", "NotDeleteRight", ""));
                return _Entity;
            }
            // Delete does not call Verify, so the code is not trimmed, and " A1 " is searched as
            // it stands.
            _Entity.ATVT_CODE = "DELETE";
            if (_Entity.UID_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataMiss", ""));
                return _Entity;
            }

            objRetrieveEntity = new CriteriaRetrieve(typeof(ZUPRGHDMEntity));
            objCondition = objRetrieveEntity.NewCondition();
            objCondition.Equals("UID_CODE", _Entity.UID_CODE);
            // Rows outside the user's delete restriction cannot be found, and end as DataNotFd.
            _DataPermission.DeleteCondition(objCondition);

            EntityObject objEntity = Trans.RetrieveEntity(objRetrieveEntity);

            if (objEntity != null)
            {
                if (objEntity.Verified)
                {
                    // A successful delete adds no exception and leaves DATA_STATUS_CODE unchanged.
                    Trans.DeleteEntity(objEntity);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", ""));
            }
            return _Entity;


        }


        public UID02604AE UserDefine(XEventArgs objEventArgs, UID02604AE _Entity)
        {
            // Returns the entity untouched for every event.
            return _Entity;
        }

        /// <summary>
        /// A property of ZUPRGHDMEntity, bare or qualified by the table: "ZUPRGHDM.UID_CODE".
        /// </summary>
        private static bool IsLookupColumn(string columnName)
        {
            // 9 is the length of "ZUPRGHDM.", so "zuprghdm.ABBR_NAME" becomes "ABBR_NAME". The
            // prefix test ignores case.
            if (columnName.StartsWith("ZUPRGHDM.", StringComparison.OrdinalIgnoreCase)) columnName = columnName.Substring(9);
            // Only public instance properties count, and case is ignored, so "abbr_name" is
            // accepted. GetProperty returns null when nothing matches.
            return typeof(ZUPRGHDMEntity).GetProperty(columnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null;
        }

    }
}
