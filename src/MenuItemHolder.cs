/*
 * Hands the weapon object stored on this menu entry to the player's weapon switch.
 */
using UnityEngine;

public class MenuItemHolder : MonoBehaviour
{
    public GameObject go;
    public void SwitchWeapon()
    {
        MainManager.instance.PlayerCharacterGameObject.GetComponent<SetupAndUserInput>().SwitchWeapon(go);
    }
}
