using UnityEngine;

public class AiDetectLOD : MonoBehaviour {
	
	public AiManager AM;
	public bool OnlyOnEnable = false;
	
	/* AI is simply spamming this OnDisable and setting it self either off or on this is why we need this bool here
	* to keep track of the LODs toggle state, so we dont get into an endless spam toggle loop, crashing the game...
	*/

	public void OnDisable()
	{
		// if lod level is set at lowest setting != invisible && LOD is distance ON, when distance is NOT on the lowest setting
		// AND this AI is not set as ALWAYS IDLE -> start disabling it's AI
		if(!OnlyOnEnable && AM.enabled && AM.LOD.CurrentLodLevel==-1 && !AM.ParkedOrIdle)
		{
			AM.DisableAiSwitch(false);
			
		}
	}
	public void OnEnable()
	{
		// if AI goes into LOD disable state out of nowhere this toggles it on but doesnt start an endless loop
		 if(!AM.ParkedOrIdle)
		{
			AM.DisableAiSwitch(true);
		}
	}
}
