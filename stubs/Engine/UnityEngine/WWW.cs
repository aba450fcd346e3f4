// Stand-in for the Unity engine's WWW (UnityEngine): HTTP GET/POST through HttpClient (which obeys http_proxy),
// and file:// URLs or plain paths read from disk, on a background task; the frame loop polls isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient();
		readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		volatile bool mDone;
		byte[] mBytes = new byte[0];
		string mError;
		AssetBundle mBundle;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			Task.Run(() => Fetch(url, postData));
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpResponseMessage r;
					if (postData != null)
					{
						ByteArrayContent body = new ByteArrayContent(postData);
						body.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
						r = await sClient.PostAsync(url, body, mCancel.Token);
					}
					else r = await sClient.GetAsync(url, mCancel.Token);
					using (r)
					{
						mBytes = await r.Content.ReadAsByteArrayAsync(mCancel.Token);
						if (!r.IsSuccessStatusCode) mError = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				else
				{
					string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
					if (File.Exists(path)) mBytes = File.ReadAllBytes(path);
					else mError = "Couldn't open file " + path;
				}
			}
			catch (Exception e) { mError = e.Message; }
			finally { mDone = true; }
		}

		public string url { get; private set; }
		public bool isDone { get { return mDone; } }
		/// <summary>
		/// Unlike Unity, which reports the fraction downloaded so far, this stub's progress is only
		/// 0 until the fetch finishes and then jumps to 1.
		/// </summary>
		public float progress { get { return mDone ? 1f : 0f; } }
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public AssetBundle assetBundle { get { return mBundle ?? (mBundle = mDone && mError == null ? AssetBundle.FromBytes(mBytes) : null); } }
		/// <summary>
		/// Unity decodes the downloaded image into the texture; this stub ignores the bytes and
		/// always returns a new Texture2D.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public void Dispose() { if (!mDone) mCancel.Cancel(); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
