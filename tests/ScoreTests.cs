/*
 * Runs real HTTP score requests against a local ScoreServer. Url picks a free loopback port and
 * starts the server there with a hash key, Play.Start is given the URL, and Until pumps frames
 * while the request completes. The tests cover a saved score, a save refused when the server's key
 * differs, a failed key fetch, the debug keys, and HighScoreManager's key request.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class ScoreTests
{
	static string Url(out ScoreServer server, string hashKey = ScoreServer.DefaultHashKey)
	{
		// Binding port 0 lets the system choose a free port, which is read back and released so
		// ScoreServer can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new ScoreServer(port, hashKey);
		return "http://127.0.0.1:" + port;
	}

	// The requests are real, so frames run until the answer is in.
	static void Until(Func<bool> done)
	{
		// Allows at most 500 rounds of one frame plus a 10 ms sleep, about five seconds and frame
		// time, before the final assert.
		for (int i = 0; i < 500 && !done(); i++)
		{
			Engine.Frame();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	[Fact]
	public void ASubmittedScoreIsSavedWithItsCheck()
	{
		ScoreServer server;
		Play.Start("Titles", null, null, Url(out server));
		WBScoring scoring = WBScoring.instance;
		Until(() => scoring.isInitialized);
		scoring.SubmitScore(250, 3);
		Until(() => scoring.submitCompleted);
		server.Stop();
		Assert.True(scoring.submitSucceeded);
		Assert.Equal(new[] { "game=&score=250&level=3&opt1=0&opt2=0" }, server.scores);
		Assert.Contains("/games/score/save?game=&score=250&level=3", scoring.debugReport);
	}

	[Fact]
	public void ASaveWhoseCheckDoesNotMatchIsRefused()
	{
		ScoreServer server;
		// The server is built with a different hash key, so the check fails and nothing is stored.
		Play.Start("Titles", null, null, Url(out server, "another key"));
		WBScoring scoring = WBScoring.instance;
		scoring.SubmitScore(250);
		Until(() => scoring.submitCompleted);
		server.Stop();
		Assert.False(scoring.submitSucceeded);
		Assert.Empty(server.scores);
		Assert.Contains("result=failure", scoring.debugReport);
	}

	[Fact]
	public void WithoutAKeyASubmitEndsUnsent()
	{
		ScoreServer server;
		string url = Url(out server);
		// Stopping the server before the start makes the key request fail, so the submit ends
		// without sending.
		server.Stop();
		Play.Start("Titles", null, null, url);
		WBScoring scoring = WBScoring.instance;
		scoring.SubmitScore(250);
		Until(() => scoring.submitCompleted);
		Assert.False(scoring.submitSucceeded);
		Assert.Contains("failure obtaining key.", scoring.debugReport);
	}

	[Fact]
	public void TheDebugKeysSubmitDumpClearAndHide()
	{
		ScoreServer server;
		Play.Start("Titles", null, null, Url(out server));
		WBScoring scoring = WBScoring.instance;
		// k submits a score, which the j dump shows as 200; h toggles the debug text and c clears
		// the report.
		Play.Press("k");
		Until(() => scoring.submitCompleted);
		Play.Press("j");
		Until(() => scoring.debugReport.Contains("Data dump:\ngame=&score=200"));
		server.Stop();
		Assert.True(Play.Shows("cookies: 0"));
		Assert.True(Play.Shows(scoring.debugReport));
		Play.Press("h");
		Assert.False(Play.Shows("cookies: 0"));
		Play.Press("h");
		Play.Press("c");
		Assert.Equal("", scoring.debugReport);
		Assert.True(Play.Shows("cookies: 0"));
	}

	[Fact]
	public void HighScoreManagerAsksForAKeyForItsGame()
	{
		ScoreServer server;
		string url = Url(out server);
		Play.Start("Titles");
		Engine.pageUrl = url;
		HighScoreManager manager = (HighScoreManager)new GameObject("Scores").AddComponent(typeof(HighScoreManager));
		manager.gameIdentifier = "arena";
		manager.getGetKey();
		Until(() => { lock (server.scores) return server.keys.ContainsValue("arena"); });
		server.Stop();
	}
}
