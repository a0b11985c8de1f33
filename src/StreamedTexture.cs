/*
 * Downloads an image from url at startup and applies it to this object's material only if it is
 * exactly wid by hei pixels. Errors are logged, and dedicated servers destroy the object.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class StreamedTexture : MonoBehaviour {

	public string url="http://www.google.de/intl/de_de/images/logo.gif";
	public int wid=256; 
	public int hei=64;
	
	public IEnumerator Start () {
		if(MasterServer.dedicatedServer)
			Destroy(this.gameObject);
		WWW www = new WWW(url);
		yield return www;
		if(www.error!=null){
			Debug.Log(www.error);
		}else{
			Texture2D texture=www.texture;
			if(texture.width==wid && texture.height == hei){	
				renderer.material.mainTexture=texture;
			}
		}
		yield return null;
	}
}
