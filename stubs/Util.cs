// Stand-in for the missing Ixlelin.Framework utilities, written from their callers in src/.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web;
using Ixlelin.Framework.Util;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
	public static class XString
	{
		public static bool IsNullOrEmpty(this string cText)
		{
			return string.IsNullOrEmpty(cText);
		}
	}
}

namespace Ixlelin.Framework.Data
{
	/// <summary>
	/// The plain row reads that the stand-ins share, every value a parameter (@p0, @p1, ...).
	/// </summary>
	public static class XTable
	{
		public static List<VContexts> Rows(StreamContext objTrans, string cSQL, params object[] values)
		{
			List<string> names = new List<string>();
			List<VContexts> objRows = new List<VContexts>();
			foreach (object[] objRow in objTrans.Read(cSQL, values, names))
			{
				VContexts vcRow = new VContexts();
				for (int i = 0; i < names.Count; i++) vcRow[names[i]] = Convert.ToString(objRow[i]);
				objRows.Add(vcRow);
			}
			return objRows;
		}

		/// <summary>
		/// The first row, or an empty one.
		/// </summary>
		public static VContexts Row(StreamContext objTrans, string cSQL, params object[] values)
		{
			List<VContexts> objRows = Rows(objTrans, cSQL, values);
			return objRows.Count > 0 ? objRows[0] : new VContexts();
		}
	}
}

namespace Ixlelin.Framework.Util
{
	/// <summary>
	/// String values by key (case ignored), "" when missing.
	/// </summary>
	public class VContexts
	{
		private Dictionary<string, string> _Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string this[string cKey]
		{
			get { string cValue; return _Values.TryGetValue(cKey, out cValue) ? cValue : ""; }
			set { _Values[cKey] = value ?? ""; }
		}

		public string getValue(string cKey) { return this[cKey]; }

		public int getInteger(string cKey)
		{
			int iValue;
			int.TryParse(this[cKey], out iValue);
			return iValue;
		}

		public bool getBoolean(string cKey) { return new XConvert().ToBoolean(this[cKey]); }

		public int Count
		{
			get { return _Values.Count; }
		}

		public IEnumerable<string> Keys
		{
			get { return _Values.Keys; }
		}
	}

	public class XConvert
	{
		public string ZZLiveBlock = "";
		public StreamContext Trans;

		public string ToString(object objValue)
		{
			return objValue == null ? "" : objValue.ToString();
		}

		/// <summary>
		/// True for True, YES, 1 and on, case ignored.
		/// </summary>
		public bool ToBoolean(string cText)
		{
			return Array.IndexOf(new[] { "TRUE", "YES", "1", "ON" }, (cText ?? "").Trim().ToUpperInvariant()) >= 0;
		}

		/// <summary>
		/// "" for an unset date.
		/// </summary>
		public string ToDateTimeString(DateTime dtValue)
		{
			return dtValue == DateTime.MinValue ? "" : dtValue.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}

	public static class ZZGeneral
	{
		public static string Base64Encoder(string cText)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(cText));
		}

		/// <summary>
		/// The posted or query-string value of the current request; "" outside a request.
		/// </summary>
		public static string XRequest(string cName)
		{
			return XRequest(HttpContext.Current, cName);
		}

		public static string XRequest(HttpContext objHttpContext, string cName)
		{
			return objHttpContext == null ? "" : objHttpContext.Request.Form[cName] ?? objHttpContext.Request.QueryString[cName] ?? "";
		}

		private static string _DbName;

		/// <summary>
		/// The database file that appSettings DbName names, from the application's folder; read once.
		/// </summary>
		public static string DbName()
		{
			return _DbName ?? (_DbName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DbName"] ?? ""));
		}
	}

	/// <summary>
	/// Writes to standard error; Debug only while IXLELIN_DEBUG_LOG.
	/// </summary>
	public static class ZZTrace
	{
		public static bool IXLELIN_DEBUG_LOG;

		public static void Debug(string cFile_Name, string cMessage)
		{
			if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(cFile_Name + " " + cMessage);
		}

		public static void Error(string cFile_Name, object objError)
		{
			Console.Error.WriteLine(cFile_Name + " ERROR " + objError);
		}
	}

	/// <summary>
	/// Splits Separator-separated parts, each Base64-decoded when DecodeBase64, at Separatorb into
	/// this[key].
	/// </summary>
	public class Spliter
	{
		public char Separator = '|';
		public char Separatorb = '=';
		public bool DecodeBase64;
		private string _Text;
		private VContexts _Parts = new VContexts();

		public Spliter(string cText)
		{
			_Text = cText ?? "";
		}

		public void Split()
		{
			foreach (string cPart in _Text.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
			{
				string cPair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(cPart)) : cPart;
				int iAt = cPair.IndexOf(Separatorb);
				if (iAt > 0) _Parts[cPair.Substring(0, iAt)] = cPair.Substring(iAt + 1);
			}
		}

		public string this[string cKey]
		{
			get { return _Parts[cKey]; }
		}
	}
}
