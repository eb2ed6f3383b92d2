using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace BeastQuest.Example
{
	// The bundle server of the bundle-loaded worlds (Sepron, Epos) on this machine: WorldLoader asks
	// <base url>android/<version>/<Level>.unity3d; the answer is the bundle file of stubs/UnityEngine/AssetBundle.cs
	// (first line "AssetBundle", then the scene), the scene itself being built by WorldScene.
	public sealed class BundleServer : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		public int Requests;
		// Milliseconds the answer stops halfway (a download that takes a while, its progress seen between 0 and 1).
		public int HalfwayDelay;

		public static byte[] BundleFile(string level)
		{
			return Encoding.UTF8.GetBytes("AssetBundle\n" + level + "\n");
		}

		// baseUrl: an http URL on 127.0.0.1, as WorldLoader.url (BEASTQUEST_BUNDLE_URL).
		public BundleServer(string baseUrl)
		{
			m_listener.Prefixes.Add(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/");
			m_listener.Start();
			Task.Run(Serve);
		}

		private async Task Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = await m_listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Requests++;
				string file = ctx.Request.Url.Segments[ctx.Request.Url.Segments.Length - 1];
				string level = file.EndsWith(".unity3d") ? file.Substring(0, file.Length - ".unity3d".Length) : null;
				if (level != null && Array.IndexOf(WorldScene.Levels, level) >= 0)
				{
					byte[] data = BundleFile(level);
					int half = data.Length / 2;
					ctx.Response.ContentLength64 = data.Length;
					ctx.Response.OutputStream.Write(data, 0, half);
					ctx.Response.OutputStream.Flush();
					await Task.Delay(HalfwayDelay);
					ctx.Response.OutputStream.Write(data, half, data.Length - half);
				}
				else
				{
					ctx.Response.StatusCode = 404;
				}
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}
}
