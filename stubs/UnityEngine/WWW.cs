// Stand-in for the Unity engine (UnityEngine): WWW, WWWForm, AssetBundle — real HTTP through HttpClient, and file://; the host waits for each request at the start of a frame, and a request is done no sooner than the next frame, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		class Reply
		{
			internal byte[] bytes = new byte[0];
			internal string error;
			internal Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		static readonly HttpClient client = new HttpClient();
		readonly Task<Reply> request;
		readonly int frame = Time.frameCount;

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			request = Task.Run(() => Fetch(url, postData, headers));
			Host.Track(request);
		}

		static async Task<Reply> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Reply reply = new Reply();
			if (!url.StartsWith("http://") && !url.StartsWith("https://"))
			{
				string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
				while (path.StartsWith("//")) path = path.Substring(1);
				try { reply.bytes = File.ReadAllBytes(path); }
				catch (Exception) { reply.error = "Couldn't open file " + path; }
				return reply;
			}
			try
			{
				var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					message.Content = new ByteArrayContent(postData);
					message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
						{
							message.Content.Headers.Remove(h.Key);
							message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage response = await client.SendAsync(message))
				{
					reply.bytes = await response.Content.ReadAsByteArrayAsync();
					reply.headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers))
						reply.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if ((int)response.StatusCode >= 400) reply.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				reply.error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			return reply;
		}

		Reply Done { get { return isDone ? request.Result : new Reply(); } }

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>True once the reply is in and a frame has passed since the request (never within the frame or command that sent it).</summary>
		public bool isDone { get { return request.IsCompleted && Time.frameCount > frame; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>null on success; "404 Not Found" and the like, or why the request failed.</summary>
		public string error { get { return Done.error; } }

		public byte[] bytes { get { return Done.bytes; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Dictionary<string, string> responseHeaders { get { return Done.headers; } }

		/// <summary>A new blank texture the size of the downloaded image (8x8 when it is no image).</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public AudioClip GetAudioClip(bool threeD) { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; }

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>The url-encoded body.</summary>
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class AssetBundle : Object
	{
	}
}
