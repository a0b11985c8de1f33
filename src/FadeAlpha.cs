/*
 * Fades the alpha of a named material color from startAlpha to endAlpha over fadeTime seconds,
 * then destroys the object.
 */
using UnityEngine;
using System;

[Serializable]
public class FadeAlpha : MonoBehaviour {
	public string colorName;
	public float startAlpha;
	public float endAlpha;
	public float fadeTime;
	private float timeElapsed;
	private Color col;

	public FadeAlpha()
	{
		colorName = "_TintColor";
		startAlpha = 1f;
		endAlpha = 0f;
		fadeTime = 0.3f;
		timeElapsed = 0f;
	}

	public void Start () {
		col = renderer.material.GetColor(colorName);
		col.a = startAlpha;
	}

	public void Update () {
		timeElapsed += Time.deltaTime;
		// With the defaults, after 0.15 s alphaPercent is 0.5, so alpha is 0.5.
		float alphaPercent = timeElapsed / fadeTime;
		// The clamp to 1 lets the equality check below fire exactly once the fade ends.
		if (alphaPercent > 1)
			alphaPercent = 1;
		col.a = Mathf.Lerp(startAlpha, endAlpha, alphaPercent);
		renderer.material.SetColor(colorName, col);
		if (alphaPercent == 1)
			UnityEngine.Object.Destroy(gameObject);
	}
	
	public void Main(){}
}
