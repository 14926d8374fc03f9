// Stand-in for UnityEngine.Networking (UnityWebRequest), WWWForm and WWW's URL helpers, over System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) => fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		internal byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
	}

	public class WWW
	{
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
		public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] bytes = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<Task> inFlight = new List<Task>();

		byte[] body;
		volatile bool done;
		UnityWebRequestAsyncOperation op;

		string url, method = "GET";
		public int timeout { get; set; }
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; } = true;
		public string error { get; private set; }
		public bool isDone => done;
		public DownloadHandler downloadHandler { get; set; }

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() };
		public static UnityWebRequest Post(string uri, WWWForm formData) =>
			new UnityWebRequest(uri) { method = "POST", body = formData.data, downloadHandler = new DownloadHandler() };

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			op = new UnityWebRequestAsyncOperation();
			HttpRequestMessage msg;
			try { msg = new HttpRequestMessage(new HttpMethod(method), url); }
			catch (Exception e) { Complete(e.Message, null); return op; }
			msg.Headers.ExpectContinue = useHttpContinue;
			if (body != null)
			{
				msg.Content = new ByteArrayContent(body);
				msg.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				msg.Headers.TransferEncodingChunked = chunkedTransfer;
			}
			lock (inFlight) inFlight.Add(Run(msg));
			return op;
		}

		async Task Run(HttpRequestMessage msg)
		{
			using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
			try
			{
				using HttpResponseMessage r = await client.SendAsync(msg, cts.Token).ConfigureAwait(false);
				byte[] data = await r.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
				int code = (int)r.StatusCode;
				Complete(code >= 400 ? "HTTP/1.1 " + code + " " + r.ReasonPhrase : null, data);
			}
			catch (OperationCanceledException) { Complete("Request timeout", null); }
			catch (HttpRequestException) { Complete("Cannot connect to destination host", null); }
			catch (Exception e) { Complete(e.Message, null); }
		}

		void Complete(string err, byte[] data)
		{
			error = err;
			if (downloadHandler != null && data != null) downloadHandler.bytes = data;
			done = true;
			op.done = true;
		}

		// Called by the frame loop: replies arrive before the frame that follows the send.
		internal static void Settle()
		{
			Task[] all;
			lock (inFlight) { all = inFlight.ToArray(); inFlight.Clear(); }
			if (all.Length > 0) Task.WaitAll(all);
		}

		/// <summary>
		/// Dispose does nothing in this stub, while Unity's Dispose frees the request's native
		/// resources and its handlers.
		/// </summary>
		public void Dispose() { }
	}
}
