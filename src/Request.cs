/*
 * Wraps one HTTP call in a throwaway GameObject. Make builds it, and Unity then runs the Start
 * coroutine, which either posts the JSON as a UTF-8 body or sends a GET with the JSON appended
 * after "?". It then raises OnError or OnComplete and destroys itself. Callers subscribe right
 * after Make, before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Request : MonoBehaviour {
	public string method;
    public bool postRequest;
    internal string url;
    internal string jsonString;
    internal WWW www;

    public event System.Action<Request> OnComplete;

    public event System.Action<Request> OnError;

	IEnumerator Start () {
		if (postRequest) 
        {
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";

			// The body is UTF-8, so non-ASCII characters in the JSON survive.
			var encodedString = System.Text.Encoding.UTF8.GetBytes(jsonString);
			www = new WWW(url, encodedString, headers);
		} 
        else 
        {
			www = new WWW(url);
		}

		// Suspends until the WWW finishes; a non-empty error selects OnError instead of
		// OnComplete.
		yield return www;

        if(! string.IsNullOrEmpty(www.error))
        {
        	if(OnError != null)
        	{
        		OnError (this);
        	}
        }
        else
        {
        	if(OnComplete != null)
        	{
        		OnComplete (this);
        	}
        }

        www.Dispose();
        Destroy(gameObject);
	}

    void OnDestroy () {
        // Clearing the handlers leaves the destroyed request holding no subscriber references.
        OnError = null;
        OnComplete = null;
    }
		
	public static Request Make (string url, string jsonString, bool postRequest) 
    {
		GameObject o = new GameObject("Request");
		Request r = o.AddComponent<Request>();
		r.url = url;
		r.postRequest = postRequest;
		r.jsonString = jsonString;

		if (!postRequest) 
        {
			r.url = r.url + "?" + jsonString;
		}
		return r;
	}
}
