/*
 * Puts cars into a dark zone when their colliders enter this trigger and back into light when they
 * leave, matching layers looked up by name in Start. An AI car turns dark as its front collider
 * enters and light only once its back collider exits, so the change covers the whole car passing
 * through.
 */
using UnityEngine;

public class lightProbeTrigger : MonoBehaviour
{
	
	private int layerOfAIBACK;
	private int layerOfAIFRONT;
	private int layerOfPLAYER;
	void OnTriggerEnter (Collider other) {
	    Debug.Log(other.name);
		if(other.gameObject.layer==layerOfAIFRONT)
		{
			// AI front and back colliders sit on child objects, so the AIController is read from
			// the collider's parent.
			other.transform.parent.gameObject.GetComponent<AIController>().enterDarkZone();
		}
		if(other.gameObject.layer==layerOfPLAYER)
		{
			other.gameObject.GetComponent<CarController>().enterDarkZone();
		}
	}
	void OnTriggerExit (Collider other) {
		if(other.gameObject.layer==layerOfAIBACK)
		{
			other.transform.parent.gameObject.GetComponent<AIController>().enterLightZone();
		}
		if(other.gameObject.layer==layerOfPLAYER)
		{
			other.gameObject.GetComponent<CarController>().enterLightZone();
		}

	}
	
	void Start()
	{
		layerOfAIFRONT=LayerMask.NameToLayer("AI_FRONT");
		layerOfAIBACK=LayerMask.NameToLayer("AI_BACK");
		layerOfPLAYER=LayerMask.NameToLayer("PLAYER");
	}
}
