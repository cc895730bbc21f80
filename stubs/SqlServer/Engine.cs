// The SQL Server stand-in's engine: the T-SQL that the app's gateways and its schema use, rewritten for
// SQLite (Microsoft.Data.Sqlite), which stores the data and runs it. schema.sql and sample.sql are loaded
// at start. What T-SQL does and SQLite does not is kept here: IDENTITY columns, INSERT without a column
// list, DELETE without FROM, TRUNCATE TABLE, procedures and EXEC with positional arguments, ISNULL, YEAR,
// DATEADD, DATEDIFF, GETDATE, text compared case-insensitively unless a _CS_ collation is named, and
// DATETIME columns that store any date text as a date and compare with date text as dates (collation DT).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public enum SqlType { Int, BigInt, Numeric, DateTime, Float, NVarChar }

    // One statement's outcome: its rows (when Names is set) or its row count, or the error that stopped the batch.
    public class Result
    {
        public string[] Names;
        public SqlType[] Types;
        public byte[] Scales;
        public List<object[]> Rows;
        public long Count;
        public byte Command;
        public bool InProcedure;
        public string Error;
    }

    public sealed class Engine
    {
        static readonly CultureInfo invariant = CultureInfo.InvariantCulture;
        static readonly DateTime zero = new DateTime(1900, 1, 1);
        /// <summary>
        /// The data lives in memory only, so every change is gone when the process ends and each
        /// start begins again from schema.sql and sample.sql, unlike a SQL Server database.
        /// </summary>
        readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        readonly Dictionary<string, Identity> identities = new Dictionary<string, Identity>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);

        class Identity
        {
            public string Column;
            public long Next, Increment;
        }

        class Procedure
        {
            public List<List<string>> Parameters;       // name, type, ...
            public List<List<string>> Body;
        }

        public Engine()
        {
            db.Open();
            // Text that does not read as a date is compared with a DATETIME value as plain text
            // here, where SQL Server stops with a conversion error.
            db.CreateCollation("DT", (a, b) => TryDate(a, out DateTime x) && TryDate(b, out DateTime y) ? x.CompareTo(y) : string.CompareOrdinal(a, b));
            db.CreateFunction("ident", (string table) => { Identity id = identities[table]; id.Next += id.Increment; return id.Next - id.Increment; }, false);
            db.CreateFunction("dt", (object value) => Stamp(value), true);
            db.CreateFunction("year", (object value) => Date(value)?.Year, true);
            db.CreateFunction("month", (object value) => Date(value)?.Month, true);
            db.CreateFunction("day", (object value) => Date(value)?.Day, true);
            db.CreateFunction("dateadd", (string part, long number, object value) => Stamp(Add(part, number, Date(value))), true);
            db.CreateFunction("datediff", (string part, object from, object to) => Difference(part, Date(from), Date(to)), true);
            db.CreateFunction("getdate", () => Stamp(DateTime.Now), false);
            foreach (string file in new[] { "schema.sql", "sample.sql" })
            {
                string text = new StreamReader(typeof(Engine).Assembly.GetManifestResourceStream(file)).ReadToEnd();
                foreach (string batch in Regex.Split(text, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    if (Execute(batch, new Dictionary<string, object>()).FirstOrDefault(r => r.Error != null) is Result failed)
                        throw new InvalidDataException(file + ": " + failed.Error + "\n" + batch);
            }
        }

        // Runs a batch: its statements' results, ending with the error that stopped it, if any.
        public List<Result> Execute(string sql, IDictionary<string, object> parameters)
        {
            var results = new List<Result>();
            lock (db)
            {
                try
                {
                    List<string> tokens = Tokens(sql);
                    if (tokens.Count > 2 && Upper(tokens[0]) == "CREATE" && Upper(tokens[1]).StartsWith("PROC"))
                        Define(tokens);
                    else
                        foreach (List<string> statement in Split(tokens, ";").Where(s => s.Count > 0))
                            Run(statement, parameters, results, false);
                }
                catch (Exception ex)
                {
                    // Any error ends the batch here; SQL Server goes on after statement-level
                    // errors such as a constraint violation.
                    results.Add(new Result { Error = ex is SqliteException sqlite ? sqlite.Message.Replace("SQLite Error " + sqlite.SqliteErrorCode + ": ", "") : ex.Message });
                }
            }
            return results;
        }

        void Run(List<string> statement, IDictionary<string, object> parameters, List<Result> results, bool inProcedure)
        {
            string verb = Upper(statement[0]);
            if (verb == "EXEC" || verb == "EXECUTE")
            {
                Call(statement, parameters, results);
                return;
            }
            var after = new List<string>();
            var result = new Result { InProcedure = inProcedure };
            result.Command = verb == "SELECT" ? (byte)0xC1 : verb == "INSERT" ? (byte)0xC3 : verb == "DELETE" ? (byte)0xC4 : verb == "UPDATE" ? (byte)0xC5 : (byte)0;
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = Translate(statement, after);
                foreach (KeyValuePair<string, object> parameter in parameters)
                    command.Parameters.AddWithValue(parameter.Key, Bindable(parameter.Value));
                using (SqliteDataReader reader = command.ExecuteReader())
                    if (verb == "SELECT")
                        Read(reader, result);
                    else
                        result.Count = reader.RecordsAffected;
            }
            results.Add(result);
            foreach (string sql in after)
                using (SqliteCommand command = new SqliteCommand(sql, db))
                    command.ExecuteNonQuery();
        }

        // Rows with the types that SQL Server would give them: a table column's declared type, else the value's.
        static void Read(SqliteDataReader reader, Result result)
        {
            int count = reader.FieldCount;
            result.Names = Enumerable.Range(0, count).Select(reader.GetName).ToArray();
            result.Types = Enumerable.Range(0, count).Select(i => TypeOf(reader.GetDataTypeName(i))).ToArray();
            result.Scales = new byte[count];
            result.Rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[count];
                for (int i = 0; i < count; i++)
                {
                    object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    switch (value == null ? SqlType.NVarChar : result.Types[i])
                    {
                        case SqlType.Int: row[i] = Convert.ToInt32(value, invariant); break;
                        case SqlType.BigInt: row[i] = Convert.ToInt64(value, invariant); break;
                        case SqlType.Float: row[i] = Convert.ToDouble(value, invariant); break;
                        case SqlType.DateTime: row[i] = Date(value); break;
                        case SqlType.Numeric:
                            decimal number = Convert.ToDecimal(value, invariant);
                            row[i] = number;
                            // The scale is the largest among the values returned, not the column's
                            // declared scale: a DECIMAL(10,2) holding 12.50 comes back with scale
                            // 1, because SQLite keeps it as 12.5.
                            result.Scales[i] = Math.Max(result.Scales[i], (byte)(decimal.GetBits(number)[3] >> 16 & 0xFF));
                            break;
                        default: row[i] = value == null ? null : Convert.ToString(value, invariant); break;
                    }
                }
                result.Rows.Add(row);
            }
            result.Count = result.Rows.Count;
        }

        static SqlType TypeOf(string declared)
        {
            string type = declared.ToUpperInvariant();
            return type.Contains("BIGINT") ? SqlType.BigInt
                : type.Contains("INT") ? SqlType.Int
                : type.Contains("DATE") || type.Contains("TIME") ? SqlType.DateTime
                : type.Contains("NUM") || type.Contains("DEC") || type.Contains("MONEY") ? SqlType.Numeric
                : type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB") ? SqlType.Float
                : SqlType.NVarChar;
        }

        // The statement in SQLite's dialect; after gets what has to run after it.
        string Translate(List<string> statement, List<string> after)
        {
            var s = new List<string>(statement);
            for (int i = 0; i < s.Count; i++)
            {
                string word = Upper(s[i]);
                bool call = i + 1 < s.Count && s[i + 1] == "(";
                if (word == "ISNULL" && call)
                    s[i] = "IFNULL";
                else if (word == "COLLATE" && i + 1 < s.Count)
                    s[i + 1] = Upper(s[i + 1]).Contains("_CS") ? "BINARY" : "NOCASE";
                else if ((word == "DATEADD" || word == "DATEDIFF") && call)
                    s[i + 2] = "'" + s[i + 2] + "'";
                else if (word == "IN" && call && s.ElementAtOrDefault(i + 2) == ")")
                    throw new ArgumentException("Incorrect syntax near ')'.");   // SQL Server takes no empty IN list
                if ((word == "YEAR" || word == "MONTH" || word == "DAY" || word == "DATEDIFF") && call)
                {
                    s.Insert(Close(s, i + 1) + 1, "AS INT )");      // an INT, as a column of INT is, in comparisons
                    s.Insert(i++, "CAST (");
                }
            }
            switch (Upper(s[0]))
            {
                case "DELETE":
                    if (Upper(s[1]) != "FROM")
                        s.Insert(1, "FROM");
                    break;
                case "TRUNCATE":
                    // TRUNCATE TABLE becomes a DELETE, so the identity counter carries on where
                    // SQL Server would restart it at the seed.
                    s = new List<string> { "DELETE", "FROM", s[2] };
                    break;
                case "INSERT":
                    if (Upper(s[1]) != "INTO")
                        s.Insert(1, "INTO");
                    if (s[3] != "(")
                        s.Insert(3, "(" + string.Join(", ", Columns(s[2])) + ")");
                    break;
                case "CREATE":
                    if (Upper(s[1]) == "TABLE")
                        Table(s, after);
                    break;
            }
            return string.Join(" ", s);
        }

        // The columns that an INSERT without a column list fills: all but the identity.
        List<string> Columns(string table)
        {
            var columns = new List<string>();
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = "PRAGMA table_info(" + table + ")";
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        if (!(identities.TryGetValue(table, out Identity identity) && identity.Column.Equals(reader.GetString(1), StringComparison.OrdinalIgnoreCase)))
                            columns.Add(reader.GetString(1));
            }
            if (columns.Count == 0)
                throw new ArgumentException("Invalid object name '" + table + "'.");
            return columns;
        }

        // CREATE TABLE: text columns compare without case, DATETIME columns as dates and store dates,
        // IDENTITY(seed, increment) fills the column from a counter.
        void Table(List<string> s, List<string> after)
        {
            string table = s[2];
            int close = Close(s, 3);
            List<List<string>> definitions = Split(s.GetRange(4, close - 4), ",");
            var dates = new List<string>();
            foreach (List<string> definition in definitions)
            {
                string type = Upper(definition[1]);
                int end = definition.Count > 2 && definition[2] == "(" ? Close(definition, 2) + 1 : 2;
                // A length such as NVARCHAR(50) is kept but not enforced by SQLite, so longer text
                // is stored whole where SQL Server reports that it would be truncated.
                if (type.Contains("CHAR") || type.Contains("TEXT"))
                    definition.Insert(end, "COLLATE NOCASE");
                else if (type.Contains("DATE") || type.Contains("TIME"))
                {
                    definition.Insert(end, "COLLATE DT");
                    dates.Add(definition[0]);
                }
                int identity = definition.FindIndex(word => Upper(word) == "IDENTITY");
                if (identity >= 0)
                {
                    int last = Close(definition, identity + 1);
                    identities[table] = new Identity
                    {
                        Column = definition[0],
                        Next = long.Parse(definition[identity + 2]),
                        Increment = long.Parse(definition[identity + 4])
                    };
                    definition.RemoveRange(identity, last - identity + 1);
                    // An identity column takes an explicit value here, since it is only a DEFAULT,
                    // and the counter does not move past that value; SQL Server refuses such a
                    // value unless IDENTITY_INSERT is on.
                    definition.Insert(identity, "DEFAULT ( ident ( '" + table + "' ) )");
                }
            }
            s.RemoveRange(4, close - 4);
            s.Insert(4, string.Join(", ", definitions.Select(d => string.Join(" ", d))));
            if (dates.Count > 0)
                foreach (string change in new[] { "INSERT", "UPDATE" })
                    after.Add("CREATE TRIGGER " + table + "_" + change + " AFTER " + change + " ON " + table + " BEGIN UPDATE " + table + " SET "
                        + string.Join(", ", dates.Select(d => d + " = dt(" + d + ")")) + " WHERE rowid = NEW.rowid; END");
        }

        // CREATE PROCEDURE name @parameter type, ... AS [BEGIN] statement; ... [END]
        void Define(List<string> tokens)
        {
            int at = tokens.FindIndex(word => Upper(word) == "AS");
            List<string> body = tokens.GetRange(at + 1, tokens.Count - at - 1);
            if (Upper(body[0]) == "BEGIN" && Upper(body.Last()) == "END")
                body = body.GetRange(1, body.Count - 2);
            // A procedure with an existing name is replaced without complaint; SQL Server reports
            // that the object already exists.
            procedures[tokens[2]] = new Procedure
            {
                Parameters = Split(tokens.GetRange(3, at - 3), ",").Where(p => p.Count > 1).ToList(),
                Body = Split(body, ";").Where(s => s.Count > 0).ToList()
            };
        }

        // EXEC name argument, ...: arguments bound by position to the procedure's parameters, as their types.
        void Call(List<string> statement, IDictionary<string, object> parameters, List<Result> results)
        {
            if (statement.Count < 2 || !procedures.TryGetValue(statement[1], out Procedure procedure))
                throw new ArgumentException("Could not find stored procedure '" + statement.ElementAtOrDefault(1) + "'.");
            List<List<string>> arguments = Split(statement.GetRange(2, statement.Count - 2), ",").Where(a => a.Count > 0).ToList();
            if (arguments.Count > procedure.Parameters.Count)
                throw new ArgumentException("Procedure or function " + statement[1] + " has too many arguments specified.");
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < procedure.Parameters.Count; i++)
            {
                string name = procedure.Parameters[i][0];
                // Parameter defaults are not read, so every parameter needs an argument here, even
                // where the procedure gives it a default.
                if (i >= arguments.Count)
                    throw new ArgumentException("Procedure or function '" + statement[1] + "' expects parameter '" + name + "', which was not supplied.");
                string argument = arguments[i][0];
                object value = argument.StartsWith("@")
                    ? (parameters.TryGetValue(argument, out object given) ? given : throw new ArgumentException("Must declare the scalar variable \"" + argument + "\"."))
                    : argument.StartsWith("'") ? argument.Substring(1, argument.Length - 2).Replace("''", "'")
                    : Upper(argument) == "NULL" ? null
                    : (object)double.Parse(argument, invariant);
                values[name] = As(procedure.Parameters[i][1], value);
            }
            foreach (List<string> body in procedure.Body)
                Run(body, values, results, true);
        }

        // A value converted to a parameter's declared type, as SQL Server converts it.
        static object As(string type, object value)
        {
            if (value == null)
                return null;
            switch (TypeOf(type))
            {
                case SqlType.DateTime: return Stamp(value);
                case SqlType.NVarChar: return Convert.ToString(Bindable(value), invariant);
                // DECIMAL, NUMERIC and MONEY arguments become doubles, so digits past a double's
                // precision are lost where SQL Server keeps them exact.
                case SqlType.Numeric: case SqlType.Float: return Convert.ToDouble(value, invariant);
                default: return Convert.ToInt64(value, invariant);
            }
        }

        static object Bindable(object value) =>
            value == null ? DBNull.Value
            : value is DateTime date ? Stamp(date)
            : value is decimal number ? (double)number
            : value is bool flag ? (flag ? 1 : 0)
            : value;

        static bool TryDate(string text, out DateTime date)
        {
            if (!DateTime.TryParse(text, invariant, DateTimeStyles.NoCurrentDateDefault, out date))
                return false;
            if (date.Date == DateTime.MinValue)
                date = zero + date.TimeOfDay;                      // a time alone is on 1 Jan 1900
            return true;
        }

        // A value as a DATETIME: a date, its text, or a number of days since 1 Jan 1900.
        static DateTime? Date(object value)
        {
            switch (value)
            {
                case null: case DBNull _: return null;
                case DateTime date: return date;
                case long days: return zero.AddDays(days);
                case double days: return zero.AddDays(days);
                case string text when TryDate(text, out DateTime date): return date;
                default: throw new FormatException("Conversion failed when converting date and/or time from character string.");
            }
        }

        /// <summary>
        /// Milliseconds are kept exactly as given; SQL Server's DATETIME rounds them to steps of
        /// .000, .003 and .007 seconds.
        /// </summary>
        static string Stamp(object value) => Date(value)?.ToString("yyyy-MM-dd HH:mm:ss.fff", invariant);

        static DateTime? Add(string part, long number, DateTime? date)
        {
            // DATEADD and DATEDIFF know only these parts; SQL Server also takes quarter, week,
            // dayofyear, weekday and millisecond, among others, which fail here.
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return date?.AddYears((int)number);
                case "month": case "mm": case "m": return date?.AddMonths((int)number);
                case "day": case "dd": case "d": return date?.AddDays(number);
                case "hour": case "hh": return date?.AddHours(number);
                case "minute": case "mi": case "n": return date?.AddMinutes(number);
                case "second": case "ss": case "s": return date?.AddSeconds(number);
                default: throw new ArgumentException("'" + part + "' is not a recognized dateadd option.");
            }
        }

        // DATEDIFF counts the boundaries of the part crossed from one date to the other.
        static long? Difference(string part, DateTime? from, DateTime? to)
        {
            if (from == null || to == null)
                return null;
            DateTime a = from.Value, b = to.Value;
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return b.Year - a.Year;
                case "month": case "mm": case "m": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "day": case "dd": case "d": return (long)(b.Date - a.Date).TotalDays;
                case "hour": case "hh": return (long)(b.Ticks / TimeSpan.TicksPerHour - a.Ticks / TimeSpan.TicksPerHour);
                case "minute": case "mi": case "n": return b.Ticks / TimeSpan.TicksPerMinute - a.Ticks / TimeSpan.TicksPerMinute;
                case "second": case "ss": case "s": return b.Ticks / TimeSpan.TicksPerSecond - a.Ticks / TimeSpan.TicksPerSecond;
                default: throw new ArgumentException("'" + part + "' is not a recognized datediff option.");
            }
        }

        static string Upper(string word) => word.ToUpperInvariant();

        static int Close(List<string> tokens, int open)
        {
            for (int i = open, depth = 0; i < tokens.Count; i++)
                if ((depth += tokens[i] == "(" ? 1 : tokens[i] == ")" ? -1 : 0) == 0)
                    return i;
            throw new ArgumentException("Incorrect syntax: a parenthesis is not closed.");
        }

        static List<List<string>> Split(List<string> tokens, string separator)
        {
            var parts = new List<List<string>> { new List<string>() };
            int depth = 0;
            foreach (string token in tokens)
            {
                depth += token == "(" ? 1 : token == ")" ? -1 : 0;
                if (token == separator && depth == 0)
                    parts.Add(new List<string>());
                else
                    parts.Last().Add(token);
            }
            return parts;
        }

        // T-SQL's tokens: words (names, keywords, @variables, numbers), 'strings', [names] as "names", symbols.
        static List<string> Tokens(string sql)
        {
            var tokens = new List<string>();
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i], next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int start = i;
                if (char.IsWhiteSpace(c))
                    i++;
                else if (c == '-' && next == '-')
                    i = sql.IndexOf('\n', i) < 0 ? sql.Length : sql.IndexOf('\n', i);
                else if (c == '/' && next == '*')
                    i = sql.IndexOf("*/", i + 2) < 0 ? sql.Length : sql.IndexOf("*/", i + 2) + 2;
                else if (c == '\'' || (char.ToUpperInvariant(c) == 'N' && next == '\''))
                {
                    start = i = c == '\'' ? i : i + 1;
                    for (i++; i < sql.Length && !(sql[i] == '\'' && (i + 1 == sql.Length || sql[i + 1] != '\'')); i++)
                        if (sql[i] == '\'')
                            i++;
                    if (i++ >= sql.Length)
                        throw new ArgumentException("Unclosed quotation mark after the character string " + sql.Substring(start) + ".");
                    tokens.Add(sql.Substring(start, i - start));
                }
                else if (c == '[')
                {
                    i = sql.IndexOf(']', i) + 1;
                    tokens.Add("\"" + sql.Substring(start + 1, i - start - 2) + "\"");
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || "_@#$".IndexOf(sql[i]) >= 0 || (sql[i] == '.' && char.IsDigit(c))))
                        i++;
                    tokens.Add(sql.Substring(start, i - start));
                }
                else
                {
                    i += "<>=!".IndexOf(c) >= 0 && "<>=".IndexOf(next) >= 0 ? 2 : 1;
                    tokens.Add(sql.Substring(start, i - start));
                }
            }
            return tokens;
        }
    }
}
