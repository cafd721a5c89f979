/*
 * Holds one renderer, its instance and shared materials, and a custom alpha value; the class only
 * stores data.
 */
using UnityEngine;

public class RendererMember {
	public Renderer rendererProp { get; set; }
	public Material materialProp { get; set; }
	public Material sharedMaterialProp { get; set; }

	public float customAlpha { get; set; }

}
