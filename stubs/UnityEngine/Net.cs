// Stand-in for the game engine's web requests and saved preferences (namespace UnityEngine).
// WWW makes a real HTTP POST through the proxy that http_proxy names, if any. PlayerPrefs are kept
// in a file: PLAYERPREFS_FILE, or by default a file in the user's application data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW
	{
		readonly Task<string> task;
		readonly int frame = Engine.frameCount;

		public WWW(string url, WWWForm form)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy), Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy) };
			task = Post(new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) }, url, new FormUrlEncodedContent(form.fields));
			Engine.requests.Add(this);
		}

		static async Task<string> Post(HttpClient client, string url, HttpContent content)
		{
			using (client)
			{
				HttpResponseMessage response = await client.PostAsync(url, content);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsStringAsync();
			}
		}

		// The answer counts from the second frame after the request, so that a script shows its waiting state.
		public bool isDone { get { return task.IsCompleted && Engine.frameCount > frame + 1; } }
		public string error { get { return isDone && task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }
		public string text { get { return isDone && task.Status == TaskStatus.RanToCompletion ? task.Result : ""; } }

		internal void Wait()
		{
			if (frame == Engine.frameCount) return;
			// From the frame after the request, the end of each frame waits up to 15 seconds for
			// the answer, so a slow server stalls the loop. Unity's requests never hold up a
			// frame.
			try { task.Wait(15000); } catch (AggregateException) { }
			Engine.requests.Remove(this);
		}
	}

	public static class PlayerPrefs
	{
		static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "physics-puzzle", "playerprefs.txt");
		static Dictionary<string, string> data;

		public static string path { get { return file; } set { file = value; data = null; } }

		static Dictionary<string, string> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] kv = line.Split('\t');
						if (kv.Length == 2) data[Regex.Unescape(kv[0])] = Regex.Unescape(kv[1]);
					}
				return data;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		/// <summary>
		/// Each change is written to the file at once, whereas Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		static void Set(string key, string value)
		{
			Data[key] = value;
			Save();
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, data.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static string GetString(string key) { string v; return Data.TryGetValue(key, out v) ? v : ""; }
		public static int GetInt(string key) { int i; return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0; }
		public static float GetFloat(string key) { float f; return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
	}
}
