using UnityEngine;

/// <summary>
/// A family member's dialogue: DialogueID picks which of its dialogue objects shows; the others hide.
/// </summary>
public class TestDialogue : MonoBehaviour
{
    public GameObject[] Dialogues;
    public int DialogueID;

    private void Update()
    {
        for (int i = 0; i < Dialogues.Length; i++)
        {
            Dialogues[i].SetActive(i == DialogueID);
        }
    }
}
