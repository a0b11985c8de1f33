using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AlignGuiTextTL : MonoBehaviour
{
	public int topX;

	public int topY;

	public Color color = new Color(0f, 0f, 0f, 1f);

	/// <summary>
	/// Needs a GUIText. Awake dereferences it without checking.
	/// </summary>
	public void Awake()
	{
		this.guiText.material.color = this.color;
	}

	public void Start()
	{
		if (!(this.guiText == null))
		{
			int num = this.topX;
			Vector2 pixelOffset = this.guiText.pixelOffset;
			float num2 = pixelOffset.x = num;
			Vector2 vector;
			Vector2 vector2 = vector = pixelOffset;
			this.guiText.pixelOffset = vector;
			// Measured down from the top edge. With height 768 and topY 20 it gives 748. Checked
			// arithmetic throws on overflow.
			num = checked(Screen.height - this.topY);
			Vector2 pixelOffset2 = this.guiText.pixelOffset;
			num2 = pixelOffset2.y = num;
			Vector2 vector3;
			Vector2 vector4 = vector3 = pixelOffset2;
			this.guiText.pixelOffset = vector3;
		}
	}

	/// <summary>
	/// Recomputes the offset from the current screen height.
	/// </summary>
	public void ScreenResolutionChanged()
	{
		this.Start();
	}

	public void OnEnable()
	{
		this.Awake();
		this.Start();
	}
}
