// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (System.Net.Http). A request
// completes while it is created, so it is always done before the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

		public Dictionary<string, string> headers = new Dictionary<string, string>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		// The urlencoded body (what Unity gives without binary data).
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
					sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		internal HttpContent Content()
		{
			if (files.Count == 0)
				return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields)
				m.Add(new StringContent(f.Value), "\"" + f.Key + "\"");
			foreach (Tuple<string, byte[], string, string> f in files)
			{
				ByteArrayContent b = new ByteArrayContent(f.Item2);
				b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
				m.Add(b, "\"" + f.Item1 + "\"", "\"" + f.Item3 + "\"");
			}
			return m;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(5) }) { Timeout = TimeSpan.FromSeconds(30) };

		byte[] body = new byte[0];
		Texture2D tex;

		public string url;
		public string error;
		public bool isDone;
		public float progress;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		public WWW(string url) { Send(url, null); }
		public WWW(string url, WWWForm form) { Send(url, form == null ? null : form.Content()); }
		public WWW(string url, byte[] postData) { Send(url, postData == null ? null : new ByteArrayContent(postData)); }

		public string text { get { return Encoding.UTF8.GetString(body); } }
		public byte[] bytes { get { return body; } }
		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					tex.LoadImage(body);
					tex.name = url;
				}
				return tex;
			}
		}

		void Send(string address, HttpContent content)
		{
			url = address;
			try
			{
				if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = new Uri(address).LocalPath;
					if (File.Exists(path))
						body = File.ReadAllBytes(path);
					else
						error = "Couldn't open file " + path;
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, address) { Content = content };
				using (HttpResponseMessage response = client.Send(request))
				{
					MemoryStream ms = new MemoryStream();
					response.Content.ReadAsStream().CopyTo(ms);
					body = ms.ToArray();
					foreach (var h in response.Headers)
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					int code = (int)response.StatusCode;
					responseHeaders["STATUS"] = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
					if (code < 200 || code > 299)
						error = code + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null)
					e = e.InnerException;
				error = e.Message;
			}
			finally
			{
				isDone = true;
				progress = 1f;
			}
		}

		/// <summary>
		/// The body is empty here, whereas Unity's Dispose aborts and releases the request.
		/// </summary>
		public void Dispose() { }
	}
}
