/*
 * Sizes the GUITexture's pixel inset to its texture and centres it horizontally, shifted by
 * bottomX, with its bottom edge at bottomY. This is recomputed in Awake, OnEnable and
 * ScreenResolutionChanged.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AlignGuiTextureBC : MonoBehaviour
{
	public int bottomX;

	public int bottomY;

	private GUITexture gui;

	public void Awake()
	{
		this.gui = (GUITexture)this.GetComponent(typeof(GUITexture));
		if (!(this.gui == null))
		{
			Rect rect2 = default(Rect);
			// Integer division: on a 1024-wide screen with bottomX 0 and a 128-wide texture, xMin
			// is 448 and xMax 576.
			rect2.xMin = checked(Screen.width / 2 + this.bottomX - this.gui.texture.width / 2);
			rect2.xMax = checked(Screen.width / 2 + this.bottomX + this.gui.texture.width / 2);
			rect2.yMin = this.bottomY;
			rect2.yMax = checked(this.bottomY + this.gui.texture.height);
			this.gui.pixelInset = rect2;
		}
	}

	public void ScreenResolutionChanged()
	{
		this.Awake();
	}

	public void OnEnable()
	{
		this.Awake();
	}
}
