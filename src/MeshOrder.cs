using UnityEngine;

public class MeshOrder : MonoBehaviour
{
	void Start()
    {
        // Sets a fixed sorting order of 7 so this mesh draws in order with sprite layers.
        this.gameObject.GetComponent<MeshRenderer>().sortingOrder = 7;

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
