// Stand-in for the engine framework's Java-style layer (java.lang, java.util): plain .NET
// versions of the calls the game makes, with only the members it uses.
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace java.lang
{
	public class JInteger
	{
		public static int ParseInt(string s)
		{
			return int.Parse(s, CultureInfo.InvariantCulture);
		}
	}

	public class JLong
	{
		public static long ParseLong(string s)
		{
			return long.Parse(s, CultureInfo.InvariantCulture);
		}
	}

	public class StringEx
	{
		public static int Length(string s)
		{
			return s.Length;
		}

		/// <summary>
		/// Java's substring: from begin up to, not including, end.
		/// </summary>
		public static string SubstringJ(string s, int begin, int end)
		{
			return s.Substring(begin, end - begin);
		}
	}

	/// <summary>
	/// A real background thread, so a running job never keeps the program alive.
	/// </summary>
	public class JThread
	{
		private readonly Thread thread_;

		public JThread(ThreadStart start)
		{
			thread_ = new Thread(start);
			thread_.IsBackground = true;
		}

		public void Start()
		{
			thread_.Start();
		}
	}
}

namespace java.util
{
	public class Vector<T>
	{
		private readonly List<T> list_ = new List<T>();

		public int Size()
		{
			return list_.Count;
		}

		public T ElementAt(int index)
		{
			return list_[index];
		}

		public T FirstElement()
		{
			return list_[0];
		}

		public void AddElement(T element)
		{
			list_.Add(element);
		}

		public void RemoveElementAt(int index)
		{
			list_.RemoveAt(index);
		}
	}
}
