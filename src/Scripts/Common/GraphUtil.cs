/*
 * Reads the picture address nested as picture, data, url in a parsed graph answer, and loads an
 * image from an address in a coroutine run on the given MonoBehaviour, handing the callback the
 * texture, or null when the request reports an error.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GraphUtil {

	// dict["picture"]["data"]["url"]
	public static string DeserializePictureURL(Dictionary<string, object> dict) {
		var picture = dict["picture"] as Dictionary<string, object>;
		var data = picture["data"] as Dictionary<string, object>;
		return data["url"] as string;
	}

	// behaviour 위에서 url 의 이미지를 받아 callback 에 넘긴다. 오류면 null.
	public static void LoadImgFromURL(MonoBehaviour behaviour, string url, Action<Texture2D> callback) {
		behaviour.StartCoroutine(LoadImg(url, callback));
	}

	static IEnumerator LoadImg(string url, Action<Texture2D> callback) {
		WWW www = new WWW(url);
		yield return www;
		callback(www.error == null ? www.texture : null);
	}
}
