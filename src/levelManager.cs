/*
 * Controls one instantiated level prefab, reachable through the static _LevelAdmin, which each new
 * level's Awake overwrites. On waking, it unfreezes time, places the Main Camera at a fixed start
 * point, and matches its sound icons to GameManager. Restart and next both go through
 * GameManager.CreatLevel, which spends a life, and then destroy this prefab. The settings panel
 * pauses by setting the time scale to 0 and hiding the joystick. Event_State swaps the visible
 * mother and father state objects by name, and the ad buttons call the Example component on the
 * scene object "ADManager".
 */
using UnityEngine;

public class levelManager : MonoBehaviour
{
    public int initItem;
    public int LevelId;

    public GameObject EasyTouch;
    public GameObject ThisPrefab;
    public GameObject SettingPanel;

    public int ma_state, pa_state;

    public GameObject ma_angry, phone,sing,sweep,amazed,ma_happyVision;

    public GameObject cry, dizzy,plunger,whistle, pa_drink;

    public GameObject Audio_open;
    public GameObject Audio_close;
    public bool smoking_every;
    public GameObject yaogan;
    private static levelManager _levelAdmin;

    //提示动画
    public GameObject hintBtn1;
    public GameObject hintBtn2;

    public GameObject Hint_Hand;
    public GameObject UIhintText;

    public static levelManager _LevelAdmin
    {
        get { return _levelAdmin; }
    }

    //调用该单例实例化方法
    private void Awake()
    {
        _levelAdmin = this;
        // Losing and the settings panel both leave the time scale at 0, so a level created from
        // those screens would start frozen without this reset.
        Time.timeScale = 1;
        // Throws unless the scene has an object named "Main Camera".
        GameObject.Find("Main Camera").transform.position = new Vector3(17, 10, -40);
        if(GameManager.Instance.isMute)
        {
            Audio_open.SetActive(false);
            Audio_close.SetActive(true);
        }
        else
        {
            Audio_open.SetActive(true);
            Audio_close.SetActive(false);
        }
    }

    public void WinLevel()
    {
        GameManager.Instance.SetStateLevel(LevelId);
    }
    
    public void ShutPanle(GameObject Panle)
    {
        Panle.SetActive(false);
    }

    public void OpenPanle(GameObject Panle)
    {
        Panle.SetActive(true);
    }

    public void OpenEasyTouch()
    {
        EasyTouch.SetActive(true);
    }
    public void CloseEasyTouch()
    {
        EasyTouch.SetActive(false);
    }

    //重开这一关
    public void ReturnLevel()
    {
        if(GameManager.Instance.HP >= 1)
        {
            // Instantiate runs the new level's Awake right away, so _LevelAdmin already points to
            // the new level before this one is destroyed. Without lives, nothing is destroyed.
            GameManager.Instance.CreatLevel(LevelId);
            Destroy(ThisPrefab);
        }
        else
        {
            GameManager.Instance.HPPanel.SetActive(true);
        }
        
    }
    //下一关
    public void NextGame()
    {
        if (GameManager.Instance.HP >= 1)
        {
            // LevelId+1 must be a valid index into GameManager.LevelPrefab; past the last level,
            // Instantiate throws before a life is spent and this prefab stays.
            GameManager.Instance.CreatLevel(LevelId+1);
            Destroy(ThisPrefab);
        }
        else
        {
            GameManager.Instance.HPPanel.SetActive(true);
        }
    }
    //删除关卡预制体
    public void DestroyPrefab()
    {
        Destroy(ThisPrefab);
    }

    //打开笔记
    public void OpenDiary()
    {
        GameManager.Instance.Diary.SetActive(true);
    }

    public void OpenSettingPanel()
    {
        CloseEasyTouch();
        // A time scale of 0 halts FixedUpdate, so the player and the family stop while the panel
        // is open.
        Time.timeScale = 0; 
        SettingPanel.SetActive(true);

    }
    public void CloesSettingPanel()
    {
        OpenEasyTouch();
        Time.timeScale = 1;
        SettingPanel.SetActive(false);

    }

