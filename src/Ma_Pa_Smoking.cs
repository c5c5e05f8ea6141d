/*
 * When the mother's own CircleCollider2D enters this trigger, the fight sound plays, the fight
 * object appears, and both parents and their text objects are hidden. No other collider, including
 * the father's, triggers it.
 */
using UnityEngine;

public class Ma_Pa_Smoking : MonoBehaviour
{
    public GameObject family_pa;
    public GameObject family_ma;

    public GameObject family_pa_text;
    public GameObject family_ma_text;

    public GameObject fight;

    //家庭成员退场

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision == family_ma.GetComponent<CircleCollider2D>())
        {
            GameManager.Instance.fight.Play();
            fight.SetActive(true);
            family_ma.SetActive(false);
            family_pa.SetActive(false);
            family_pa_text.SetActive(false);
            family_ma_text.SetActive(false);
        }

    }
}
