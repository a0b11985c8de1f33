/*
 * Tints the attached GUIText and places it topX from the left and topY down from the top of the
 * screen, reapplying both on enable and on ScreenResolutionChanged.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AlignGuiTextTL : MonoBehaviour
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
			// Turns a distance from the top into an offset measured upward; on a 768-pixel-high
			// screen with topY 20, the offset y is 748.
			pixelOffset.y = checked(Screen.height - this.topY);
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
