// Stand-in for the engine framework's utilities (kairo.unity.util): strings, bits, the plain
// value holders, text lookup, the log and the user id. Each does the real work; the Secure*
// holders keep their value as it is, with no obfuscation.
using System;
using System.IO;
using System.Text;
using kairo.common.cfg;
using kairo.unity.io;
using kairo.unity.system;

namespace kairo.unity.util
{
	public class JString
	{
		public static string ValueOf(int value)
		{
			return value.ToString();
		}

		public static string ValueOf(string value)
		{
			return value;
		}

		public static string New(byte[] data)
		{
			return Encoding.UTF8.GetString(data);
		}
	}

	public class StringUtil
	{
		public static string[] Split(string text, string separator)
		{
			return text.Split(separator);
		}

		/// <summary>
		/// Fills &lt;0&gt;, &lt;1&gt;… with the tab-separated values of args, in order.
		/// </summary>
		public static string Replace(string text, string args)
		{
			string[] values = args.Split('\t');
			for (int n = 0; n < values.Length; n++)
			{
				text = text.Replace("<" + n + ">", values[n]);
			}
			return text;
		}

		public static string Replace(string text, string from, string to)
		{
			return text.Replace(from, to);
		}
	}

	/// <summary>
	/// The game's text lookup. There is no translation table here: the text comes back as it is,
	/// with its placeholders filled.
	/// </summary>
	public class KairoText
	{
		public static string LT(string text)
		{
			return text;
		}

		public static string LT(string text, string args)
		{
			return StringUtil.Replace(text, args);
		}

		public static string LT(string text, int arg)
		{
			return StringUtil.Replace(text, JString.ValueOf(arg));
		}
	}

	public class BitUtil
	{
		public static bool Check(int value, int bit)
		{
			return ((value >> bit) & 1) != 0;
		}

		public static int On(int value, int bit)
		{
			return value | (1 << bit);
		}

		public static int Off(int value, int bit)
		{
			return value & ~(1 << bit);
		}
	}

	public class SecureInt
	{
		private readonly int value_;

		public SecureInt(int value)
		{
			value_ = value;
		}

		public SecureInt(SecureInt other)
		{
			value_ = other.value_;
		}

		public int Get()
		{
			return value_;
		}
	}

	public class SecureLong
	{
		private readonly long value_;

		public SecureLong(long value)
		{
			value_ = value;
		}

		public long Get()
		{
			return value_;
		}
	}

	public class SecureString
	{
		private readonly string value_;

		public SecureString(string value)
		{
			value_ = value;
		}

		public string Get()
		{
			return value_;
		}

		public static string ToString(SecureString value)
		{
			return value.value_;
		}

		public override string ToString()
		{
			return value_;
		}
	}

	public class Log
	{
		public static void Info(Exception e)
		{
			Info(null, e);
		}

		public static void Info(string message, Exception e)
		{
			if (!Config.PRINT)
			{
				return;
			}
			if (message != null)
			{
				Console.Error.WriteLine(message);
			}
			if (e != null)
			{
				Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
			}
		}
	}

	public class KairoService
	{
		private static readonly KairoService instance_ = new KairoService();

		public static KairoService GetInstance()
		{
			return instance_;
		}

		/// <summary>
		/// This device's user id: made once, then kept in the file userid of the game's data folder.
		/// </summary>
		public string GetUserId()
		{
			lock (this)
			{
				string path = Path.Combine(Storage.DataFolder(), "userid");
				if (!File.Exists(path))
				{
					Directory.CreateDirectory(Storage.DataFolder());
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path).Trim();
			}
		}

		public void SaveAll()
		{
			KairoBase.GetInstance().Save();
		}
	}
}
