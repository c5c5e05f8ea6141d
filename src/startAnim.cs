/*
 * Steps the intro through A, B, C and D, each call hiding the current frame and showing the next;
 * DandEnd hides D and the whole AnimMain. The calls assume this order.
 */
using UnityEngine;

public class startAnim : MonoBehaviour
{
    //开场动画

    public GameObject A;
    public GameObject B;
    public GameObject C;
    public GameObject D;

    public GameObject AnimMain;
    public void AandB()
    {
        A.SetActive(false);
        B.SetActive(true);
    }
    public void BandC()
    {
        B.SetActive(false);
        C.SetActive(true);
    }
    public void CandD()
    {
        C.SetActive(false);
        D.SetActive(true);
    }
    public void DandEnd()
    {
        D.SetActive(false);
        AnimMain.SetActive(false);
    }

}
