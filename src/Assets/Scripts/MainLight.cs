/*
 * Switches the scene between day and night by recolouring this object's Light and setting every
 * StreetLight on or off. The serialized night flag and the static nightTime are kept equal:
 * deserialization and Start copy night into nightTime, and the setter writes both before calling
 * setLight.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MainLight : MonoBehaviour, ISerializationCallbackReceiver {
	[SerializeField][HideInInspector]
	bool night;
	
	public static bool nightTime;
	public bool NightTime {
		get {
			return nightTime;
		}
		set {
			// Only a change triggers setLight, so assigning the current value does nothing.
			if(value != nightTime)
			{
				night = nightTime = value;
				setLight();
			}
		}
	}
	
	void setLight()
	{
		Light light = GetComponent<Light>();
		if(night)
		{
			light.color = new Color(0,0,0.5f);
			light.intensity = 0.1f;
			
			foreach(StreetLight sl in FindObjectsOfType<StreetLight>())
			{
				sl.On = true;
			}
		}
		else
		{
			light.color = new Color(1,1,0.95f);
			light.intensity = 0.5f;
			
			foreach(StreetLight sl in FindObjectsOfType<StreetLight>())
			{
				sl.On = false;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		nightTime = night;
		setLight();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnBeforeSerialize()
	{
	}
	
	public void OnAfterDeserialize()
	{
		nightTime = night;
	}
}
