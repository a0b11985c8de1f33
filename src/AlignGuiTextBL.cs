/*
 * Tints the attached GUIText with the chosen color and sets its pixel offset to (topX, topY). Both
 * are reapplied when the component is enabled or receives ScreenResolutionChanged; Start does
 * nothing without a GUIText.
 */
using System;
using UnityEngine;

[Serializable]
public class AlignGuiTextBL : MonoBehaviour
{
	public int topX;

	public int topY;

	public Color color = new Color(0f, 0f, 0f, 1f);

	public void Awake()
	{
		this.guiText.material.color = this.color;
	}

	public void Start()
	{
		if (!(this.guiText == null))
		{
			Vector2 pixelOffset = this.guiText.pixelOffset;
			pixelOffset.x = this.topX;
			this.guiText.pixelOffset = pixelOffset;
			pixelOffset = this.guiText.pixelOffset;
			pixelOffset.y = this.topY;
			this.guiText.pixelOffset = pixelOffset;
		}
	}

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
