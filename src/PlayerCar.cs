/*
 * Holds per-car data and reacts to collisions. Hitting an AI car faster than 2 spawns a pooled
 * impact effect at the first contact point. Hitting a pedestrian plays a body-hit sound and,
 * unless it is already crashed or stopped, crashes it above speed 2 or makes it idle otherwise.
 */
using UnityEngine;

public class PlayerCar : MonoBehaviour {

    public int CarType;
    public int CarReward;

    public GameObject Waypoints;
    public GameObject BikeKenzo;
    public GameObject BikeGuy;

    public Texture2D CarLogo;
    public GameObject[] CWP;
    private RCCCarControllerV2 RCCcontroller;
    [HideInInspector]
    public Vector3 OriginalPosition;
    float CheckEstateTimer;
    /// <summary>
    /// Player.SpawnDrivableCar sets this when the AI car's rider had already fallen.
    /// </summary>
    [HideInInspector]
    public bool BikeGuyFell = false;
    // Use this for initialization
    void Awake () {
        // Recorded once in Awake, before the car has moved.
        OriginalPosition = transform.position;
        RCCcontroller = GetComponent<RCCCarControllerV2>();
	}
    void OnCollisionEnter(Collision other) {
        if(other.gameObject.tag == "AiCar") {
            if(RCCcontroller.speed > 2) {
                ContactPoint contact = other.contacts[0];
                MainManager.instance.SpawnPooledImpactEffect(contact.point, transform.position, 9);
            }
        }
        if (other.gameObject.tag == "AiPedestrian") {
            MainManager.instance.SM.PlayBodyHit();
            AiManager AI = other.gameObject.GetComponent<AiManager>();
            if (!AI.CrashedOrStopped) {
                if (RCCcontroller.speed > 2) {
                    AI.CrashAi();
                } else {
                    AI.IdleOrParkAI();
                }
            }
        }
    }
}
