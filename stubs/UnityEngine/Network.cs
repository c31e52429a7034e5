// Stand-in for Unity's WWW and WWWForm: real HTTP, done when constructed, and plain file reads.
// The setting STANDIN_SERVER (a base URL on 127.0.0.1) sends every request of the game, and those of
// .NET's WebClient/WebRequest, to the server stand-in as a proxy: the code's addresses stay as written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Builds url-encoded form bodies and carries out each WWW request or local file read inside
	/// the constructor, so isDone is already true and progress reads 1 once a WWW exists.
	/// </summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string name, string value) { fields.Add (new KeyValuePair<string, string> (name, value ?? "")); }
		public void AddField (string name, int value) { AddField (name, value.ToString ()); }
		/// <summary>
		/// Unity sends binary data as a multipart form part with its file name and MIME type; this
		/// stub drops both and adds the data as a Base64 url-encoded field instead.
		/// </summary>
		public void AddBinaryData (string name, byte[] data, string fileName = null, string mimeType = null) { AddField (name, Convert.ToBase64String (data)); }
		public byte[] data {
			get {
				return Encoding.UTF8.GetBytes (string.Join ("&", fields.Select (f => Uri.EscapeDataString (f.Key) + "=" + Uri.EscapeDataString (f.Value))));
			}
		}
		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class WWW : IDisposable
	{
		static HttpClient client;
		static bool viaStandIn;

		/// <summary>Reads STANDIN_SERVER and points the game's HTTP at it (or straight out when unset).</summary>
		public static void ApplySettings ()
		{
			string server = Environment.GetEnvironmentVariable ("STANDIN_SERVER");
			var handler = new HttpClientHandler { UseProxy = false };
			HttpClient.DefaultProxy = new WebProxy ();
#pragma warning disable SYSLIB0014
			WebRequest.DefaultWebProxy = null;
#pragma warning restore SYSLIB0014
			viaStandIn = !string.IsNullOrEmpty (server);
			if (viaStandIn) {
				var proxy = new WebProxy (server);
				handler.Proxy = proxy;
				handler.UseProxy = true;
				HttpClient.DefaultProxy = proxy;
#pragma warning disable SYSLIB0014
				WebRequest.DefaultWebProxy = proxy;
#pragma warning restore SYSLIB0014
			}
			client = new HttpClient (handler) { Timeout = TimeSpan.FromSeconds (30) };
#pragma warning disable SYSLIB0014
			WebRequest.RegisterPrefix ("https://", new PlainHttp ());
#pragma warning restore SYSLIB0014
		}

		/// <summary>The stand-in serves plain HTTP; a secure address goes to it unencrypted.</summary>
		static string ToStandIn (string url)
		{
			return viaStandIn && url.StartsWith ("https://") ? "http://" + url.Substring (8) : url;
		}

		/// <summary>WebClient/WebRequest's secure addresses go to the stand-in unencrypted, as WWW's do.</summary>
		class PlainHttp : IWebRequestCreate
		{
			public WebRequest Create (Uri uri)
			{
#pragma warning disable SYSLIB0014
				return WebRequest.CreateHttp (ToStandIn (uri.AbsoluteUri));
#pragma warning restore SYSLIB0014
			}
		}

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public float progress { get { return isDone ? 1 : 0; } }
		public float uploadProgress { get { return progress; } }
		public Dictionary<string, string> responseHeaders { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString (bytes); } }
		public Texture2D texture { get { var t = new Texture2D (2, 2); t.LoadImage (bytes); return t; } }

		public WWW (string url) : this (url, (byte[])null, null) { }
		public WWW (string url, WWWForm form) : this (url, form.data, form.headers) { }
		public WWW (string url, byte[] postData) : this (url, postData, null) { }
		public WWW (string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string> ();
			try {
				if (!url.StartsWith ("http://") && !url.StartsWith ("https://")) {
					string path = url.StartsWith ("file://") ? url.Substring (7) : url;
					if (File.Exists (path)) bytes = File.ReadAllBytes (path);
					else error = "Couldn't open file " + path;
				} else {
					Request (postData, headers);
				}
			} catch (Exception e) {
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			isDone = true;
		}

		void Request (byte[] postData, Dictionary<string, string> headers)
		{
			string target = ToStandIn (url);
			var request = new HttpRequestMessage (postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (postData != null) {
				request.Content = new ByteArrayContent (postData);
				string type;
				// Of the given headers only Content-Type is sent, whereas Unity's WWW sends every
				// header passed in.
				if (headers != null && headers.TryGetValue ("Content-Type", out type))
					request.Content.Headers.TryAddWithoutValidation ("Content-Type", type);
			}
			using (HttpResponseMessage response = client.Send (request)) {
				bytes = response.Content.ReadAsByteArrayAsync ().Result;
				foreach (var h in response.Headers) responseHeaders [h.Key.ToUpperInvariant ()] = string.Join (",", h.Value);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		public static string EscapeURL (string s) { return Uri.EscapeDataString (s); }
		public static string UnEscapeURL (string s) { return Uri.UnescapeDataString (s); }
		public void Dispose () { }
	}
}
