/*
 * Static helpers shared by gameplay and UI: Vector3 copies with one axis replaced, short raycast
 * checks for steppers and barriers, a score formula, readable time text, string slicing after a
 * marker, and XML conversion of SaveData. The raycast helpers rely on object tags and, for
 * barriers, on layer 10.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class Utils {
	
	
	public static void RunGarbageCollector(){
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	/// <summary>
	/// Returns the reciprocal; for example, 0.5 gives 2. Zero seconds yields float infinity rather
	/// than an exception.
	/// </summary>
	public static float GetTimeMultiplayer(float seconds) {
		return 1.0f/seconds;
	}
	
	public static Vector3 ChangeZ(this Vector3 v, float z) {
		return new Vector3(v.x, v.y, z);
	}
	
	public static Vector3 ChangeX(this Vector3 v, float x) {
		return new Vector3(x, v.y, v.z);
	}
	
	public static Vector3 ChangeY(this Vector3 v, float y) {
		return new Vector3(v.x, y, v.z);
	}
	
	/// <summary>
	/// First looks 0.4 units along the ray for objects tagged Stepper or Finish, and a Finish hit
	/// also notifies LevelManagement. Failing that, it casts a short diagonal ray through the point
	/// in front of the player and returns the first hit carrying an IStepperBehaviour, setting sb.
	/// Returns null if neither ray finds anything.
	/// </summary>
	public static Transform RaycastForStepper(Ray ray, Vector3 direction, ref IStepperBehaviour sb){
		RaycastHit[] hit = Physics.RaycastAll(ray, Constants.RaycastForStepperDistance);
		
		for(int i = 0; i < hit.Length; i++){
			string hitTag = hit[i].transform.gameObject.tag;
			
			switch (hitTag)
			{
			case "Stepper":
				return hit[i].transform;
			case "Finish":
				LevelManagement.Instance.ReachFinishStepper();
				return hit[i].transform;
			}
		}
		
		Vector3 startPos = (ControlHandler.Instance.PlayerTrans.position + ControlHandler.Instance.PlayerTrans.rotation 
		                    * direction);
		// The second ray starts 0.1 past the target point on each axis and points back along
		// (-0.2, -0.2, -0.2). The point lies about 0.17 away, so the 0.4 length passes through it.
		Vector3 startPos1 = startPos + new Vector3(0.1f, 0.1f, 0.1f);
		Vector3 direction1 = startPos + new Vector3(-0.1f, -0.1f, -0.1f) - startPos1;
		hit = Physics.RaycastAll(new Ray(startPos1, direction1), 0.4f);
		
		for(int i = 0; i < hit.Length; i++){
			IStepperBehaviour stepper = hit[i].transform.GetComponentInChildren<IStepperBehaviour>();
			
			if(stepper != null){
				sb = stepper;
				return hit[i].transform;
			}
		}
		return null;
	}
	
	public static bool CheckIfBarrierOnTheWay(Ray ray){
		// Only colliders on layer 10 count; the shift builds a mask with just that bit set.
		int levelLayerMask = 1 << 10;
		if(Physics.Raycast(ray, 0.7f, levelLayerMask)){
			return true;
		}
		return false;
	}

	public static bool CheckIfStepperOnTheWay(Ray ray){
		RaycastHit[] hit = Physics.RaycastAll(ray, 0.4f);
		
		for(int i = 0; i < hit.Length; i++){
			string hitTag = hit[i].transform.gameObject.tag;
			switch (hitTag)
			{
			case "Stepper":
			case "Finish":
			case "ElevatorBlocker":
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the angle modulo 360 lies strictly inside 45–135 or 225–315, for example 90 or
	/// 270. Exact boundaries return false, and so does -90, whose remainder stays -90.
	/// </summary>
	public static bool CheckIfRotateObject(float angle){
		angle = angle % 360;
		
		if(((angle > 45 && angle < 135) || (angle > 225 && angle < 315))){
			return true;
		}
		return false;
	}
	
	public static int CalculateScore(int modifications, float time){
		try{
		// Each modification weighs 1000 and each hundredth of a second weighs 1, so 2
		// modifications in 3.5 s gives 2350. An overflow returns int.MaxValue.
		return checked(modifications * 1000 + (int)(Math.Round(time, 2) * 100));
		}
		catch(OverflowException){
			return int.MaxValue;
		}
	}
	
	/// <summary>
	/// Shows only units from the largest nonzero one down, so 125 s gives "2 m, 5 s". Whole days
	/// are dropped because only Hours is read.
	/// </summary>
	public static string GetTimeStringFromFloat(float time){
		TimeSpan ts = TimeSpan.FromSeconds(time);
		string outputString = null;
		if(ts.Hours != 0){
			outputString = string.Format("{0} h, {1} m, {2} s", ts.Hours, ts.Minutes, ts.Seconds);
		}
		else if(ts.Minutes != 0){
			outputString = string.Format("{0} m, {1} s", ts.Minutes, ts.Seconds);
		}
		else{
			outputString = string.Format("{0} s", ts.Seconds);
		}
		return outputString;
	}
	
	/// <summary>
	/// Returns the text after the last occurrence of a, so "x/y/z".After("/") gives "z". Returns
	/// empty when value is null, when a is absent, or when a ends the string.
	/// </summary>
	public static string After(this string value, string a)
	{
		if (value == null) return string.Empty;
		
		int posA = value.LastIndexOf(a);
		if (posA == -1) return string.Empty;
		
		int adjustedPosA = posA + a.Length;
		if (adjustedPosA >= value.Length) return "";
		
		return value.Substring(adjustedPosA);
	}
	
	/// <summary>
	/// Climbs parents recursively and returns the root transform, logging each step.
	/// </summary>
	public static Transform GetMainParent(Transform transform){
		if(transform.parent != null){
			Debug.Log("transform.parent != null");
			return GetMainParent(transform.parent);
		}
		else{
			Debug.Log("transform.parent == null");
			return transform;
		}
	}
	
	public static string ToXML(SaveData data){
		StringWriter stringWriter = new StringWriter();
		XmlSerializer serializer = new XmlSerializer(data.GetType());
		serializer.Serialize(stringWriter, data);
		
		return stringWriter.ToString();
	}
	
	public static SaveData LoadFromXMLString(string xmlText){
		StringReader stringReader = new StringReader(xmlText);
		XmlSerializer deserializer = new XmlSerializer(typeof(SaveData));
		XmlReaderSettings readerSettings = new XmlReaderSettings();
		// With no resolver set, the reader fetches no external resources while parsing.
		readerSettings.XmlResolver = null;
		XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings);
		return (deserializer.Deserialize(xmlReader) as SaveData);
	}

	/// <summary>
	/// Does nothing in debug mode. Otherwise it runs before, deactivates every active object tagged
	/// HideOnPc, then runs after.
	/// </summary>
	public static void HideOnPcGameobjects(Action before = null, Action after = null){
		if(!Constants.DebugMode){
			if(before != null){
				before();
			}
			GameObject[] hideOnPcGameObjects = GameObject.FindGameObjectsWithTag("HideOnPc");
			foreach(GameObject obj in hideOnPcGameObjects){
				obj.SetActive(false);
			}

			if(after != null){
				after();
			}
		}
	}
}
