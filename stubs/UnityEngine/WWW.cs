// Plain stand-in for the Unity engine (UnityEngine): WWW fetches http(s) with HttpClient and file://
// from disk; an AssetBundle wraps the bytes, its main asset an object named after the file.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task<byte[]> task;
		private AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			task = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : Fetch(url);
		}

		private static async Task<byte[]> Fetch(string url)
		{
			using (HttpResponseMessage response = await http.GetAsync(url))
			{
				if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1. Unity reports download progress in between.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }
		public byte[] bytes { get { return task.Status == TaskStatus.RanToCompletion ? task.Result : new byte[0]; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && isDone && error == null)
					bundle = new AssetBundle { mainAsset = Engine.Prefab(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath)) };
				return bundle;
			}
		}

		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) Object.DestroyImmediate(mainAsset, true);
			destroyed = true;
		}
	}
}
