/*
 * Static helpers that animate mesh data from Time.time. The tc methods return new texture
 * coordinate arrays that are rotated, scrolled, stretched or warped around the UV centre (0.5,
 * 0.5). vertWave and PointOnWave push vertices along their normals, and rgbGen fills a colour
 * array. Eval is the shared periodic function that maps time, frequency and phase onto the chosen
 * WaveForm, and stretch, wave and colour results all pass through it. Each method writes only to a
 * fresh array or vector it returns, so the caller must assign the result back to use it.
 */
using UnityEngine;


[System.Serializable]
public class FXShader : MonoBehaviour
{
	#region Functions
	public static Vector2[] tcRotate(Vector2[] texCoords, float anglesPerSecond)
	{		
		Vector2[] ret =new Vector2[texCoords.Length];	
		// anglesPerSecond is in degrees per second, and dividing PI by 180/anglesPerSecond turns
		// it into radians. For example, at 90 and Time.time 1 the angle is PI/2, cos is 0 and sin
		// is 1, and the UV (1, 0.5) comes out as (0.5, 1).
		float cos = Mathf.Cos((Mathf.PI / (180.0f / (anglesPerSecond))) * Time.time);
		float sin = Mathf.Sin((Mathf.PI / (180.0f / (anglesPerSecond))) * Time.time);
		
		for (int i=0; i<ret.Length; i++) 
		{
			Vector2 coordVec2 = texCoords[i];		
			// Shift to the centre so the turn happens about (0.5, 0.5), then add 0.5 back after
			// rotating.
			coordVec2.x = coordVec2.x - 0.5f;
			coordVec2.y = coordVec2.y - 0.5f;			
			ret[i].x = coordVec2.x * cos + coordVec2.y * sin + 0.5f;
			ret[i].y = coordVec2.x * sin - coordVec2.y * cos + 0.5f;
			
		}
		return ret;
	}
	
	public static Vector2[] tcScroll(Vector2[] texCoords, float uScale, float vScale)
	{		
		Vector2[] ret = new Vector2[texCoords.Length];
		for (int i=0; i<ret.Length; i++) 
		{
			Vector2 coordVec2 = texCoords[i];			
			// The offset grows linearly with time, so with uScale 0.1 the U coordinate has moved
			// by 1, one full texture width, after 10 seconds.
			coordVec2.x = coordVec2.x + Time.time * uScale;
			coordVec2.y = coordVec2.y + Time.time * vScale;
			ret[i].x = coordVec2.x;
			ret[i].y = coordVec2.y;
		}
		return ret;
	}
	
	public static Vector2[] tcStretch(Vector2[] texCoords, WaveForm wave, float _base, float amplitude, float frequency, float phase)
	{		
		Vector2[] ret=new Vector2[texCoords.Length];	
		// Coordinates are scaled by the reciprocal of the wave, so a wave value of 2 halves the
		// spread about the centre and shows the texture twice as large.
		float scale = 1.0f / Eval(wave, _base,  amplitude,  frequency,  phase);
		
		for (int i=0; i<ret.Length; i++) 
		{
			Vector2 coordVec2 = texCoords[i];		
			coordVec2.x = (coordVec2.x - 0.5f) * scale + 0.5f;
			coordVec2.y = (coordVec2.y - 0.5f) * scale + 0.5f;			
			ret[i] = coordVec2;
		}
		return ret;
	}
	
	public static Vector2[] tcTurbulence(Vector2[] texCoords, float amplitude, float frequency, float phase)
	{
		Vector2[] ret = new Vector2[texCoords.Length] ;
		// This time term is shared by every coordinate. Each axis is then displaced by a sine of
		// its own value, so amplitude sets both how far points move and how fast the warp varies
		// across the texture.
		float timeVar = (phase+Time.time)*frequency;
		float amp = amplitude;
		for (int i=0; i<ret.Length; i++)
		{
			Vector2 coordVec2 = texCoords[i];
			coordVec2.x = coordVec2.x + Mathf.Sin((coordVec2.x*amp+timeVar) *Mathf.PI)*amp;
			coordVec2.y = coordVec2.y + Mathf.Sin((coordVec2.y*amp+timeVar) *Mathf.PI)*amp;
			ret[i] = coordVec2;
		}
		return ret;
	}
	
