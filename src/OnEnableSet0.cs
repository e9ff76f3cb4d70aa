/*
 * Each time the object is enabled, this zeroes every local position axis whose Set_X_0, Set_Y_0 or
 * Set_Z_0 flag is on and keeps the other axes. For example, with only Set_Y_0 on, a local position
 * of (2, 5, 3) becomes (2, 0, 3).
 */
using UnityEngine;

public class OnEnableSet0 : MonoBehaviour
{
    public int SetX;
    public int SetY;
    public int SetZ;

    public bool Set_X_0 = false;
    public bool Set_Y_0 = false;
    public bool Set_Z_0 = false;
    void OnEnable()
    {
        if (Set_X_0)
        {
            transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
        }
        if (Set_Y_0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
        }
        if (Set_Z_0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        }
    }
}
