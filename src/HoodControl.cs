/*
 * Tracks which team holds one hood area and passes commands to each direct child that has an
 * AiCombat component; grandchildren are not visited. One second after Start, it reads a saved
 * district number from PlayerPrefs under a key built from the object's name and applies it through
 * ChangeHoodControl. It then deactivates the object when that number is above 2. ChangeHoodControl
 * writes the number back under the same key, so every change is kept across sessions.
 */
using UnityEngine;
using System.Collections;

public class HoodControl : MonoBehaviour
{
    public MeshRenderer AlphaPlane;

    public int HoodDistrictNumber = 1;

    public int HoodTeam = 1;

    public void Start ()
    {
        StartCoroutine(StartFunction());
    }	
    IEnumerator StartFunction()
    {
        yield return new WaitForSeconds(1);
        if (PlayerPrefs.HasKey("HoodSave_" + transform.name))
        {
            HoodDistrictNumber = PlayerPrefs.GetInt("HoodSave_" + transform.name);
        }
        ChangeHoodControl(HoodDistrictNumber);
        // Values of 1 and 2 keep the hood active, and 3 or more hides it. ChangeHoodControl has
        // already updated the children before this check runs.
        if (HoodDistrictNumber > 2)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void  ReviveHood() //Use to revive aI's when entering hood...
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<AiCombat>() != null)
            {
                child.GetComponent<AiCombat>().ReviveAI();
            }
        }
    }

    public void  SetHoodAsTarget()
    {
        foreach (Transform child in this.transform)
        {
            if (child.GetComponent<AiCombat>() != null)
            {
                child.GetComponent<AiCombat>().SetTarget();
                // Each child with AiCombat must also carry bl_MiniMapItem, because that component
                // is used here without a null check.
                child.GetComponent<bl_MiniMapItem>().CreateIcon();
                child.GetComponent<bl_MiniMapItem>().enabled = true;
            }
        }
    }

    public void  RemoveHoodAsTarget()
    {
        foreach (Transform child in this.transform)
        {
            if (child.GetComponent<AiCombat>() != null)
            {
                child.GetComponent<AiCombat>().RemoveTarget();
                child.GetComponent<bl_MiniMapItem>().DestroyItem(true);
                child.GetComponent<bl_MiniMapItem>().enabled = false;
                // Each AI's target becomes its own transform, which leaves it with no outside
                // target.
                child.GetComponent<PlayerAtts>().target = child.transform;
                child.GetComponent<AiCombat>().Alarmed = false;
                child.GetComponent<SetupAndUserInput>().DisableAiAim();
                child.GetComponent<SetupAndUserInput>().VerticalMovement = 0;
            }
        }
    }

    public void  SetHoodAlarmed()
    {
        foreach (Transform child in this.transform)
        {
            if (child.GetComponent<AiCombat>() != null)
            {
                child.GetComponent<AiCombat>().Alarmed = true;
                child.GetComponent<AiCombat>().CombatMode(MainManager.instance.CurrentPlayerGameObject.transform);
            }
        }
    }

    public void ChangeHoodControl(int H)
    {
        PlayerPrefs.SetInt("HoodSave_" + transform.name, H);

        // The zone keeps H unchanged, and the team is 1 only when H is below 2. For example, H = 1
        // gives team 1, while H = 2 or H = 3 gives team 2.
        int NewZone = H;
        int NewTeam = 1;
        if (H >= 2)
        {
            NewTeam = 2;
        }
        HoodTeam = NewTeam;


        if (AlphaPlane != null)
        {
            // A fresh material copy is made on every call and the one before is destroyed; the
            // resource must exist at Gangsters/HoodTeam_1 or Gangsters/HoodTeam_2.
            Destroy(AlphaPlane.material);
            AlphaPlane.material = (Material)Instantiate(Resources.Load("Gangsters/HoodTeam_" + NewTeam, typeof(Material)));
        }
        foreach (Transform child in this.transform)
        {
            if (child.GetComponent<AiCombat>() != null)
            {
                child.GetComponent<AiCombat>().HoodArea = NewZone;
                child.GetComponent<AiCombat>().HoodTeam = NewTeam;
                child.GetComponent<AiCombat>().SetGangster();
            }
        }
    }
}
