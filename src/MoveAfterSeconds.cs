/*
 * Once enabled, this waits Seconds, moves the object 500 units down along its local Y axis, then
 * resets the timer and disables itself.
 */
using UnityEngine;

public class MoveAfterSeconds : MonoBehaviour
{
    public float Seconds;
    private float tim;
    // Update is called once per frame
    void Update()
    {
        tim += Time.deltaTime;
        if (tim > Seconds)
        {
            tim = 0;
            transform.Translate(0, -500, 0);
            this.enabled = false;
        }
    }
}
