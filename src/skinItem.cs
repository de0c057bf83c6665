/*
 * Extends attachItem with a texture, a display name and tile size.
 */
using UnityEngine;

public class skinItem : attachItem {

	public Texture textureToApply;
	public string skinDisplayName = "Cool Custom Camo";
	public Vector2 tileSize = new Vector2(1,1);



}
