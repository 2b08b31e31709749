// Stand-in for the game's challenge server: a small HTTP server on 127.0.0.1 that keeps challenges in
// memory and answers the form requests Manager_Challenges sends, in the formats it writes and parses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

/// <summary>
/// POST to Url with a form field "request" (send, pollnew, pollcompleted, pollall, pollnewme,
/// pollcompletedme, pollallme, completed, seen); GET Url + "status" answers "OK".
/// A poll answers ';'-separated records of 9 ',' fields - ID, challengerId, challengeeId, game,
/// targetScore, date, completedScore, completed (0/1), seen (0/1) - or "0" when there are none.
/// send, completed and seen answer "1", or "0" when a field or the challenge is missing.
/// </summary>
public class ChallengeServer : IDisposable
{
	private class Record
	{
		public int id;
		public string challengerId, challengeeId, game;
		public int targetScore, completedScore;
		public DateTime date;
		public bool completed, seen;
	}

	private readonly List<Record> records = new List<Record>();
	private int nextId = 1;
	private HttpListener listener;
	private Thread thread;

	/// <summary>Starts listening on a free port of 127.0.0.1 and returns the base address.</summary>
	public string Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		string url = "http://127.0.0.1:" + port + "/challenge/";
		listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true, Name = "ChallengeServer" };
		thread.Start();
		return url;
	}

	public void Stop()
	{
		if (listener == null)
			return;
		listener.Close();
		thread.Join();
		listener = null;
	}

	public void Dispose()
	{
		Stop();
	}

	private void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return; // closed by Stop
			}

			try
			{
				string answer;
				if (context.Request.HttpMethod == "GET")
				{
					answer = context.Request.Url.AbsolutePath.EndsWith("/status") ? "OK" : "0";
				}
				else
				{
					string body;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
						body = reader.ReadToEnd();
					lock (records)
						answer = Answer(HttpUtility.ParseQueryString(body));
				}

				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "text/plain";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException || e is IOException)
			{
				// the caller went away, or Stop closed the listener while this request was answered
			}
		}
	}

	private string Answer(NameValueCollection form)
	{
		switch (form["request"])
		{
			case "send":
				int targetScore;
				if (form["challengerId"] == null || form["challengeeId"] == null || form["game"] == null || !int.TryParse(form["targetScore"], out targetScore))
					return "0";
				records.Add(new Record
				{
					id = nextId++,
					challengerId = form["challengerId"],
					challengeeId = form["challengeeId"],
					game = form["game"],
					targetScore = targetScore,
					date = DateTime.UtcNow
				});
				return "1";
			case "pollnew":
				return Poll(r => r.challengeeId == form["challengeeId"] && !r.completed);
			case "pollcompleted":
				return Poll(r => r.challengeeId == form["challengeeId"] && r.completed);
			case "pollall":
				return Poll(r => r.challengeeId == form["challengeeId"]);
			case "pollnewme":
				return Poll(r => r.challengerId == form["challengerId"] && !r.completed);
			// A completed challenge is reported to its sender until the sender marks it seen.
			case "pollcompletedme":
				return Poll(r => r.challengerId == form["challengerId"] && r.completed && !r.seen);
			case "pollallme":
				return Poll(r => r.challengerId == form["challengerId"]);
			case "completed":
				Record done = Find(form["id"]);
				int completedScore;
				if (done == null || !int.TryParse(form["completedScore"], out completedScore))
					return "0";
				done.completed = true;
				done.completedScore = completedScore;
				return "1";
			case "seen":
				Record seen = Find(form["id"]);
				if (seen == null)
					return "0";
				seen.seen = true;
				return "1";
			default:
				return "0";
		}
	}

	private Record Find(string id)
	{
		foreach (Record r in records)
			if (r.id.ToString() == id)
				return r;
		return null;
	}

	private string Poll(Predicate<Record> match)
	{
		List<string> lines = new List<string>();
		foreach (Record r in records)
		{
			if (match(r))
				lines.Add(r.id + "," + r.challengerId + "," + r.challengeeId + "," + r.game + "," + r.targetScore + "," + r.date.ToString("s") + "," + r.completedScore + "," + (r.completed ? "1" : "0") + "," + (r.seen ? "1" : "0"));
		}
		return lines.Count == 0 ? "0" : string.Join(";", lines);
	}
}
