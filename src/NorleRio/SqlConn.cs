/*
 * Wraps one ODBC connection, its optional transaction and the SqlStmt objects registered against
 * it, and reads table, column and index metadata from it. dbConnect works out the connection
 * string from a named connectionStrings entry, or from the raw ConfigStr when that text looks like
 * a connection string, and buildConnStr then appends a user and a decrypted password taken from
 * appSettings. Metadata calls go through GetRestrictions, which fills SchemaGet from the driver's
 * "Restrictions" collection the first time it is needed, so that a table or owner name lands in
 * the slot the driver expects. GetSchema falls back to INFORMATION_SCHEMA queries when the driver
 * returns no rows, and checkIndex uses those index rows to score each index against a wanted field
 * list. Close commits any transaction, closes the registered statements and then disposes the
 * connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;
namespace NorleRio
{
    public class SqlConn
    {
        /// <summary>
        /// Holds one metadata collection name, lower-cased, and its restriction array. Each
        /// matching restriction row appends RestrictionNumber-1 nulls and then its own name, so the
        /// name sits at its 1-based position when it is the only match.
        /// </summary>
        private class schemaLayout
        {
            public string schemaName;
            public ArrayList Restrictions;
        }
        
        /// <summary>
        /// These are appSettings keys read by buildConnStr. This one holds a template whose first
        /// two ';'-separated parts give the user and password key names. The next two keys hold the
        /// user value and the encoded password.
        /// </summary>
        public const string USER_PASS_APP_KEY = "myExtraSettings";
        public const string USER_APP_KEY = "Cypher";
        public const string PASS_APP_KEY = "CypherData";

        /// <summary>
        /// Stays empty until the first GetRestrictions call, which fills it through
        /// SetupRestrictions. It is rebuilt only when SetupRestrictions runs again.
        /// </summary>
        private List<schemaLayout> SchemaGet = new List<schemaLayout>();
        private OdbcConnection connDb = null;
        private OdbcTransaction trans = null;
        /// <summary>
        /// Holds the resolved connection string once dbConnect has built a connection, and
        /// getConnKey parses it. It stays empty when the instance wraps an existing OdbcConnection.
        /// </summary>
        public string ConnectionData = string.Empty;
        public int defTimeOut = 120;
        public int maxErrMess = -1;
        public string LastError = String.Empty;
        public bool ignoreDupErr;
        public string ConfigStr = string.Empty;
        /// <summary>
        /// Freed slots are set to null rather than removed, so AddStmt can reuse them and Close
        /// skips them.
        /// </summary>
        private List<SqlStmt> stmts = new List<SqlStmt>();

        /// <summary>
        /// Holds a connectionStrings entry name or a raw connection string. Nothing is opened until
        /// dbConnect runs.
        /// </summary>
        public SqlConn(string connStr)
        {
            this.ConfigStr = connStr;
        }

        public SqlConn()
        {
        }

        /// <summary>
        /// connDb is assigned before Open is called, so a failed Open leaves a non-null closed
        /// connection here. The next dbConnect then reopens that object without working out the
        /// string again.
        /// </summary>
        public OdbcConnection dbConnection
        {
            get { return connDb; }
        }

        /// <summary>
        /// EndTransaction runs first, so a transaction that is already open gets committed rather
        /// than nested. If connDb is null, or BeginTransaction throws, the exception is swallowed,
        /// trans stays null and InTransaction reports false.
        /// </summary>
        public void StartTransaction()
        {
            EndTransaction();
            if (connDb != null)
            {
                try
                {
                    trans = connDb.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Always commits; there is no rollback path. A failed commit puts its message in LastError
        /// and returns false. trans is disposed and cleared either way.
        /// </summary>
        public bool EndTransaction()
        {
            bool rV = true;
            if (trans != null)
            {
                try
                {
                    trans.Commit();
                }
                catch (Exception e)
                {
                    LastError = e.Message;
                    rV = false;
                }
                trans.Dispose();
                trans = null;
            }
            return rV;
        }
        public bool InTransaction() { return (trans != null); }
        public OdbcTransaction GetTransaction() { return trans; }

        /// <summary>
        /// Fills the first null slot left by RemoveStmt and appends only when there is none. Adding
        /// the same statement twice takes two slots.
        /// </summary>
        public void AddStmt(SqlStmt stmt)
        {
            bool isDone = false;
            for (int i = 0; i < stmts.Count; i++)
            {
                if (stmts[i] == null)
                {
                    stmts[i] = stmt;
                    isDone = true;
                    break;
                }
            }
            if (!isDone) stmts.Add(stmt);
        }

        /// <summary>
        /// Clears only the first slot equal to stmt and does not close the statement.
        /// </summary>
        public void RemoveStmt(SqlStmt stmt)
        {
            for (int i = 0; i < stmts.Count; i++)
            {
                if (stmts[i] == stmt)
                {
                    stmts[i] = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Matches case-insensitively, so a lookup for "IndexColumns" finds the entry stored as
        /// "indexcolumns".
        /// </summary>
        private static Predicate<schemaLayout> ByName(string name)
        {
            return (sl => string.Compare(sl.schemaName, name, true) == 0);
        }

        public static string buildExpressConn(string catalog)
        {
            string MyExpInstance=@".\SqlExpress";
            return buildExpressConn(catalog, MyExpInstance);
        }

        public static string buildExpressConn(string catalog, string instance)
        {
            // Produces an integrated-security string with {0} as the catalog and {1} as the
            // instance. For example, buildExpressConn("Shop") gives "Data
            // Source=.\SqlExpress;...;Initial Catalog=Shop;Trusted_connection=True".
            string sName = string.Format("Data Source={1};MultipleActiveResultSets=True;Persist Security Info=True;Initial Catalog={0};Trusted_connection=True", catalog, instance);
            return sName;
        }

        public static Dictionary<string, string> LoadSettings()
        {
            return LoadSettings(string.Empty);
        }

        /// <summary>
        /// An empty name reads the running application's appSettings; any other name is opened as
        /// an exe configuration file. A key that repeats overwrites the earlier value in the
        /// dictionary.
        /// </summary>
        public static Dictionary<string, string> LoadSettings(string cfgFileName)
        {
            Dictionary<string, string> dS = new Dictionary<string, string>();
            if (cfgFileName == string.Empty)
            {
                NameValueCollection appSettings = ConfigurationManager.AppSettings;
                foreach (string key in appSettings.AllKeys)
                    dS[key] = appSettings[key];
            }
            else
            {
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = cfgFileName;
                Configuration cfg = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                foreach (KeyValueConfigurationElement item in cfg.AppSettings.Settings)
                    dS[item.Key] = item.Value;
            }
            return dS;
        }

        /// <summary>
        /// Reads only the application's own appSettings. The string comes back trimmed but
        /// otherwise unchanged unless all three keys are present and the template has at least two
        /// ';'-separated parts.
        /// </summary>
        public static string buildConnStr(string cString)
        {
            string rV = cString.Trim();
            Dictionary<string, string> settingDict = LoadSettings();

            if ((settingDict.Count > 0) && settingDict.ContainsKey(USER_PASS_APP_KEY))
            {
                // For example, if myExtraSettings is "User ID=a;Password=b" and Cypher is "bob",
                // the text before each '=' gives the key names. The result is "User
                // ID=bob;Password=" followed by the decrypted CypherData value.
                string[] pwdOnly = settingDict[USER_PASS_APP_KEY].Split(';');
                if (pwdOnly.Length < 1)
                {
                    string pwdS = "User ID=;Password=";
                    pwdOnly = pwdS.Split(';');
                }
                if (pwdOnly.Length > 1)
                {
                    if (settingDict.ContainsKey(USER_APP_KEY) && settingDict.ContainsKey(PASS_APP_KEY))
                    {
                        string userPass = string.Empty;
                        string[] userOnly = pwdOnly[0].Split('=');
                        if (userOnly.Length > 0)
                        {
                            userPass = userOnly[0] + "=" + settingDict[USER_APP_KEY];
                            userOnly = pwdOnly[1].Split('=');
                            if (userOnly.Length > 0)
                            {
                                
                                userPass += ";" + userOnly[0] + "=" + myEncoder.Decrypt(settingDict[PASS_APP_KEY]);
                                // Adds a separator before the credentials. An empty rV therefore
                                // becomes ";User ID=...".
                                if (!rV.EndsWith(";"))
                                    rV += ";";

                                rV += userPass;
                            }
                        }
                    }
                }
            }

            return rV;
        }


        /// <summary>
        /// A connection string is worked out only when no connection object exists yet. A non-empty
        /// argument is looked up as a connectionStrings name; an empty one reuses ConnectionData or
        /// looks up ConfigStr. Errors go to LastError, and the return value tells whether the
        /// connection ends up Open.
        /// </summary>
        public bool dbConnect(string configString)
        {
            if (connDb == null)
            {
                try
                {
                    if (configString == string.Empty)
                    {
                        if (ConnectionData == string.Empty)
                        {
                            ConnectionData = GetConnectionString(ConfigStr);
                        }
                    }
                    else
                    {
                        ConnectionData = GetConnectionString(configString);
                    }
                    if (ConnectionData == string.Empty)
                    {
                        // If the lookup found nothing, ConfigStr is checked even when an argument
                        // was passed, and it is used as is when it contains "data source=" or
                        // "database=".
                        if (ConfigStr.ToLower().Contains("data source=") || ConfigStr.ToLower().Contains("database="))
                        {
                            ConnectionData = this.ConfigStr;
                        }
                    }
                    // buildConnStr runs each time a new connection object is created here.
                    ConnectionData = buildConnStr(ConnectionData);
                    connDb = new OdbcConnection(ConnectionData);
                    connDb.Open();
                }
                catch (Exception e)
                {
                    LastError = e.Message;
                }
            }
            else
            {
                try
                {
                    // An existing connection is reopened only when it is Closed; any other state
                    // is left as it is and decides the return value.
                    if (connDb.State == ConnectionState.Closed)
                    {
                        connDb.Open();
                    }
                }
                catch (Exception e)
                {
                    LastError = e.Message;
                }
            }
            bool rV = false;
            if (connDb != null)
            {
                rV = connDb.State == ConnectionState.Open;
            }
            return rV;
        }

        public bool dbConnect()
        {
            return dbConnect(String.Empty);
        }

        public bool Connected()
        {
            return ((connDb != null) && (connDb.State == ConnectionState.Open));
        }

        /// <summary>
        /// The transaction is committed before the statements and the connection are closed.
        /// Afterwards connDb is null, so the next dbConnect builds a fresh connection.
        /// </summary>
        public void Close()
        {
            EndTransaction();
            foreach (SqlStmt item in stmts)
            {
                if (item != null) item.Close(false);
            }
            stmts.Clear();
            if (connDb != null)
            {
                connDb.Close();
                connDb.Dispose();
                connDb = null;
            }
        }

        /// <summary>
        /// Drops everything up to the first '.' and removes square brackets. For example,
        /// "[dbo].[Orders]" gives pd=5, then "[Orders]", then "Orders". "db.dbo.T" gives "dbo.T",
        /// and a leading '.' (pd=0) is kept.
        /// </summary>
        public string FixUpTable(string tableName)
        {
            string rV = tableName;
            int pd = tableName.IndexOf(".");
            if (pd > 0)
            {
                rV = tableName.Substring(pd + 1);
            }
            rV = rV.Replace("[", "").Replace("]", "");
            return rV;
        }

        /// <summary>
        /// Needs an open connection, because dbConnection is used directly. A row counts only when
        /// its collection is tables or views with an owner or schema restriction, or columns,
        /// indexcolumns or indexes with a table-name restriction. The names are compared
        /// lower-cased against the static lists below.
        /// </summary>
        public void SetupRestrictions()
        {
            SchemaGet.Clear();
            DataTable sCollection;
            sCollection = dbConnection.GetSchema("Restrictions");
            if(sCollection!=null)
            {
                List<string> RNames = new List<string>(fRestrictionNames);
                List<string> CNames = new List<string>(fCollectionNames);
                List<string> RNames2 = new List<string>(fDetailRestrictionNames);
                List<string> CNames2 = new List<string>(fDetailCollectionNames);
                foreach(DataRow dr in sCollection.Rows)
                {
                    string cName = dr.fetch("CollectionName").ToLower();
                    // Pass 0 checks the table and view lists and pass 1 checks the detail lists.
                    // The break ends the loop after the first list that contains the collection,
                    // even when the restriction name is not accepted.
                    for (int i = 0; i < 2; i++)
                    {
                        List<string> cFind;
                        List<string> rFind;
                        if (i == 0)
                        {
                            cFind = CNames;
                            rFind = RNames;
                        }
                        else
                        {
                            cFind = CNames2;
                            rFind = RNames2;
                        }
                        if (cFind.Contains(cName))
                        {
                            string rName = dr.fetch("RestrictionName").ToLower();
                            if (rFind.Contains(rName))
                            {
                                int aAdd = SchemaGet.FindIndex(ByName(cName));
                                if(aAdd<0)
                                {
                                    schemaLayout sL = new schemaLayout();
                                    sL.schemaName = cName;
                                    sL.Restrictions = new ArrayList();
                                    SchemaGet.Add(sL);
                                    // Searching again after Add returns the index of the entry
                                    // just created.
                                    aAdd = SchemaGet.FindIndex(ByName(cName));
                                }
                                // For example, RestrictionNumber 3 for "table_name" adds two nulls
                                // and then the name, giving [null, null, "table_name"]. A second
                                // matching row for the same collection appends after these.
                                int RestrictionNumber = dr.ifetch("RestrictionNumber");
                                RestrictionNumber--;
                                for (int k = 0; k < RestrictionNumber; k++)
                                {
                                    SchemaGet[aAdd].Restrictions.Add(null);
                                }
                                SchemaGet[aAdd].Restrictions.Add(rName);
                            }
                            break;
                        }
                    }
                }
                sCollection = null;
            }
        }

        private string[] GetRestrictions(ref string sname, string rest)
        {
            string rname = string.Empty;
            return GetRestrictions(ref sname, rest, ref rname);
        }

        /// <summary>
        /// Returns a copy of the collection's restriction array with its last slot replaced by
        /// rest, and rname receives the name that was in that slot. For example, [null, null,
        /// "table_name"] with rest "Orders" gives [null, null, "Orders"] and rname "table_name". An
        /// unknown collection or an empty list gives an empty array.
        /// </summary>
        private string[] GetRestrictions(ref string sname, string rest, ref string rname) 
        {
            if (SchemaGet.Count==0)
                SetupRestrictions();

            string[] rV = new string[0];
            rname = String.Empty;
            int at = SchemaGet.FindIndex(ByName(sname));
            // When IndexColumns has no recorded restrictions, Indexes is used instead, and sname
            // is updated by ref so the caller queries that collection.
            if((at<0)&&(sname=="IndexColumns"))
            {
                sname = "Indexes";
                at = SchemaGet.FindIndex(ByName(sname));
            }
            if(at>=0)
            {
                // Works on a copy so the stored layout in SchemaGet is not overwritten.
                ArrayList aL = new ArrayList(SchemaGet[at].Restrictions);
                if (aL.Count > 0)
                {
                    rname = (aL[aL.Count - 1]).ToString();
                    aL[aL.Count - 1] = rest;
                    rV = (string[])aL.ToArray(typeof(string));
                }
            }
            return rV;
        }

        public string[] GetTableNames()
        {
            return GetTableNames(false, string.Empty, false);
        }

        public string[] GetTableNames(bool view)
        {
            return GetTableNames(view, string.Empty, false);
        }

        public string[] GetTableNames(string owner)
        {
            return GetTableNames(false, owner, false);
        }

        public string[] GetTableNames(bool view, string owner)
        {
            return GetTableNames(view, owner, false);
        }

        /// <summary>
        /// Checks only tables, not views, without an owner prefix, and ignores case.
        /// </summary>
        public bool tableExists(string tableName)
        {
            return GetTableNames().Contains(tableName,StringComparer.OrdinalIgnoreCase);
        }

        public bool indexExists(string tableName, string indexName)
        {
            return GetIndexNames(tableName).Contains(indexName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Lower-cases each index_name and keeps distinct names in the order they first appear. An
        /// empty schema table gives an empty array.
        /// </summary>
        public string[] GetIndexNames(string tableName)
        {
            List<string> rV = new List<string>();
            string iName;
            DataTable dT = this.GetSchema(tableName, true);
            foreach(DataRow dr in dT.Rows)
            {
                iName= dr.fetch("index_name").ToLower();
                if (!rV.Contains(iName))
                    rV.Add(iName);
            }
            return rV.ToArray();
        }

        /// <summary>
        /// owner goes into the collection's last restriction slot. When no restriction is recorded,
        /// or when all is true, the whole collection is fetched, so all ignores owner. A restricted
        /// query that returns no rows is repeated without restrictions, so an unknown owner lists
        /// every table. Any exception is swallowed and the names gathered so far are returned.
        /// </summary>
        public string[] GetTableNames(bool view, string owner, bool all)
        {
            List<string> tableNames = new List<string>();
            try
            {
                if (!Connected())
                {
                    dbConnect();
                }
                DataTable dT = null;
                string vL = view ? "Views" : "Tables";
                string rName = string.Empty; 
                string[] Restriction = GetRestrictions(ref vL, owner, ref rName);
                if (all || (Restriction.Length==0))
                {
                    dT = dbConnection.GetSchema(vL);
                }
                else
                {
                    dT = dbConnection.GetSchema(vL, Restriction);
                    if(dT.Rows.Count==0)
                        dT = dbConnection.GetSchema(vL);
                }
                foreach (DataRow dr in dT.Rows)
                {
                    string owned;
                    if (all)
                    {
                        // With all, the owner is read from the column named by the restriction
                        // (rName), and a non-empty value becomes a prefix such as "dbo.Orders".
                        owned = dr.sfetch(rName);
                        if (owned.Length > 0) owned += ".";
                    }
                    else
                        owned = string.Empty;
                    string valueFetch = "TABLE_NAME";
                    bool addName = true; //WHEN vL=views VALUE IS "TABLE_NAME"
                    // For tables, rows whose TABLE_TYPE is "view", compared case-insensitively,
                    // are dropped.
                    if (!view)
                    {
                        string tableType = dr.sfetch("TABLE_TYPE");
                        addName = tableType.ToLower() != "view";
                    }
                    if (addName)
                    {
                        string tName = owned + dr.sfetch(valueFetch);
                        tableNames.Add(tName);
                    }
                }
                dT = null;
            }
            catch
            {
            }
            return tableNames.ToArray();
        }

        /// <summary>
        /// Passes tableName as the third restriction and reads the second column of the first
        /// returned row. If several owners have that table, only the first row counts. An empty
        /// result gives an empty string.
        /// </summary>
        public string GetOwner(string tableName)
        {
            string rV = string.Empty;
            string[] Restriction = new string[] { null, null, tableName };
            DataTable dT = dbConnection.GetSchema("Tables", Restriction);
            if ((dT.Rows.Count > 0) && !Convert.IsDBNull(dT.Rows[0][1]))
            {
                rV = myConvert.ToString(dT.Rows[0][1]);
            }
            return rV;
        }

        public DataTable GetSchema(string tableName)
        {
            return GetSchema(tableName, false);
        }

        public string[][] GetSchemasa(string tableName)
        {
            return myConvert.DataTableToStringArray(GetSchema(tableName));
        }

        public string[][] GetSchemasa(string tableName, bool index)
        {
            return myConvert.DataTableToStringArray(GetSchema(tableName, index));
        }

        /// <summary>
        /// Scores an index's lower-cased columns (nFields, in key order) against fields. It returns
        /// 1 for the same columns in the same order, 3 for the same columns in another order, and 2
        /// when only an "id" column in the index is missing from fields; otherwise it returns 0.
        /// Any field not in the index gives 0 at once.
        /// </summary>
        private int checkFields(List<string> nFields, string[] fields)
        {
            int rV = 0;

            if (nFields.Count > 0)
            {
                bool foundNorder = true;
                int foundN = 0;
                bool foundAll = true;
                foreach (string fld in fields)
                {
                    if (nFields.Contains(fld.ToLower()))
                    {
                        // Order check: the field must equal the index column at the same position.
                        // For example, index (a,b) with fields [b,a] fails at b vs a, so the
                        // result is 3 rather than 1.
                        if ((nFields.Count() <= foundN) || (nFields[foundN] != fld.ToLower()))
                        {
                            foundNorder = false;
                        }
                        foundN++;
                    }
                    else
                    {
                        foundAll = false;
                        break;
                    }
                }

                if (foundAll)
                {
                    if (foundN == nFields.Count())
                    {
                        if (foundNorder)
                        {
                            rV = 1;
                        }
                        else
                        {
                            rV = 3;
                        }
                    }
                    else
                        if ((foundN == nFields.Count() - 1) && (nFields.Contains("id") && !fields.Contains("id")))
                        {
                            rV = 2;
                        }
                }
            }
            return rV;
        }

        public string checkIndex(string tableName, string[] fields)
        {
            int s;
            return checkIndex(tableName, fields, out s);
        }

        public string checkIndex(string tableName, string[] fields, out int idInc)
        {
            return checkIndex(tableName, fields, out idInc, String.Empty);
        }

        /// <summary>
        /// Expects rows grouped by index_name, which GetSchema sorting by INDEX_NAME gives when
        /// ORDINAL_POSITION exists. Each group is scored when the name changes. A score of 1 ends
        /// the search, and any other positive score replaces an earlier one. excludeName is
        /// compared case-insensitively, and the result is the lower-cased index name or an empty
        /// string, with idInc set to 0–3.
        /// </summary>
        public string checkIndex(string tableName, string[] fields, out int idInc, string excludeName)
        {
            idInc = 0;
            string fName = String.Empty;
            if (fields.Length > 0)
            {
                // Marker for "no group yet", so the first row starts a group without scoring an
                // empty one.
                string lName = "-=-=-";
                int fRV = 0;
                List<string> Lfields = new List<string>();
                DataTable dT = this.GetSchema(tableName,true);
                foreach (DataRow dr in dT.Rows)
                {
                    string l = dr["index_name"].ToString().ToLower();
                    if (l != lName)
                    {
                        if ((lName != "-=-=-") && ((lName != excludeName.ToLower())))
                        {
                            fRV = checkFields(Lfields, fields);
                            if (fRV > 0)
                            {

                                idInc = fRV;
                                fName = lName;
                                if (fRV == 1)
                                    break;
                            }
                        }
                        lName = l;
                        Lfields.Clear();
                    }

                    string cName = dr["column_name"].ToString().ToLower();
                    Lfields.Add(cName); 
                }
                // The last group has no following row to trigger scoring, so it is scored here.
                // Its name and score are kept only if it matches exactly or nothing matched before.
                if ((idInc != 1) && (lName != excludeName.ToLower()) )
                {
                    fRV = checkFields(Lfields, fields);
                    if (fRV > 0)
                    {
                        if ((fRV == 1) || (fName==String.Empty))
                        {
                            idInc = fRV;
                            fName = lName;
                        }
                    }
                }
            }
            
            return fName;
        }

        string GetUser()
        {
            // Returns the value of the first key in ConnectionData that matches "user id", "uid"
            // or "user".
            return getConnKey(new string[] { "user id", "uid", "user" });
        }

        public string getConnKey(string key)
        {
            return getConnKey(new string[] { key });
        }

        /// <summary>
        /// Parses ConnectionData and returns the first key, in the builder's key order, that equals
        /// any given name ignoring case. It returns empty when nothing matches or ConnectionData is
        /// empty.
        /// </summary>
        public string getConnKey(string[] keys)
        {
            DbConnectionStringBuilder stringBuilder = new DbConnectionStringBuilder();
            stringBuilder.ConnectionString = ConnectionData;
            foreach (string key in stringBuilder.Keys)
            {
                foreach (string ukey in keys)
                {
                    if (key.ToLower() == ukey.ToLower())
                    {
                        return (string)stringBuilder[key];
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// These are lower-case names SetupRestrictions accepts. The restriction names are
        /// alternative labels for the owner or schema slot of tables and views.
        /// </summary>
        private static string[] fCollectionNames = { "tables", "views" };
        private static string[] fRestrictionNames = { "owner", "table_schema", "table_schem", "databasename" };


        /// <summary>
        /// These are accepted collection names for column and index metadata. The restriction names
        /// are alternative labels for the table-name slot.
        /// </summary>
        private static string[] fDetailCollectionNames = { "columns", "indexcolumns", "indexes" };
        private static string[] fDetailRestrictionNames = { "table", "tablename", "table_name" };

        /// <summary>
        /// Tries the driver metadata first, then an INFORMATION_SCHEMA query through a temporary
        /// SqlStmt when that returns no rows. For an index lookup that is still empty, it retries
        /// "Indexes" with the table's owner. Rows are sorted by ORDINAL_POSITION when that column
        /// exists, and any failure outside the inner catches returns an empty table.
        /// </summary>
        public  DataTable GetSchema(string tableName, bool index)
        {
            DataTable dT = new DataTable();

            try
            {
                if (!Connected())
                {
                    dbConnect();
                }
                tableName = FixUpTable(tableName);
                string indexC = index ? "IndexColumns" : "Columns";
                string[] Restriction = GetRestrictions(ref indexC, tableName);
                // With no known restriction the driver query is skipped, so dT stays empty and the
                // SQL fallback below runs.
                if (Restriction.Length > 0)
                {
                    dT = dbConnection.GetSchema(indexC, Restriction);
                }
                if ((dT == null) || (dT.Rows == null) || (dT.Rows.Count == 0))
                {
                    if (dT == null)
                        dT = new DataTable();
                    SqlStmt tmpdr = new SqlStmt(this);
                    try
                    {
                        // Doubling single quotes keeps the name a single literal; for example,
                        // O'Brien becomes 'O''Brien'.
                        tmpdr.DoSQLnr(string.Format("SELECT * FROM INFORMATION_SCHEMA.{0} WHERE TABLE_NAME='{1}'", index ? "INDEXES" : "COLUMNS", tableName.Replace("'", "''")));
                        dT.BeginLoadData();
                        try
                        {
                            dT.Load(tmpdr.Reader);
                        }
                        finally
                        {
                            dT.EndLoadData();
                        }
                    }
                    catch
                    {

                    }
                    finally
                    {
                        // Runs whether or not the query or the load failed, so the temporary
                        // statement is always closed.
                        tmpdr.Close();
                        tmpdr = null;
                    }
                }
                // Needs at least two slots, because the owner goes into the one before the table
                // name. For example, [null, null, "Orders"] becomes [null, "dbo", "Orders"].
                if (index && (dT.Rows.Count == 0) && (Restriction.Length > 1))
                {
                    string owner = GetOwner(tableName);
                    if (owner.Length > 0)
                    {
                        Restriction[Restriction.Length - 2] = owner;
                        dT = dbConnection.GetSchema("Indexes", Restriction);
                    }
                }
                try
                {
                    if (dT.Columns.Contains("ORDINAL_POSITION"))
                    {
                        if (index)
                            dT.DefaultView.Sort = "INDEX_NAME,ORDINAL_POSITION";
                        else
                            dT.DefaultView.Sort = "ORDINAL_POSITION";
                        // ToTable copies the rows in sorted order. checkIndex depends on this to
                        // see each index's columns together and in key position.
                        dT = dT.DefaultView.ToTable();
                    }
                }
                catch
                {
                }
            }
            catch
            {
                dT = new DataTable();

            }
            return dT;
        }

        /// <summary>
        /// Maps lower-cased column names to lower-cased data types. A repeated column name makes
        /// Add throw; that is swallowed and the entries added so far are returned, and a schema
        /// without these columns gives an empty map.
        /// </summary>
        public Dictionary<string, string> TableLayout(string Table)
        {
            Dictionary<string, string> colList = new Dictionary<string, string>();
            DataTable dr = GetSchema(Table);
            try
            {
                foreach (DataRow rw in dr.Rows)
                {
                    colList.Add(rw["COLUMN_NAME"].ToString().ToLower(), rw["DATA_TYPE"].ToString().ToLower());
                }
            }
            catch
            {

            }
            return colList;
        }

        public string[] FieldList(string Table)
        {
            List<string> colList = new List<string>();
            DataTable dr = GetSchema(Table);
            try
            {
                foreach (DataRow rw in dr.Rows)
                {
                    colList.Add(rw["COLUMN_NAME"].ToString().ToLower());
                }
            }
            catch
            {

            }

            return colList.ToArray();
        }

        /// <summary>
        /// Compares column names case-insensitively and stops at the first match.
        /// </summary>
        public bool FieldExist(string Table, string Field)
        {
            bool rV = false;
            DataTable dr = GetSchema(Table);
            foreach (DataRow cMeta in dr.Rows)
            {
                if (cMeta.sfetch("COLUMN_NAME").ToLower() == Field.ToLower())
                {
                    rV = true;
                    break;
                }
            }
            return rV;
        }


        private string GetConnectionString()
        {
            return GetConnectionString(string.Empty);
        }

        /// <summary>
        /// A missing entry gives an empty string, which dbConnect treats as "not found".
        /// </summary>
        private string GetConnectionString(string ConnectName)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[ConnectName];
            return (cs != null) ? cs.ConnectionString : string.Empty;
        }

        /// <summary>
        /// Wraps a connection created elsewhere. ConnectionData stays empty, so getConnKey and
        /// GetUser return empty strings, and dbConnect only reopens this object when it is Closed.
        /// </summary>
        public SqlConn(OdbcConnection cDb)
        {
            connDb = cDb;
        }

    }
}
