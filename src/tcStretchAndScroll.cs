/*
 * Animates the mesh's texture coordinates on each physics step. UVs captured at Start are
 * stretched by a wave through FXShader.tcStretch, scrolled by uScale and vScale through
 * FXShader.tcScroll, and written back to the mesh.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class tcStretchAndScroll : MonoBehaviour
{
	public WaveForm waveFunction = WaveForm.sinus;

	public float @base = 2f;

	public float amplitude = 1f;

	public float phase = 0f;

	public float frequency = 0.5f;

	public float uScale = 0.5f;

	public float vScale = 0.25f;

	public float rotationAngle = 120;

	private Vector2[] texCoords;

	private MeshFilter meshFilter;

	public void Start()
	{
		if (this.meshFilter == null)
		{
			this.meshFilter = (MeshFilter)this.GetComponent(typeof(MeshFilter));
		}
		if (this.meshFilter != null && RuntimeServices.op_Equality(this.texCoords, null))
		{
			// Each step passes these stored UVs to tcStretch rather than the previous step's
			// result.
			this.texCoords = this.meshFilter.mesh.uv;
		}
	}

	public void FixedUpdate()
	{
		if (!RuntimeServices.EqualityOperator(this.texCoords, null))
		{
			this.meshFilter.mesh.uv = FXShader.tcStretch(this.texCoords, this.waveFunction, this.@base, this.amplitude, this.frequency, this.phase);
			// The scroll reads back the freshly stretched UVs from the mesh.
			this.meshFilter.mesh.uv = FXShader.tcScroll(this.meshFilter.mesh.uv, this.uScale, this.vScale);
		}
	}
}
