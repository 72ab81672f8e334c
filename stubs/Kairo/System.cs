// Stand-in for the engine framework's base services (kairo.unity.system): the server calls
// (a real HTTP GET of SERVER_URL plus the path), the game-data upload and the device language.
// The game's own AppData is the KairoBase instance and does the saving.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using kairo.unity.util;

namespace kairo.unity.system
{
	public class KairoBase
	{
		private static KairoBase instance_;

		private static readonly HttpClient client_ = MakeClient();

		public KairoBase()
		{
			instance_ = this;
		}

		public static KairoBase GetInstance()
		{
			return instance_;
		}

		public virtual void Save()
		{
		}

		/// <summary>
		/// Sends the record's values, with this device's user id, to the game-data path.
		/// </summary>
		public void ConnectGameData(GameDataRecord record)
		{
			string query = MakeQuery("userid", KairoService.GetInstance().GetUserId());
			for (int n = 0; n < record.keys_.Count; n++)
			{
				query += MakeQuery(record.keys_[n], record.values_[n]);
			}
			Connect("kairo/game_data.php" + query);
		}

		/// <summary>
		/// Gives "&amp;key=value", URL-encoded; Connect turns the path's first '&amp;' into '?'.
		/// </summary>
		public static string MakeQuery(string key, string value)
		{
			return "&" + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
		}

		/// <summary>
		/// GETs SERVER_URL (default http://localhost:8080/) plus the path and answers the body;
		/// an error or an answer other than 200 throws.
		/// </summary>
		public static byte[] Connect(string path)
		{
			int amp = path.IndexOf('&');
			if ((amp >= 0) && (path.IndexOf('?') < 0))
			{
				path = path.Substring(0, amp) + "?" + path.Substring(amp + 1);
			}
			string server = Environment.GetEnvironmentVariable("SERVER_URL");
			if (string.IsNullOrEmpty(server))
			{
				server = "http://localhost:8080/";
			}
			if (!server.EndsWith("/"))
			{
				server += "/";
			}
			using (HttpResponseMessage response = client_.GetAsync(server + path).GetAwaiter().GetResult())
			{
				if (response.StatusCode != HttpStatusCode.OK)
				{
					throw new IOException("HTTP " + (int)response.StatusCode + " for " + path);
				}
				return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
			}
		}

		private static HttpClient MakeClient()
		{
			HttpClient client = new HttpClient();
			client.Timeout = TimeSpan.FromSeconds(10);
			return client;
		}
	}

	/// <summary>
	/// The values of one game-data upload, in the order they were added.
	/// </summary>
	public class GameDataRecord
	{
		internal readonly List<string> keys_ = new List<string>();
		internal readonly List<string> values_ = new List<string>();

		public GameDataRecord(int slot, bool overwrite)
		{
		}

		public void Add(string key, long value)
		{
			Add(key, value.ToString());
		}

		public void Add(string key, string value)
		{
			keys_.Add(key);
			values_.Add(value);
		}
	}

	/// <summary>
	/// The device language is the process's UI culture (LANG).
	/// </summary>
	public class Language
	{
		public static bool Japanese()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja";
		}
	}
}
