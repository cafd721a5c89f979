/*
 * Fades and hides level objects by their distance from a reference transform, re-evaluated every
 * frame once StartBoardChecking starts its coroutine. Objects in transColorList keep their own
 * look within range. Beyond it they either fade their custom alpha or switch to a transparent
 * vertex-lit shader, and are deactivated when the alpha reaches 0. Objects in changeList, filled
 * through AddGameObjectToList, take the shared bullet material within range and fade the same way
 * beyond it. Distances are squared, so visibleDist is a squared radius.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoardManager: MonoBehaviour
{
	#region singleton
	public static BoardManager Instance;
	#endregion

	public GameObject boardWrapper;  
	public List<TransformPlusColor> transColorList = new List<TransformPlusColor>();
	public List<TransformPlusColor> changeList = new List<TransformPlusColor>();
	public Material bulletSharedMaterial;
	private Shader _vertexLitTrans;
	/// <summary>
	/// The player transform by default, or the main camera when the level has a camera movement
	/// script; Start reads CameraManager.Instance and ControlHandler.Instance to choose.
	/// </summary>
	public Transform ObjectDistChecking;
	private float _defaultStepperAlpha = 1f;

	/// <summary>
	/// Fade rate per unit of squared distance beyond visibleDist: with visibleDist 20 and a rate of
	/// 0.5, alpha is 0.5 at 21 and 0 at 22.
	/// </summary>
	public float disappearingTime = 0.5f;
	/// <summary>
	/// Compared with sqrMagnitude, so 20 means a radius of about 4.5 units.
	/// </summary>
	public float visibleDist = 20f;

	public void AddGameObjectToList(GameObject obj)
	{
        var transformPlusColor = new TransformPlusColor();
        transformPlusColor.tran = obj.transform;
        RendererMember rendererMember = new RendererMember();

        // Only the first renderer found on obj or its children is recorded.
        Renderer renderer = obj.GetComponentInChildren<Renderer>();
        rendererMember.rendererProp = renderer;
        rendererMember.sharedMaterialProp= renderer.sharedMaterial;
        rendererMember.materialProp = renderer.material;

        transformPlusColor.renderersList.Add(rendererMember);
        changeList.Add(transformPlusColor);
	}

    public void RemoveGameObjFromList(GameObject obj)
	{
		// With no matching entry FirstOrDefault yields null, and the Remove call leaves the list
		// unchanged.
		changeList.Remove(changeList.FirstOrDefault(arg => arg.tran == obj.transform));
	}

	void Start()
	{
		_vertexLitTrans = Shader.Find("Legacy Shaders/Transparent/VertexLit");
        if (CameraManager.IfCameraHasCameraMovementScript())
		{
			ObjectDistChecking = Camera.main.transform;
			// The squared radius grows by 10000, so with the default 20 objects stay fully visible
			// out to about 100 units from the camera.
			visibleDist += 10000f;
		}
		else
		{
			ObjectDistChecking = ControlHandler.Instance.PlayerTrans;
		}  
	}

	public void StartBoardChecking()
	{
        StartCoroutine(SetTransparencyAndIsActiveCoroutine());
	}


     IEnumerator SetTransparencyAndIsActiveCoroutine()
     {
        while (true)
        {
            SetTransparencyAndIsActive();
            yield return null;
        }
     }

     IEnumerator SetIsActiveCoroutine()
     {
         while (true)
         {
             SetIsActive();  
             yield return null;
         }
     }

	void SetTransparencyAndIsActive()
	{
		foreach (TransformPlusColor item in transColorList)
		{
			float dist = (ObjectDistChecking.position - item.tran.position).sqrMagnitude;
			if (dist <= visibleDist)
			{
                item.tran.gameObject.SetActive(true);
                foreach (RendererMember rend in item.renderersList)
                {
                    // A customAlpha of 0 means the renderer has none. Restoring sharedMaterial
                    // then undoes the transparent shader set while the object was out of range.
                    if (rend.customAlpha != 0f)
                        rend.rendererProp.material.color = new Color(rend.materialProp.color.r, rend.materialProp.color.g, rend.materialProp.color.b, rend.customAlpha);
                    else
                        rend.rendererProp.sharedMaterial = rend.sharedMaterialProp;
                }

			}
			else
			{
                foreach (RendererMember rend in item.renderersList)
                {
                    if (rend.customAlpha != 0f)
                    {
                        // Same fade fraction as the plain case, scaled by the custom alpha:
                        // customAlpha 0.8, a squared distance 1 beyond visibleDist and a rate of
                        // 0.5 give 0.4.
                        float newAlpha = rend.customAlpha - ((dist - visibleDist) * disappearingTime * rend.customAlpha);
                        if (newAlpha > 0)
                            rend.rendererProp.material.color = new Color(rend.materialProp.color.r, rend.materialProp.color.g, rend.materialProp.color.b, newAlpha);
                        else
                            item.tran.gameObject.SetActive(false);
                    }
                    else
                    {
                        var newAlpha = 1 - (dist - visibleDist) * disappearingTime;
                        if (newAlpha > 0)
                        {
                            item.tran.gameObject.SetActive(true);
                            rend.rendererProp.material.shader = _vertexLitTrans;
                            rend.rendererProp.material.color = new Color(1, 1, 1, newAlpha);
                        }
                        else
                        {
                            item.tran.gameObject.SetActive(false);
                        }
                    }
                }
			}
		}
		foreach (TransformPlusColor item in changeList)
		{
			float dist = (ObjectDistChecking.position - item.tran.position).sqrMagnitude;
			if (dist <= visibleDist)
			{
				item.tran.gameObject.SetActive(true);
                foreach (RendererMember rend in item.renderersList)
                {
                    // Within range every changeList renderer takes the shared bullet material,
                    // whatever material it had before.
                    rend.rendererProp.sharedMaterial = bulletSharedMaterial;
                }
			}
			else
			{
                foreach (RendererMember rend in item.renderersList)
                {
                    // These fade like the others beyond range, but nothing here deactivates them;
                    // at alpha 0 or below they are left as they were.
                    var newAlpha = 1 - (dist - visibleDist) * disappearingTime;
                    if (newAlpha > 0)
                    {
                        item.tran.gameObject.SetActive(true);
                        rend.rendererProp.material.shader = _vertexLitTrans;
                        rend.rendererProp.material.color = new Color(1, 1, 1, newAlpha);
                    }
                }
			}
		}
	}

    /// <summary>
    /// Coarser pass: transColorList objects are switched on or off whole, while changeList entries
    /// only toggle their first renderer.
    /// </summary>
    void SetIsActive()
	{
		foreach (TransformPlusColor item in transColorList)
		{
			float dist = (ObjectDistChecking.position - item.tran.position).sqrMagnitude;
			if (dist <= visibleDist)
			{
				item.tran.gameObject.SetActive(true);
			}
			else
			{
				item.tran.gameObject.SetActive(false);
			}
		}
		foreach (TransformPlusColor item in changeList)
		{
			float dist = (ObjectDistChecking.position - item.tran.position).sqrMagnitude;
			if (dist <= visibleDist)
			{
				item.renderersList[0].rendererProp.enabled = true;
			}
			else
			{
				item.renderersList[0].rendererProp.enabled = false;
			}
		}
	}
}