    //任务结尾过渡脚本
    public void Event_State(string state)
    {
        // Unknown strings change nothing. The "ma_" cases touch only the mother's objects, and
        // pa_drunk, pa_drunking and pa_whistle touch only the father's. pa_cry1 and pa_cry2 reset
        // both sets except pa_drink and differ only in whether cry is shown.
        switch (state)
        {
            case "ma_phone_come":
                ma_angry.SetActive(false);
                phone.SetActive(false);
                sing.SetActive(false);
                sweep.SetActive(true);
                amazed.SetActive(true);
                ma_happyVision.SetActive(false);
                break;
            case "ma_phone_backEnter":
                ma_angry.SetActive(false);
                phone.SetActive(true);
                sing.SetActive(false);
                sweep.SetActive(false);
                amazed.SetActive(false);
                ma_happyVision.SetActive(false);
                break;
            case "ma_phone_backExit":
                ma_angry.SetActive(false);
                phone.SetActive(false);
                sing.SetActive(false);
                sweep.SetActive(true);
                amazed.SetActive(false);
                ma_happyVision.SetActive(false);
                break;
            case "ma_vision":
                ma_angry.SetActive(false);
                phone.SetActive(false);
                sing.SetActive(false);
                sweep.SetActive(false);
                amazed.SetActive(false);
                ma_happyVision.SetActive(true);
                break;
            case "pa_cry1":
                ma_angry.SetActive(true);
                phone.SetActive(false);
                sing.SetActive(false);
                sweep.SetActive(false);
                amazed.SetActive(false);
                ma_happyVision.SetActive(false);
                cry.SetActive(false);
                dizzy.SetActive(false);
                plunger.SetActive(false);
                whistle.SetActive(false);
                break;
            case "pa_drunk":
                cry.SetActive(false);
                dizzy.SetActive(true);
                plunger.SetActive(false);
                whistle.SetActive(false);
                pa_drink.SetActive(false);
                break;
            case "pa_drunking":
                cry.SetActive(false);
                dizzy.SetActive(false);
                plunger.SetActive(false);
                whistle.SetActive(false);
                pa_drink.SetActive(true);
                break;
            case "pa_cry2":
                ma_angry.SetActive(true);
                phone.SetActive(false);
                sing.SetActive(false);
                sweep.SetActive(false);
                amazed.SetActive(false);
                ma_happyVision.SetActive(false);
                cry.SetActive(true);
                dizzy.SetActive(false);
                plunger.SetActive(false);
                whistle.SetActive(false);
                break;
            case "pa_whistle":
                cry.SetActive(false);
                dizzy.SetActive(false);
                plunger.SetActive(false);
                whistle.SetActive(true);
                pa_drink.SetActive(false);
                break;
        }
    }

    public void Mute_Level()
    {
        // The global flag is toggled first, so the icons below reflect its new value.
        GameManager.Instance.GetMute();
        if (GameManager.Instance.isMute)
        {
            Audio_open.SetActive(false);
            Audio_close.SetActive(true);
        }
        else
        {
            Audio_open.SetActive(true);
            Audio_close.SetActive(false);
        }

    }

    public void PlayButton()
    {
        GameManager.Instance.button.Play();
    }

    public void yaoganSetTrue()
    {
        yaogan.SetActive(true);
    }
    public void yaoganSetFalse()
    {
        yaogan.SetActive(false);
    }


    //提示动画
    public void HintBtn1()
    {
        hintBtn1.SetActive(false);
        hintBtn2.SetActive(true);
        Hint_Hand.SetActive(true);
        UIhintText.SetActive(true);
    }

    public void ADHintBtn()
    {
        // Needs a scene object named "ADManager" with an Example component; Setlv(2) is called
        // before the hint is shown.
        GameObject.Find("ADManager").GetComponent<Example>().Setlv(2);
        HintBtn1();
    }

    public void setADToLv()
    {
        // Calls ShowRewardAd first and Setlv(1) after it, on the same "ADManager" object.
        GameObject.Find("ADManager").GetComponent<Example>().ShowRewardAd();
        GameObject.Find("ADManager").GetComponent<Example>().Setlv(1);
    }

}
