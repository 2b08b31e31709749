// Stand-in for the Unity engine: UnityEngine.WWW and WWWForm (real HTTP GET and form POST through
// HttpClient on the thread pool; file:// addresses read the file) and UnityEngine.ThreadPriority.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		High = 4
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	/// <summary>A download started at construction; a coroutine that yields it resumes once it is done.</summary>
	public sealed class WWW
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		volatile bool m_IsDone;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			Task.Run(() => Fetch(form));
		}

		public ThreadPriority threadPriority { get; set; }

		public bool isDone { get { return m_IsDone; } }

		public float progress { get { return m_IsDone ? 1f : 0f; } }

		/// <summary>Null when the download succeeded, else the status line or the failure.</summary>
		public string error { get { return m_IsDone ? m_Error : null; } }

		public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

		public string text { get { return m_IsDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

		/// <summary>Header names in upper case, plus "STATUS" with the status line.</summary>
		public Dictionary<string, string> responseHeaders { get { return m_IsDone ? m_Headers : new Dictionary<string, string>(); } }

		/// <summary>A blank texture of the downloaded image's size (PNG), else 8x8.</summary>
		public Texture2D texture
		{
			get {
				byte[] b = bytes;
				int w = 8, h = 8;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G') {
					w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
					h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				}
				return new Texture2D(w, h);
			}
		}

		async Task Fetch(WWWForm form)
		{
			try {
				Uri uri = new Uri(m_Url);
				if (uri.IsFile) {
					m_Bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				HttpResponseMessage response;
				if (form == null) response = await s_Client.GetAsync(uri).ConfigureAwait(false);
				else response = await s_Client.PostAsync(uri, new FormUrlEncodedContent(form.m_Fields)).ConfigureAwait(false);
				using (response) {
					string status = (int)response.StatusCode + " " + response.ReasonPhrase;
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + status;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_Headers = headers;
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) m_Error = status;
				}
			} catch (Exception e) {
				m_Error = e.Message;
			} finally {
				m_IsDone = true;
			}
		}
	}
}
