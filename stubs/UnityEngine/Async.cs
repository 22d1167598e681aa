// Stand-in for the Unity engine (UnityEngine): coroutine handles, yield instructions, async operations and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction { }

	// A running coroutine; yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitingOn;
		internal int yieldFrame;
		internal double resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	// Waits in scaled game time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A scene load; done once Application switched the scene.
	public class AsyncOperation : YieldInstruction
	{
		bool done;

		public bool isDone { get { return done; } }

		public float progress { get { return done ? 1f : 0f; } }

		public int priority { get; set; }

		internal void Complete() { done = true; }
	}

	// A real HTTP GET run in the background. A coroutine that yields it resumes on a later frame once
	// it is done; the frame waits (up to 10 s real time) for the answer, so tests stay deterministic.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string requestUrl;
		readonly Task task;
		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			requestUrl = url;
			task = Task.Run(() => Fetch(url));
		}

		async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
				{
					data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public string url { get { return requestUrl; } }

		public bool isDone { get { return done; } }

		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }

		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }

		internal void WaitDone()
		{
			if (!done) task.Wait(TimeSpan.FromSeconds(10));
		}

		public void Dispose() { }
	}
}
