using UnityEngine;
using System.Collections;

/// <summary>
/// The browser's cookies for the score server. Outside a web page there are none, so Initialize
/// loads an empty table.
/// </summary>
public class Cookies : MonoBehaviour
{
	static Cookies _inst = null;

	public static Cookies instance
	{
		get
		{
			if (_inst == null)
			{
				_inst = (Cookies)FindObjectOfType(typeof(Cookies));
				if (_inst == null)
				{
					GameObject go = new GameObject("Cookies");
					_inst = (Cookies)go.AddComponent(typeof(Cookies));
				}
			}
			return _inst;
		}
	}

	public Hashtable cookies = new Hashtable();
	public bool loaded = false;

	public void Initialize()
	{
		cookies = new Hashtable();
		loaded = true;
	}

	public string GetCookie(string name)
	{
		return (string)cookies[name];
	}

	/// <summary>
	/// Kept for this session only; days is how long a browser would keep it.
	/// </summary>
	public void SetCookie(string name, string value, int days)
	{
		cookies[name] = value;
	}
}
