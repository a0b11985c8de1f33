/*
 * Lets a scene's main camera override the global render settings. Start saves the current fog,
 * ambient, halo and flare values into the _global_ fields and then applies this component's own
 * values. Reset copies the current global settings into the public fields, so a freshly reset
 * component matches the scene.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Rendering/Per Scene Render Settings")]
[RequireComponent(typeof(Camera))]
public class SceneRenderSettings : MonoBehaviour
{
	public bool fog = false;

	public Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public float fogDensity = 0.01f;

	public Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);

	public float haloStrength = 0.5f;

	public float flareStrength = 1f;

	/// <summary>
	/// These initializers also read RenderSettings, but Start reads the values again just before
	/// overwriting them.
	/// </summary>
	private bool _global_fog = RenderSettings.fog;

	private Color _global_fogColor = RenderSettings.fogColor;

	private float _global_fogDensity = RenderSettings.fogDensity;

	private Color _global_ambientLight = RenderSettings.ambientLight;

	private float _global_haloStrength = RenderSettings.haloStrength;

	private float _global_flareStrength = RenderSettings.flareStrength;

	public void Start()
	{
		// Only a GameObject tagged MainCamera applies its settings; any other GameObject only logs
		// a message.
		if (this.gameObject.tag == "MainCamera")
		{
			this._global_fog = RenderSettings.fog;
			this._global_fogColor = RenderSettings.fogColor;
			this._global_fogDensity = RenderSettings.fogDensity;
			this._global_ambientLight = RenderSettings.ambientLight;
			this._global_haloStrength = RenderSettings.haloStrength;
			this._global_flareStrength = RenderSettings.flareStrength;
			RenderSettings.fog = this.fog;
			RenderSettings.fogColor = this.fogColor;
			RenderSettings.fogDensity = this.fogDensity;
			RenderSettings.ambientLight = this.ambientLight;
			RenderSettings.haloStrength = this.haloStrength;
			RenderSettings.flareStrength = this.flareStrength;
		}
		else
		{
			Debug.Log("SceneRenderSettings attached to a gameobject w/0 MainCamera-tag!");
		}
	}

	public void Reset()
	{
		this.fog = RenderSettings.fog;
		this.fogColor = RenderSettings.fogColor;
		this.fogDensity = RenderSettings.fogDensity;
		this.ambientLight = RenderSettings.ambientLight;
		this.haloStrength = RenderSettings.haloStrength;
		this.flareStrength = RenderSettings.flareStrength;
	}
}
