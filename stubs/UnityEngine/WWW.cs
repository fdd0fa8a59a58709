// Stand-in for the Unity engine (UnityEngine): WWW fetches its URL for real with HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<string> request;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			request = client.GetStringAsync(url);
		}

		/// <summary>A coroutine that yields this waits for the answer (the one wait on the wall clock: the network's).</summary>
		internal void Wait()
		{
			try { request.Wait(); } catch (AggregateException) { }
		}

		public string error
		{
			get
			{
				if (!request.IsCompleted) return null;
				return request.IsFaulted ? request.Exception.GetBaseException().Message : null;
			}
		}

		public string text { get { return request.IsCompleted && !request.IsFaulted ? request.Result : string.Empty; } }
	}
}
