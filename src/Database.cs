/*
 * Keeps one SQLite database file in the executable's folder and runs every read and write against
 * it. The static constructor builds connectionString and file from Application.StartupPath and
 * entries of Protection.StringTable. Each static method then opens its own short-lived
 * SQLiteConnection from connectionString, runs one command and closes it, so no connection is
 * shared between calls. createDatabase makes the file, and createTableParameterTbl and
 * createTableDQRTbl add a table only when checkTableIsExist reports it missing. InsertParam seeds
 * key/value rows, and Select, ExecuteSql, ExecuteSqlQuietly and InsertDQRTbl read and write rows.
 * Errors caught inside each method are written through Writer.Write or dropped, and reach the
 * caller only as an empty table, false, -12 or -1.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace QrDisplayTray
{
    /// <summary>
    /// All working members are static and share only connectionString and file, which the static
    /// constructor sets once. Because no connection is held between calls, each call pays for its
    /// own open and close and sees the database as it is at that moment.
    /// </summary>
    public class Database
    {
        /// <summary>
        /// The class has no instance fields, so this constructor sets no state; it only calls
        /// Protection.Runtime.Initialize.
        /// </summary>
        public Database()
        {
            Protection.Runtime.Initialize();
        }

        /// <summary>
        /// Runs once, before the first use of any static member, so connectionString and file are
        /// filled in before any method below reads them.
        /// </summary>
        static Database()
        {
            // Placed before the StringTable lookups in this constructor, so it runs before any
            // string in the class is fetched.
            Protection.Runtime.Initialize();
            // Application.StartupPath is the folder of the executable, not the current working
            // directory, so the database location follows the program wherever it is installed or
            // started from.
            connectionString = Protection.StringTable.Get(6892) + Application.StartupPath + Protection.StringTable.Get(6920);
            // StartupPath has no trailing separator, so any path separator must come from the
            // table string appended to it.
            file = Application.StartupPath + Protection.StringTable.Get(7036);
        }

        /// <summary>
        /// Every method that opens a connection reads this field at call time; it is public and
        /// writable, so assigning it elsewhere redirects all later calls to another database.
        /// </summary>
        public static string connectionString;

        /// <summary>
        /// Full path under StartupPath, set once by the static constructor.
        /// </summary>
        public static string file;


        /// <summary>
        /// Creates the database file only when the path built from StartupPath and string 456 does
        /// not exist yet, so an existing file and its data stay in place. Any exception, for
        /// example from a folder the process may not write to, is logged with prefix string 490 and
        /// swallowed. The caller therefore can't tell from this call whether the file exists
        /// afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void createDatabase()
        {
            try
            {
                // The == true comparison together with the false test below amounts to a plain
                // "file is missing" check.
                bool boolean = File.Exists(Application.StartupPath + Protection.StringTable.Get(456)) == true;
                if (boolean == false)
                {
                    // SQLiteConnection.CreateFile makes an empty file and replaces one that is
                    // already there, which is why the existence check has to come first.
                    SQLiteConnection.CreateFile(Application.StartupPath + Protection.StringTable.Get(456));
                }
            }
            catch (Exception ex)
            {
                // The log call has its own try, so a failing writer cannot turn an error that was
                // already handled into an unhandled one; every method below guards its log call
                // the same way.
                try
                {
                    // The entry is a blank line, the timestamp, a newline, a per-method prefix
                    // string, the message, and then the exception type and stack trace on their
                    // own lines. If building it throws, for example on a null StackTrace, the
                    // whole entry is lost without notice.
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(490),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds a scalar query by placing dbName between strings 544 and 676 and treats any count
        /// above zero as present. dbName goes into the SQL text directly rather than as a bound
        /// parameter, so it must be passed exactly as that query expects. On an error the method
        /// returns whatever count it had read, which is 0 and so false when the query itself
        /// failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool checkTableIsExist(string dbName)
        {
            // The connection is created outside the try, so an exception from this constructor,
            // such as one caused by a malformed connection string, reaches the caller instead of
            // the log.
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);

            // Starts at 0 so that the catch path reports false when the query never produced a
            // count.
            int num = 0;
            try
            {
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(Protection.StringTable.Get(544) + dbName + Protection.StringTable.Get(676), sqliteConnection))
                {
                    sqliteConnection.Open();
                    // Convert.ToInt32 turns the scalar, which SQLite returns as a 64-bit integer
                    // for a count, into an int; a null result becomes 0 and so reads as a missing
                    // table.
                    num = Convert.ToInt32(sqliteCommand.ExecuteScalar());
                    sqliteConnection.Close();
                    // Returning inside the using block still disposes the command, and the
                    // connection has already been closed on the line above.
                    return num > 0;
                }
            }
            catch (Exception ex)
            {
                // Logged with prefix 682 and guarded like the log call in createDatabase.
                try
                {
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(682),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
                // Closes again for failures that happened between Open and Close; this call has
                // its own try because the connection may be in any state here.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
                // If ExecuteScalar gave 1 and only the Close above threw, num already holds 1, so
                // this path still returns true.
                return num > 0;
            }
        }

        /// <summary>
        /// Runs sql exactly as given, with no parameters, and fills a new DataTable through
        /// SQLiteDataAdapter. A failed query is logged with prefix 742 and still returns the table,
        /// so an empty result does not by itself mean the query succeeded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTable Select(string sql)
        {
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
            // Created before the try so that it can be returned at the end of the method on every
            // path.
            DataTable dataTable = new DataTable();
            try
            {
                // ToString on a string gives the same text; a null sql throws here, inside the
                // try, and is logged instead of reaching the caller.
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(sql.ToString(), sqliteConnection))
                {
                    sqliteConnection.Open();
                    // The connection is already open, so Fill uses it and leaves it open, which is
                    // why an explicit Close follows. Fill adds the result's columns and rows to
                    // dataTable.
                    new SQLiteDataAdapter
                    {
                        SelectCommand = sqliteCommand,
                    }.Fill(dataTable);
                    // Closes on success; the finally below closes once more.
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(742),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
                // Closes a connection that may have been left open when Open or Fill threw.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on every path, so after a failure Close is called twice; calling Close on a
                // connection that is already closed is allowed, and each call is wrapped anyway.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
            }
            // Reached after both success and failure, with the table in whatever state Fill left
            // it.
            return dataTable;
        }

        /// <summary>
        /// Runs a statement with no parameters and drops the affected-row count. Errors are logged
        /// with prefix 780, the same prefix the three-argument overload uses, and the caller gets
        /// no signal that the statement failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ExecuteSql(string sql)
        {
            // As in the other methods, only the code after this line is covered by the try.
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
            try
            {
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(sql.ToString(), sqliteConnection))
                {
                    sqliteConnection.Open();
                    // The number of affected rows is discarded; the three-argument overload is the
                    // one that returns it.
                    sqliteCommand.ExecuteNonQuery();
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(780),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
                // Closes a connection that ExecuteNonQuery may have left open when it threw.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs the statement in sql with two string parameters bound from key and value, and returns
        /// the number of affected rows, or -12 if anything throws. Each argument must be non-null,
        /// because ToString is called on it inside the try and a null ends up in the -12 path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ExecuteSql(string sql, string key, string value)
        {
            int num = 0;
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
            try
            {
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(sql.ToString(), sqliteConnection))
                {
                    sqliteConnection.Open();
                    // The first bound value is lower-cased here but not in ExecuteSqlQuietly, so lookups
                    // made through this overload only match stored keys that were saved in lower
                    // case.
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(820), DbType.String).Value = key.ToString().ToLower();
                    // The second bound value goes in exactly as given, with no change of case.
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(830), DbType.String).Value = value.ToString();
                    // ExecuteNonQuery gives the number of rows changed, for example 1 after
                    // inserting one row and 0 after an update whose condition matched nothing. A
                    // result of 0 is still a success and differs from the -12 failure code.
                    num = sqliteCommand.ExecuteNonQuery();
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // Shares prefix 780 with the one-argument ExecuteSql, so a log entry by itself
                // doesn't show which overload failed.
                try
                {
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(780),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
                // Closes a connection that may still be open when the statement or a parameter
                // step threw.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
                // Callers can test for -12 to tell a failure from a successful statement that
                // changed no rows.
                return -12;
            }
            return num;
        }

        /// <summary>
        /// Same as the three-argument ExecuteSql, except that key is bound exactly as given and a
        /// failure is not written to the log. It only closes the connection and returns -12, so
        /// seeding errors leave no trace.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ExecuteSqlQuietly(string sql, string key, string value)
        {
            int num = 0;
            // This constructor call sits outside the try, so it is the one step here whose
            // exception can still reach the caller; the try around each call in InsertParam
            // catches that case.
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
            try
            {
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(sql.ToString(), sqliteConnection))
                {
                    sqliteConnection.Open();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(820), DbType.String).Value = key.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(830), DbType.String).Value = value.ToString();
                    // The count is handed back to InsertParam, which ignores it.
                    num = sqliteCommand.ExecuteNonQuery();
                    sqliteConnection.Close();
                }
            }
            catch (Exception)
            {
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
                // -12 matches the failure code of the three-argument ExecuteSql, so callers can treat
                // both methods the same way.
                return -12;
            }
            return num;
        }

        /// <summary>
        /// Seeds rows by running statement 840 once for each key/value pair taken from the string
        /// table, each time through ExecuteSqlQuietly, so nothing is logged. Several keys share the
        /// same value entry, such as 1154, 1836 and 2188, and some receive an empty string, which
        /// is bound as empty text rather than NULL. Return codes are ignored, so a pair that fails
        /// for any reason is skipped without notice while the remaining pairs still run. Whether a
        /// second run adds, replaces or rejects rows depends on statement 840.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InsertParam()
        {
            // Each call has its own try, so an exception escaping one call, such as one from the
            // connection constructor in ExecuteSqlQuietly, cannot stop the calls that follow.
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(992), Protection.StringTable.Get(1030));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1038), Protection.StringTable.Get(1100));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1106), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1168), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1210), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1258), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1306), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1348), Protection.StringTable.Get(1378));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1390), Protection.StringTable.Get(1438));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1450), Protection.StringTable.Get(1480));
            }
            catch
            {
            }
            try
            {
                // An empty value is allowed because ExecuteSqlQuietly calls ToString on it, which
                // works for "" but would throw for null and return -12.
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1492), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1510), Protection.StringTable.Get(1530));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1546), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1564), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1582), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1594), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1614), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1634), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1662), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1690), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1712), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1722), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1760), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1806), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1842), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1882), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1920), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1954), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(1994), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2034), Protection.StringTable.Get(1836));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2070), Protection.StringTable.Get(2084));
            }
            catch
            {
            }
            try
            {
                // Value entry 1030 also goes to the first pair, so these two keys start with the
                // same value; each shared entry is fetched again from the string table on every
                // call.
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2096), Protection.StringTable.Get(1030));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2120), Protection.StringTable.Get(2136));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2142), Protection.StringTable.Get(2136));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2158), Protection.StringTable.Get(2188));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2196), Protection.StringTable.Get(1100));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2220), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2240), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2262), Protection.StringTable.Get(2188));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2296), Protection.StringTable.Get(2188));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2328), Protection.StringTable.Get(2354));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2366), Protection.StringTable.Get(2354));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2394), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2404), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2414), Protection.StringTable.Get(2436));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2516), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2550), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2572), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2596), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2624), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2662), Protection.StringTable.Get(94));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2688), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2706), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2734), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2756), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2784), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2812), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2838), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2870), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2912), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2948), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(2990), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3032), "");
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3072), Protection.StringTable.Get(2136));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3094), Protection.StringTable.Get(3120));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3128), Protection.StringTable.Get(3154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3166), Protection.StringTable.Get(3186));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3200), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3214), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3238), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3260), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3284), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3302), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3326), Protection.StringTable.Get(2188));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3344), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3366), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3394), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3412), Protection.StringTable.Get(1154));
            }
            catch
            {
            }
            try
            {
                // Last pair; the method ends without reporting how many of the pairs were written.
                ExecuteSqlQuietly(Protection.StringTable.Get(840), Protection.StringTable.Get(3434), Protection.StringTable.Get(3446));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs query s with two bound string parameters, named by strings 3464 and 820, taking
        /// their values from s1 and s2 in that order, and returns the filled DataTable. Error
        /// handling and the log prefix 742 match the one-argument Select, so a log entry doesn't
        /// show which overload failed. s2 is bound without the lower-casing that the three-argument
        /// ExecuteSql applies to its key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTable Select(string s, string s1, string s2)
        {
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
            DataTable dataTable = new DataTable();
            try
            {
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(s.ToString(), sqliteConnection))
                {
                    // Parameters are added here before Open, while other methods add them after
                    // it; either order works, because values are bound when the command executes.
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(3464), DbType.String).Value = s1.ToString();
                    // The parameter from string 820 is also used by ExecuteSql and ExecuteSqlQuietly, so
                    // statements passed to any of them must use that same placeholder name.
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(820), DbType.String).Value = s2.ToString();
                    sqliteConnection.Open();
                    new SQLiteDataAdapter
                    {
                        SelectCommand = sqliteCommand,
                    }.Fill(dataTable);
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(742),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
                // Closes a connection that may have been left open when Fill threw.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on every path, as in the one-argument Select; the second Close after a
                // failure is allowed.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
            }
            // Returned on both paths, so an empty table can mean either no matching rows or a
            // logged failure.
            return dataTable;
        }

        /// <summary>
        /// Creates the table named by string 3472 by running statement 3500, but only when
        /// checkTableIsExist reports it missing. checkTableIsExist also returns false after its own
        /// errors, so a failed check leads to a create attempt. If the table is in fact present,
        /// that attempt is logged with prefix 3732 unless the statement accepts an existing table.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void createTableParameterTbl()
        {
            // checkTableIsExist runs outside this method's try, so an exception from its
            // connection constructor reaches the caller.
            bool flag = !checkTableIsExist(Protection.StringTable.Get(3472));
            if (flag)
            {
                // A connection is made only when the table is missing, so when the table exists
                // the method costs just the one check query.
                SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
                try
                {
                    using (SQLiteCommand sqliteCommand = new SQLiteCommand(Protection.StringTable.Get(3500), sqliteConnection))
                    {
                        sqliteConnection.Open();
                        sqliteCommand.ExecuteNonQuery();
                        sqliteConnection.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Prefix 3732 is shared with createTableDQRTbl, so the log entry alone doesn't
                    // say which table failed.
                    try
                    {
                        Writer.Write(string.Concat(new object[]
                        {
                            Environment.NewLine,
                            DateTime.Now,
                            Environment.NewLine,
                            Protection.StringTable.Get(3732),
                            ex.Message.ToString(),
                            Environment.NewLine,
                            ex.GetType(),
                            Environment.NewLine,
                            ex.StackTrace.ToString(),
                        }));
                    }
                    catch
                    {
                    }
                    try
                    {
                        sqliteConnection.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one record by binding all 26 arguments as string parameters to statement 3804,
        /// and returns the count from ExecuteNonQuery, or -1 after any failure. Sizes, positions
        /// and other numeric-looking arguments are also passed and bound as text with
        /// DbType.String. Every argument must be non-null because ToString is called on each one; a
        /// null lands in the catch and gives -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int InsertDQRTbl(string createDate, string categoryName, string dqrName, string qr, string imageWidth, string imageHeight, string center, string imagePositionX, string imagePositionY, string displayText, string fontFamily, string fontColor, string fontSize, string textPositionX, string textPositionY, string imageName, string fileName, string filePath, string extraField, string extraField1, string extraField2, string extraField3, string extraField4, string extraField5, string extraField6, string extraField7)
        {
            // Created outside the try, so an exception from this constructor goes to the caller
            // instead of returning -1.
            SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
            try
            {
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(Protection.StringTable.Get(3804), sqliteConnection))
                {
                    sqliteConnection.Open();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5070), DbType.String).Value = createDate.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5096), DbType.String).Value = categoryName.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5126), DbType.String).Value = dqrName.ToString();
                    // displayText is bound ahead of qr, out of argument order; named parameters
                    // are matched by name, so the order of these Add calls does not change the
                    // result.
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5146), DbType.String).Value = displayText.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5174), DbType.String).Value = qr.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5184), DbType.String).Value = imageWidth.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5210), DbType.String).Value = imageHeight.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5238), DbType.String).Value = center.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5256), DbType.String).Value = imagePositionX.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5290), DbType.String).Value = imagePositionY.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5324), DbType.String).Value = fontFamily.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5350), DbType.String).Value = fontColor.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5374), DbType.String).Value = fontSize.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5396), DbType.String).Value = textPositionX.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5428), DbType.String).Value = textPositionY.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5460), DbType.String).Value = imageName.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5484), DbType.String).Value = fileName.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5506), DbType.String).Value = filePath.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5528), DbType.String).Value = extraField.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5554), DbType.String).Value = extraField1.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5582), DbType.String).Value = extraField2.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5610), DbType.String).Value = extraField3.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5638), DbType.String).Value = extraField4.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5666), DbType.String).Value = extraField5.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5694), DbType.String).Value = extraField6.ToString();
                    sqliteCommand.Parameters.Add(Protection.StringTable.Get(5722), DbType.String).Value = extraField7.ToString();
                    // The count is kept in a local so the connection can be closed before the
                    // value is returned.
                    int result = sqliteCommand.ExecuteNonQuery();
                    sqliteConnection.Close();
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Here the connection is closed before logging, the reverse of the other methods'
                // order; both steps are wrapped, so neither can prevent the other.
                try
                {
                    sqliteConnection.Close();
                }
                catch
                {
                }
                try
                {
                    // Logged with prefix 5750, so failures from this method can be picked out in
                    // the log.
                    Writer.Write(string.Concat(new object[]
                    {
                        Environment.NewLine,
                        DateTime.Now,
                        Environment.NewLine,
                        Protection.StringTable.Get(5750),
                        ex.Message.ToString(),
                        Environment.NewLine,
                        ex.GetType(),
                        Environment.NewLine,
                        ex.StackTrace.ToString(),
                    }));
                }
                catch
                {
                }
                // -1 is this method's failure code, which differs from the -12 used by ExecuteSql and
                // ExecuteSqlQuietly.
                return -1;
            }
        }

        /// <summary>
        /// Follows the same check-then-create flow as createTableParameterTbl, this time for the
        /// table named by string 5804 and statement 5820. It logs with the same prefix 3732, so a
        /// log entry doesn't show which of the two tables failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void createTableDQRTbl()
        {
            // A failed check also returns false, so this method then tries to create the table
            // anyway.
            bool flag = !checkTableIsExist(Protection.StringTable.Get(5804));
            if (flag)
            {
                SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString);
                try
                {
                    using (SQLiteCommand sqliteCommand = new SQLiteCommand(Protection.StringTable.Get(5820), sqliteConnection))
                    {
                        // The connection is opened only inside the using block, after the check
                        // above has closed its own connection.
                        sqliteConnection.Open();
                        sqliteCommand.ExecuteNonQuery();
                        sqliteConnection.Close();
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        Writer.Write(string.Concat(new object[]
                        {
                            Environment.NewLine,
                            DateTime.Now,
                            Environment.NewLine,
                            Protection.StringTable.Get(3732),
                            ex.Message.ToString(),
                            Environment.NewLine,
                            ex.GetType(),
                            Environment.NewLine,
                            ex.StackTrace.ToString(),
                        }));
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Closes a connection that may still be open when the create statement
                        // threw.
                        sqliteConnection.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
