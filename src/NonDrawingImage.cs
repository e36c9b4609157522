/*
 * UI Graphic that emits an empty mesh and ignores dirty marking. It can still receive raycasts and
 * take up a rect like an Image while drawing nothing.
 */
using UnityEngine;

using UnityEngine.Sprites;
using UnityEngine.UI;

public class NonDrawingImage : Graphic {
 
    public override void SetMaterialDirty() { } //Disable material update.
 
    public override void SetVerticesDirty() { } //Disable vertices update,
	
	
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}
