// Stand-in for the 2D navigation asset's agent: it walks its object straight toward destination at
// speed each frame, keeping z, and lands on it exactly.
using UnityEngine;

public class NavMeshAgent2D : MonoBehaviour
{
    public float speed = 2f;
    public Vector2 destination;

    private void Awake()
    {
        destination = transform.position;
    }

    private void Update()
    {
        Vector2 p = Vector2.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }
}
