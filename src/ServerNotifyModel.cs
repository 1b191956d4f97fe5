using UnityEngine;
using System.Collections;

/// <summary>
/// Fetches a notice from the notice server and posts "onServerNotifyModel" with data["response"].
/// Nothing is posted when the request fails or the answer cannot be read.
/// </summary>
public class ServerNotifyModel : MonoBehaviour {

	public class Request {
		public string app_id;
		public string api_url;
	}

	/// <summary>
	/// Field names match the keys of the server's JSON.
	/// </summary>
	public class Response {
		public string id;
		public int show_count;
		public string title;
		public string message;
		public string ok_button;
		public string cancel_button;
		public string url;
	}

	public void request(Request req) {
		StartCoroutine(_request(req));
	}

	private IEnumerator _request(Request req) {
		WWW www = new WWW(req.api_url);
		yield return www;
		if (www.error != null) {
			Debug.Log("ServerNotifyModel NG: " + www.error);
			yield break;
		}
		Response res = _read(www.text);
		if (res == null) {
			yield break;
		}
		Hashtable data = new Hashtable();
		data["response"] = res;
		NotificationCenter.DefaultCenter.PostNotification(this, "onServerNotifyModel", data);
	}

	private Response _read(string text) {
		try {
			return LitJson.JsonMapper.ToObject<Response>(text);
		} catch (LitJson.JsonException e) {
			Debug.Log("ServerNotifyModel unreadable: " + e.Message);
			return null;
		}
	}
}
