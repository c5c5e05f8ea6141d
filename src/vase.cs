/*
 * Reacts to the player's circle collider entering this trigger by toggling groups of objects,
 * handing this object's dialogue and point IDs to the Family object's components, and playing the
 * shared vase-break sound.
 */
using UnityEngine;

public class vase : MonoBehaviour
{
    public GameObject activeTrue1;
    public GameObject activeTrue2;
    public GameObject activeFalse1;
    public GameObject activeFalse2;

    public GameObject activeTrue3;
    public GameObject activeTrue4;
    public GameObject activeFalse3;
    public GameObject activeFalse4;
    public GameObject player;
    public GameObject Family;
    public int PointID;
    public int DialogueID;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the player's CircleCollider2D counts, so other colliders on the player do nothing.
        if (collision == player.GetComponent<CircleCollider2D>())
        {
            activeTrue1.SetActive(true);
            activeTrue2.SetActive(true);
            activeFalse1.SetActive(false);
            activeFalse2.SetActive(false);
            // The second group is swapped only when all four are assigned.
            if (activeFalse3 != null && activeFalse4 != null && activeTrue3 != null && activeTrue4 !=null)
            {
                activeTrue3.SetActive(true);
                activeTrue4.SetActive(true);
                activeFalse3.SetActive(false);
                activeFalse4.SetActive(false);
            }
            Family.GetComponent<TestDialogue>().DialogueID = DialogueID;
            Family.GetComponent<FamilyMove>().WhichPoint = PointID;
            GameManager.Instance.vase_break.Play();
            // Turning off this BoxCollider2D stops the swap from repeating if it is the trigger.
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }
}
