/*
 * Groups a transform with its material, shared material, shader, renderers held in several
 * collection forms, and a custom alpha. renderersList starts empty; every other member starts
 * unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformPlusColor{

	public Transform tran { get; set; }
	public Material material { get; set; }
	public Material sharedMaterial { get; set; }
	public MeshRenderer meshRenderer { get; set; }
	public List<MeshRenderer> meshRendererList { get; set; }
	public Renderer[] meshRendererArray { get; set; }
	public List<RendererMember> renderersList = new List<RendererMember>();
	public float customAlpha { get; set; }
	
	public Shader customShader { get; set; }
}
