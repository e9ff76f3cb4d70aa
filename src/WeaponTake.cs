/*
 * Weapon pickup: when the player or an AI enemy stays in its trigger, the weapon is added to that
 * character's gun list and parked out of the world. The player only gets it if the HUD menu
 * accepts it, while AI characters take it unconditionally.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class WeaponTake : MonoBehaviour
{
    SetupAndUserInput userInput;
    PlayerAtts plAtts;
    // Use this for initialization
    void Start()
    {

    }

    public void OnTriggerStay(Collider col)
    {
        if (!col.CompareTag("Player") && !col.CompareTag("AiEnemy")) return;

        userInput = col.transform.GetComponent<SetupAndUserInput>();
        plAtts = userInput.GetComponent<PlayerAtts>();
        
        if (!userInput.IsAI)
        {
            // AddGoToMenu returns -1 when the weapon cannot go into the inventory, and then
            // nothing happens.
            if (plAtts.hud.AddGoToMenu(gameObject) != -1) // if can add to inv
            {
                plAtts.hud.ChangeInfoText("You picked up: " +  GetComponent<GunAtt>().weaponName, 0.2f);
                plAtts.Guns.Add(gameObject);
                if (gameObject.GetComponent<GunAtt>())
                {
                    // A kinematic body, disabled box and sphere colliders and a far-away position
                    // take the weapon out of play, which also stops further trigger callbacks from
                    // this pickup.
                    gameObject.GetComponent<Rigidbody>().isKinematic = true;
                    (gameObject.GetComponent<BoxCollider>() as Collider).enabled = false;
                    (gameObject.GetComponent<SphereCollider>() as Collider).enabled = false;
                    gameObject.transform.position = new Vector3(0, -300, 0);
                }
            }
        }
        else
        {
            // AI pickups still post the pickup message through the HUD that PlayerAtts found by
            // tag.
            plAtts.hud.ChangeInfoText("You picked up: " +  GetComponent<GunAtt>().weaponName, 0.2f);
            plAtts.Guns.Add(gameObject);
            if (gameObject.GetComponent<GunAtt>())
            {
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                (gameObject.GetComponent<BoxCollider>() as Collider).enabled = false;
                (gameObject.GetComponent<SphereCollider>() as Collider).enabled = false;
                gameObject.transform.position = new Vector3(0, -300, 0);
            }
        }
    }
}
