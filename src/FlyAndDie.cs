/*
 * Destroys its object a set time after Awake, and can stop a particle emitter earlier and fade a
 * renderer and light each frame. Awake schedules StopNow and DestroyNow through Invoke, so their
 * method names must match the strings. Main stores the original alpha and light channels that
 * Update subtracts from. They stay 0 until Main has run.
 */
using UnityEngine;
using System;

[Serializable]
public class FlyAndDie : MonoBehaviour {
	public bool emitter;
	public float emitTimeOut;
	public float deleteTimeOut;
	public bool detachChildren;
	public bool fadeOut;
	public float fadeSeconds;
	public bool onlyFadeIfNoParent;
	private float timer;
	private float originalAlpha;
	private float originalR;
	private float originalG;
	private float originalB;

	public FlyAndDie()
	{
		emitter = false;
		emitTimeOut = 0.5f;
		deleteTimeOut = 1f;
		detachChildren = false;
		fadeOut = false;
		fadeSeconds = 0f;
		onlyFadeIfNoParent = false;
		timer = 0f;
		originalAlpha = 0f;
		originalR = 0f;
		originalG = 0f;
		originalB = 0f;
	}

	public void Awake () {
		// Stopping emission before deletion lets particles already in flight finish. With the
		// defaults, emission stops at 0.5 s and the object goes at 1 s.
		if (emitter) Invoke("StopNow", emitTimeOut);
		Invoke("DestroyNow", deleteTimeOut);
	}

	public void StopNow(){
		particleEmitter.emit = false;
	}

	public void DestroyNow (){
        // Detached children become unparented, so they survive when this object is destroyed.
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        UnityEngine.Object.DestroyObject(gameObject);
	}

	public void Update (){
		timer += Time.deltaTime;
		// This branch fades whether or not there is a parent. The one below fades only while the
		// object has no parent.
		if (fadeOut && !onlyFadeIfNoParent)
		{
			if (renderer) {
				// Alpha drops linearly from the stored value: originalAlpha 1, fadeSeconds 2,
				// after 1 s gives 0.5.
				float tempAlpha = originalAlpha - (timer / fadeSeconds);
				Color tempColor = renderer.material.color;
				tempColor.a = tempAlpha;
				renderer.material.color = tempColor;
			}
			if (light) {
				// Each of red, green and blue drops by timer/fadeSeconds from its own stored
				// value, dimming the light toward black.
				float tempAlpha = originalR - (timer / fadeSeconds);
				Color tempColor = light.color;
				tempColor.r = tempAlpha;
				light.color = tempColor;
				tempAlpha = originalG - (timer / fadeSeconds);
				tempColor = light.color;
				tempColor.g = tempAlpha;
				light.color = tempColor;
				tempAlpha = originalB - (timer / fadeSeconds);
				tempColor = light.color;
				tempColor.b = tempAlpha;
				light.color = tempColor;
			}
		}

        // Runs only when onlyFadeIfNoParent is set and the object currently has no parent. It
        // applies the same linear fade as above.
        if (fadeOut && !transform.parent && onlyFadeIfNoParent)
        {
            if (renderer)
            {
                float tempAlpha = originalAlpha - (timer / fadeSeconds);
                Color tempColor = renderer.material.color;
                tempColor.a = tempAlpha;
                renderer.material.color = tempColor;
            }
            if (light)
            {
                float tempAlpha = originalR - (timer / fadeSeconds);
                Color tempColor = light.color;
                tempColor.r = tempAlpha;
                light.color = tempColor;
                tempAlpha = originalG - (timer / fadeSeconds);
                tempColor = light.color;
                tempColor.g = tempAlpha;
                light.color = tempColor;
                tempAlpha = originalB - (timer / fadeSeconds);
                tempColor = light.color;
                tempColor.b = tempAlpha;
                light.color = tempColor;
            }
        }
	}
	
	public void Main (){
		// These captured values are the starting points for every fade step in Update.
		if (renderer) originalAlpha = renderer.material.color.a;
		if (light)
		{
			originalR = light.color.r;
			originalG = light.color.g;
			originalB = light.color.b;
		}
	}
}
