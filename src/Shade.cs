/*
 * Mirrors this object's active state onto shade.
 */
using UnityEngine;

public class Shade : MonoBehaviour
{
    public GameObject shade;

    private void OnEnable()
    {
        shade.SetActive(true);
    }
    private void OnDisable()
    {
        shade.SetActive(false);
    }
}
