/*
 * Each time it is enabled, this object snaps to fight's current position.
 */
using UnityEngine;

public class fight_flow : MonoBehaviour
{
    public GameObject fight;

    private void OnEnable()
    {
        this.transform.position = fight.transform.position;
    }
}
