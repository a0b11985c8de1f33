/*
 * In Awake only, sizes the GUITexture's inset to its texture and puts its top-left corner topX
 * from the left and topY down from the top of the screen. Nothing is done when no GUITexture is
 * attached.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AlignGuiTextureTL : MonoBehaviour
{
	public int topX;

	public int topY;

	public float percent = 100f;

	private GUITexture gui;

	public void Awake()
	{
		this.gui = (GUITexture)this.GetComponent(typeof(GUITexture));
		if (!(this.gui == null))
		{
			int screenHeight = Screen.height;
			Rect rect2 = default(Rect);
			rect2.xMin = (float)this.topX;
			object lhs = this.topX;
			// The texture width and height are read and combined through late-bound runtime calls,
			// and the result is unboxed to a float.
			object propertyObject = RuntimeServices.GetProperty(this.gui.texture, "width");
			rect2.xMax = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", lhs, propertyObject));
			object lhs2 = checked(screenHeight - this.topY);
			object propertyObject2 = RuntimeServices.GetProperty(this.gui.texture, "height");
			// yMin is the top edge (Screen.height minus topY) less the texture height, so the rect
			// hangs downward from that edge.
			rect2.yMin = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", lhs2, propertyObject2));
			rect2.yMax = checked(screenHeight - this.topY);
			this.gui.pixelInset = rect2;
		}
	}
}
