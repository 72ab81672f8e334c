// Stand-in for the engine framework's storage (kairo.unity.io): resources are the files of
// src/res as copied beside the program; the game's own data lives in the folder GAME_DATA
// (default "data").
using System;
using System.IO;

namespace kairo.unity.io
{
	public class Storage
	{
		public static byte[] Read(int kind, bool external, string name)
		{
			return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "res", name));
		}

		public static string DataFolder()
		{
			string folder = Environment.GetEnvironmentVariable("GAME_DATA");
			return string.IsNullOrEmpty(folder) ? "data" : folder;
		}
	}
}
