// Stand-in for UnityEngine.WWW (Unity engine): a real fetch of a file:// or http(s):// URL on a background task, with the
// download cache of LoadFromCacheOrDownload kept in Application.persistentDataPath/WWWCache.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_pHttp = new HttpClient();

		private string m_sUrl;
		private string m_sCacheFile;	// LoadFromCacheOrDownload: where this URL and version is (or will be) kept
		private CancellationTokenSource m_pCancel = new CancellationTokenSource();
		private volatile bool m_bDone;
		private volatile float m_fProgress;
		private byte[] m_aBytes;
		private string m_sError;
		private AssetBundle m_pBundle;
		private bool m_bBundleRead;

		public WWW(string url) : this(url, null)
		{
		}

		private WWW(string url, string cacheFile)
		{
			m_sUrl = url;
			m_sCacheFile = cacheFile;
			CancellationToken token = m_pCancel.Token;
			Task.Run(() => Fetch(token));
		}

		// The bundle at url: read from the cache when this url and version were downloaded before, else downloaded and,
		// when it is a bundle, kept in the cache.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url));
			string file = Path.Combine(Application.persistentDataPath, "WWWCache", Convert.ToHexString(hash) + "-" + version + ".bundle");
			return new WWW(url, file);
		}

		public bool isDone
		{
			get { return m_bDone; }
		}

		// 0..1 of the download (by its Content-Length); 1 when done.
		public float progress
		{
			get { return m_fProgress; }
		}

		// null when the fetch worked; else what failed (e.g. "404 Not Found", or the connection error).
		public string error
		{
			get { return m_bDone ? m_sError : null; }
		}

		public byte[] bytes
		{
			get { return m_bDone ? m_aBytes : null; }
		}

		public string text
		{
			get { return m_bDone && m_aBytes != null ? System.Text.Encoding.UTF8.GetString(m_aBytes) : string.Empty; }
		}

		// The bundle the fetched data holds (format: see AssetBundle); null before it is done, on error, or when it is no bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_bDone || m_aBytes == null)
				{
					return null;
				}
				if (!m_bBundleRead)
				{
					m_bBundleRead = true;
					m_pBundle = AssetBundle.FromBytes(m_aBytes, Path.GetFileNameWithoutExtension(new Uri(m_sUrl).AbsolutePath));
					if (m_pBundle == null)
					{
						Debug.LogError("The data at " + m_sUrl + " is not an asset bundle");
					}
				}
				return m_pBundle;
			}
		}

		public override bool keepWaiting
		{
			get { return !m_bDone; }
		}

		// Stops a fetch still running (it then ends with an error).
		public void Dispose()
		{
			m_pCancel.Cancel();
		}

		private async Task Fetch(CancellationToken token)
		{
			try
			{
				byte[] data;
				if (m_sCacheFile != null && File.Exists(m_sCacheFile))
				{
					data = await File.ReadAllBytesAsync(m_sCacheFile, token);
				}
				else if (m_sUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					data = await File.ReadAllBytesAsync(new Uri(m_sUrl).LocalPath, token);
				}
				else
				{
					data = await Download(token);
					if (data == null)
					{
						return;
					}
				}
				if (m_sCacheFile != null && !File.Exists(m_sCacheFile) && AssetBundle.ScenePaths(data) != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(m_sCacheFile));
					File.WriteAllBytes(m_sCacheFile, data);
				}
				m_aBytes = data;
			}
			catch (Exception e)
			{
				m_sError = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				m_fProgress = 1f;
				m_bDone = true;
			}
		}

		private async Task<byte[]> Download(CancellationToken token)
		{
			using (HttpResponseMessage response = await s_pHttp.GetAsync(m_sUrl, HttpCompletionOption.ResponseHeadersRead, token))
			{
				if (!response.IsSuccessStatusCode)
				{
					m_sError = (int)response.StatusCode + " " + response.ReasonPhrase;
					return null;
				}
				long? total = response.Content.Headers.ContentLength;
				using (Stream stream = await response.Content.ReadAsStreamAsync(token))
				using (MemoryStream memory = new MemoryStream())
				{
					byte[] buffer = new byte[81920];
					int read;
					while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
					{
						memory.Write(buffer, 0, read);
						if (total.HasValue && total.Value > 0)
						{
							m_fProgress = Math.Min(1f, (float)memory.Length / total.Value);
						}
					}
					return memory.ToArray();
				}
			}
		}
	}
}