	public static Vector3[] vertWave(Vector3[] verts, Vector3[] normals, WaveForm wave, float _base, float amplitude, float frequency, float phase, float waveSize)
	{		
		Vector3[] ret = new Vector3[verts.Length];
		float offset;
		float scale;
		Vector3 normal;
		Vector3 vert;
		for (int i=0; i<ret.Length; i++) 
		{
			// normals is indexed up to the vertex count, so it needs at least as many entries as
			// verts.
			normal = normals[i];
			vert = verts[i]; 
			
			// Summing the coordinates gives each vertex its own phase. With waveSize 0 the whole
			// mesh moves in step, and larger values turn the motion into a travelling ripple.
			offset = (vert.x + vert.y + vert.z) * waveSize;
			scale = Eval(wave,_base,amplitude,frequency,phase+offset);
			ret[i].x = vert.x + scale*normal.x;
			ret[i].y = vert.y + scale*normal.y ;
			ret[i].z = vert.z + scale*normal.z;
		}
		return ret;
	}
	
	public static Vector3 PointOnWave(Vector3 vert, Vector3 normal, WaveForm wave, float _base, float amplitude, float frequency, float phase, float waveSize)
	{		
		Vector3 ret = new Vector3();
		float offset;
		float scale;
		Vector3 nrm;
		Vector3 vec;
		
		nrm = normal;
		vec = vert;
		
		// This is the same displacement as one vertWave vertex, so both give matching positions
		// for the same arguments.
		offset = (vec.x + vec.y + vec.z) * waveSize;
		scale = Eval(wave,_base, amplitude, frequency, phase + offset);
		ret.x = vec.x + scale * nrm.x;
		ret.y = vec.y + scale * nrm.y;
		ret.z = vec.z + scale * nrm.z;
		return ret;
	}
	
	
	public static Color[] rgbGen(Color[] clrs, WaveForm wave, float _base, float amplitude, float frequency, float phase)
	{		
		Color[] ret = new Color[clrs.Length];
		float value;
		print(clrs.Length);
		
		for (int i=0; i<ret.Length; i++)
		{
			// Eval takes no per-element input, so every colour in the array, and all four of its
			// channels, get the same value in a given call.
			value = Eval(wave, _base, amplitude, frequency, phase);
			print(value);
			ret[i].r = value;
			ret[i].g = value;
			ret[i].b = value;
			ret[i].a = value;
		}
		return ret;
	}
	
	public static float Eval(WaveForm wave,float _base,float amplitude, float frequency, float phase)
	{		
		// Only the fraction is kept, so value is the position in the current cycle in [0, 1),
		// whatever the sign or size of the time term.
		float value = (Time.time+phase)*frequency ;
		float offset = 0.0f;
		value = value - Mathf.Floor (value);
		switch(wave)
		{
		case WaveForm.sinus:
			offset = Mathf.Sin (value*2*Mathf.PI);
			break;
		// The triangle rises from -1 at value 0 to 1 at 0.5 and then falls back. For example,
		// value 0.75 gives -4*0.75+3 = 0.
		case WaveForm.triangle:
			if (value < 0.5f)
				offset = 4.0f * value - 1.0f;
			else
				offset = -4.0f * value + 3.0f;
			break;
		case WaveForm.square:
			if (value < 0.5f)
				offset = 1.0f;
			else
				offset = -1.0f;
			break;
		// The sawtooth ranges over [0, 1), not over [-1, 1] like the sine, triangle and square
		// cases.
		case WaveForm.sawtooth:
			offset = value;
			break;
		case WaveForm.inverseSawtooth:
			offset = 1.0f - value;
			break;
		// Noise ignores time and phase and draws a fresh random number in [-1, 1] on each call.
		case WaveForm.noise:
			offset = 1 - Random.value*2;
			break;
		default:
			offset = 1.0f;
			break;
		}
		
		// The shape is scaled and then shifted, so base 1 and amplitude 0.5 keep the symmetric
		// waves between 0.5 and 1.5.
		return offset*amplitude+_base;
	}
	
	/// <summary>
	/// Sets alpha on the material of the MeshRenderer on transf and recurses through every
	/// descendant. A transform with no renderer or material is skipped, but its children are still
	/// visited.
	/// </summary>
	public static void SetMaterialAlpha(Transform transf, float alpha)
	{
		Material mat = null;
		
		MeshRenderer mrend = null;
		mrend = (MeshRenderer)transf.GetComponent(typeof(MeshRenderer));
		if (mrend) 
		{
			mat = mrend.material;
			if (mat != null) 
			{
				Color color = mat.color;
				color.a = alpha;
				mat.color = color;
			}
		}
		foreach (Transform child in transf) 
		{
			SetMaterialAlpha(child, alpha);
		}
	}
	#endregion
}
