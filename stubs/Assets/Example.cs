// Stand-in for the rewarded-ad manager of an ad service: it shows no ad. The ad counts as watched at
// the next frame, and the reward for lv 1 unlocks the level chosen with GameManager.SetAdTolevelLabel.
using UnityEngine;

public class Example : MonoBehaviour
{
    public int lv;
    private bool rewardDue;

    public void Setlv(int level)
    {
        lv = level;
    }

    public void ShowRewardAd()
    {
        rewardDue = true;
    }

    private void Update()
    {
        if (!rewardDue) return;
        rewardDue = false;
        if (lv == 1)
            GameManager.Instance.SetStateAD();
    }
}
