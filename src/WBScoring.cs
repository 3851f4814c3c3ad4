/*
 * Talks to a high-score web service through WWW coroutines and keeps a running text log in result.
 * SetSiteURL, called directly from Start or by the host page in a web player, sets the server,
 * starts cookie loading, creates the MD5 hasher and requests a session key. Submit waits until
 * both the cookies and that key are ready, then sends the score with an MD5 check value built by
 * CryptWB, and reports through submitCompleted and submitSucceeded. In debug mode, hotkeys and an
 * on-screen panel expose the log and cookies.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;


public class WBScoring : MonoBehaviour {

	/// <summary>
	/// Path and query prefixes appended to site; gameID completes each one.
	/// </summary>
	const string login   = "/games/score/get-key?game=";
	const string dump    = "/games/score/dump?game=";
	private const string submit = "/games/score/save?game=";
	private const string hashkey = "HASH_KEY_PLACEHOLDER";

	public bool debug = true;
	public bool showDebug = true;
	public string site = "http://staging.scores.example";
	public string gameID = "";
	
	private string username = "";
	private string key = "";
	private string result = "no response yet.... ";
	/// <summary>
	/// Set true only by ObtainKey on a success reply; keyFailed marks the opposite outcome, and
	/// Submit waits on both.
	/// </summary>
	private bool ready = false;
	private bool submitOk = false;
	private bool submitDone = false;
	private bool keyFailed = false;

    private System.Security.Cryptography.MD5 md5;
	
	static WBScoring _inst = null;
	
	public string debugReport {
		get {
			return result;
		}
	}

	public bool submitSucceeded {
		get {
			return submitOk;
		}
	}
	
	public bool submitCompleted {
		get {
			return submitDone;
		}
	}

	public bool isInitialized {
		get {
			return ready;
		}
	}
	
	
	/// <summary>
	/// Finds any WBScoring in the scene, else creates one on a new GameObject; the result is cached
	/// until OnDisable clears it.
	/// </summary>
	public static WBScoring instance {
		get {
			if (_inst == null) {
				_inst = (WBScoring) GameObject.FindObjectOfType(typeof(WBScoring));
				
				if (_inst == null) {
					GameObject go = new GameObject ("WBScoring");
					_inst = (WBScoring) go.AddComponent(typeof(WBScoring));
				}
			}
			return _inst;
		}
	}
	
	
	void OnDisable() {
		_inst = null;
	}
	
	
	// Use this for initialization
	void Start () {
        // On a web player no request starts here; nothing is fetched until SetSiteURL runs.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            // if embedded as a web player, ask this page where it was loaded from
            Application.ExternalCall("QueryHighScoreServerURL");
        }
        else
        {
            // use the configured url of the high score server
            SetSiteURL(site);
        }
	}

	/// <summary>
	/// Missing values default to 0; e.g. SubmitScore(200) sends score 200 with level, opt1 and opt2
	/// all 0.
	/// </summary>
	public Coroutine SubmitScore(int score) {
		return SubmitScore(score, 0);
	}

	public Coroutine SubmitScore(int score, int level) {
		return SubmitScore(score, level, 0);
	}

    public Coroutine SubmitScore(int score, int level, int opt1)
    {
        return SubmitScore(score, level, opt1, 0);
    }

	public Coroutine SubmitScore(int score, int level, int opt1, int opt2) {
		return StartCoroutine(Submit(score.ToString(), level.ToString(), opt1.ToString(), opt2.ToString()));
	}

	public Coroutine GetDump() {
		return StartCoroutine(Dump());
	}

	IEnumerator Dump() {
		WWW www = new WWW(site+dump+gameID);
		yield return www;
		result += "\nData dump:\n"+www.data;
	}

	IEnumerator ObtainKey() {
		// construct a URL for a login - use our website domain and append the key
		// construct a URL
		WWW www = new WWW(site+login+gameID);
		yield return www;

		// Parsed before the error check; an empty reply parses to an empty table, leaving ready
		// false.
		Hashtable t = ParseServerResponse(www.data);
		
		// check for errors
		if (www.error != null) {
			result += "error requesting key:\n" + www.error + "\n" + site + login + gameID + "\n";
		} else {
			// no errors, output the www.data response to the console in case we need it
			result += www.data + "\n";
			
			// verify we received a result and it was a success
			if (t.Contains("result")) {
				// ready becomes true only when the reply's result value is exactly success.
				ready = ((string) t["result"] == "success");
			}
		}
		// successfully negotiated a key!
		if (ready) {
			key = (string) t["key"];
			result += "success obtaining key: " + key + "\n";
			
			Debug.Log ("Key obtained.");
		} else {
			result += "failure obtaining key.\n";
			// Lets a waiting Submit give up instead of looping on.
			keyFailed = true;
		}
	}

	public void SetSiteURL(string url) {
		// the htmlpage scripts call this to set the server url
        site = url;
		Debug.Log("Initializing scoring module to url: " + site + ". Checking for cookies");
		Cookies.instance.Initialize();

        // Crypt uses md5, so scores can only be hashed after SetSiteURL has run once.
        md5 = MD5.Create();

		// The key is fetched once; a later call keeps the existing key but still reinitializes
		// cookies and the hasher.
		if (key == "") {
			// STEP ONE: Lets talk to the login server and get a unique key that validates our session ID
			// New coroutine - the game will not block while it's negotiating
			StartCoroutine(ObtainKey());
		}	
	}
	
	IEnumerator Submit(string score, string level, string opt1, string opt2) {
		// We must assume that the user cannot submit to the high scores until they log in (ready == false)
		// or until they are known to be a valid member
		submitOk = false;
		// Both flags reset so a caller polling submitCompleted sees this attempt, not the previous
		// one.
		submitDone = false;

		// STEP TWO: Wait until the login process is complete (cookies are loaded, and we have a valid key)
		while (!Cookies.instance.loaded || !ready) {
			// check to see if we got cookies back yet, and also if the key login worked
			if (keyFailed) {
				// No key will come, so the score is not sent.
				submitDone = true;
				yield break;
			}
			// Yields one frame between checks.
			yield return 1;
		}

		// assume we have cookies AND a key. Retrieve the username.
		username = Cookies.instance.GetCookie("username");
		
		// STEP THREE: We received a key and cookies - send a high score request
		WWW www2 = new WWW(site + submit + gameID + "&score=" + score + "&level=" + level + "&opt1=" + opt1 + "&opt2=" + opt2 + "&k=" + key + "&h=" + CryptWB(score, level, opt1, opt2));
		result += www2.url + "\n\n";
		yield return www2;
		// No yield follows, so submitOk is final in the same frame that submitCompleted turns
		// true.
		submitDone = true;
		// check for errors
		if (www2.error != null) {
			result += "error\n" + www2.error + "\n" + site + login + gameID + "\n";
		}
		else {
			// no errors, output the www2.data response to the console in case we need it
			result += www2.data + "\n";
			
			// verify we received a result and it was a success
			Hashtable t2 = ParseServerResponse(www2.data);
			if (t2.Contains("result")) {
				submitOk = ((string) t2["result"] == "success");
			}
		}
	}
	
	string CryptWB(string score, string level, string opt1, string opt2) {
		// Lowercased before hashkey is appended; e.g. key ab, gameID g, username Bob, score 200
		// and zeros give abgbob200000 plus hashkey.
		return Crypt((key + gameID + username + score + level + opt1 + opt2).ToLower() + hashkey);
	}

    /// <summary>
    /// MD5 yields 16 bytes, so the returned string is 32 hex characters.
    /// </summary>
    string Crypt(string data)
    {
        // Convert the input string to a byte array and compute the hash.
        byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(data));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < hash.Length; i++)
        {
            // x2 writes two lowercase hex digits, e.g. byte 10 becomes 0a.
            sBuilder.Append(hash[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }

	Hashtable ParseServerResponse(string response) {
		// server sends back arguments as querystrings
		// convert the querystring into a hashtable using standard querystring syntax
		Hashtable rt = new Hashtable();
		
		// split into parameter->value pairs
		string[] queries = response.Split (new char[]{'&' });
		foreach (string query in queries) {
			// split each parameter into name and value
			string[] keyValue = query.Split (new char[]{'=' });
			if (keyValue.Length == 2) {
				// add a new element to the return hashtable - the server should
				// URL-encode everything it doesn't want treated as a
				// control character
				rt [keyValue[0].Trim()] = keyValue [1];
			}
		}
		return rt;
	}
					
	void Update() {
		// All hotkeys work only while debug is set; K and J start real requests.
		if (debug) {
			if (Input.GetKeyDown(KeyCode.C)) {
				// clear the debug output
				result = "";
			}
			if (Input.GetKeyDown (KeyCode.H)) {
				// toggle display the debug window
				showDebug = !showDebug;
			}
			if (Input.GetKeyDown (KeyCode.K)) {
				// submit a high score
				SubmitScore(200);
			}
			if (Input.GetKeyDown (KeyCode.J)) {
				// request a data dump
				GetDump();
			}
		}
	}

	void FakeCookies() {
		Cookies.instance.SetCookie("username", "testplayer1", 1);
	}
	
	void OnGUI() {
		if (debug && showDebug) {
			// display log information on-screen
			Rect debugRect = new Rect(200,40,400,500);
			GUI.TextArea(debugRect, result);
			
			if (Cookies.instance.loaded) {
				Rect rect = new Rect (0, 0, 200, 20);
				GUI.Label (rect, "cookies: " + Cookies.instance.cookies.Count);
				
				// Each cookie gets a 20-pixel row below the count label.
				int i = 20;
							
				foreach (DictionaryEntry cookie in Cookies.instance.cookies) {
					Rect rect2 = new Rect (0, i, 200, 20);
					GUI.Label (rect2, cookie.Key + "=" + cookie.Value);
					
					i+=20;
				}
			} else {
				Rect rect = new Rect (0, 0, 200, 20);
				GUI.Label (rect, "No cookies yet. loaded = " + Cookies.instance.loaded);
			}
		}
	}
}
