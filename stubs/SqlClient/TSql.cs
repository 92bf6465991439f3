// Stand-in for SQL Server's client (System.Data.SqlClient) over MySqlConnector and a local MariaDB:
// the rewriting of the T-SQL that the project's SQL text uses and MariaDB reads otherwise.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Stubs.SqlClient
{
	/// <summary>
	/// Turns the T-SQL of the project's text commands into MariaDB SQL. Only two things the given
	/// SQL has are rewritten:
	/// 1) "SELECT [DISTINCT] TOP n ..." at the start of a statement (NBaseTable/NBaseTable2
	///    BuildCommand) becomes "SELECT [DISTINCT] ... LIMIT n", the LIMIT going at the very end.
	/// 2) A backslash inside a '...' or N'...' literal is plain text in T-SQL but an escape in
	///    MariaDB, so it is doubled there (for example N'DOMAIN\user').
	/// [bracketed] identifiers are not rewritten: the project's SQL has none.
	/// </summary>
	internal static class TSql
	{
		/// <summary>The leading "SELECT [DISTINCT] TOP n" that BuildCommand writes.</summary>
		private static readonly Regex ms_oLeadingTop = new Regex(
			@"^\s*SELECT\s+(DISTINCT\s+)?TOP\s+(\d+)\s+",
			RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		/// <summary>
		/// The MariaDB form of one T-SQL text command. For example "SELECT  TOP 1 * FROM Machines
		/// WHERE machine_name = N'a\b'" gives "SELECT * FROM Machines WHERE machine_name = N'a\\b'
		/// LIMIT 1".
		/// </summary>
		internal static string ToMariaDb(string strSql)
		{
			if (strSql == null)
			{
				return null;
			}

			string strResult = DoubleBackslashesInLiterals(strSql);

			Match oMatch = ms_oLeadingTop.Match(strResult);
			if (oMatch.Success)
			{
				string strRest = strResult.Substring(oMatch.Length).TrimEnd(' ', '\t', '\r', '\n', ';');
				strResult = "SELECT " + oMatch.Groups[1].Value + strRest + " LIMIT " + oMatch.Groups[2].Value;
			}
			return strResult;
		}

		/// <summary>
		/// Doubles every backslash that stands between single quotes. T-SQL escapes a quote in a
		/// literal as '', which simply closes and reopens the literal here.
		/// </summary>
		private static string DoubleBackslashesInLiterals(string strSql)
		{
			if (strSql.IndexOf('\\') < 0)
			{
				return strSql;
			}

			StringBuilder sbResult = new StringBuilder(strSql.Length + 8);
			bool bInLiteral = false;
			foreach (char ch in strSql)
			{
				if (ch == '\'')
				{
					bInLiteral = !bInLiteral;
				}
				else if (ch == '\\' && bInLiteral)
				{
					sbResult.Append('\\');
				}
				sbResult.Append(ch);
			}
			return sbResult.ToString();
		}
	}
}
