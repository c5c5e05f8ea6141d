/*
 * Keeps global state in a singleton: lives, per-level unlock states, menu panels and shared audio
 * sources, all persisted through PlayerPrefs. Start reads HP, loads the level states with
 * GetLevelLabel, then LevelState saves them and restyles each level button. Level wins
 * (SetStateLevel) and ad rewards (SetStateAD) edit LevelLabel and call LevelState, so every change
 * is written back at once. While the PlayerPrefs flag "StartAnimNo" is 0, HPToValue and
 * GetLevelLabel restore HP to 5 and the default level states. StartAnimPlay sets that flag, and
 * demoyes clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public int HP = 5;

    /// <summary>
    /// Assigned in Awake, so Instance is null for any script that reads it earlier; if more than
    /// one exists, the last to wake replaces it.
    /// </summary>
    private static GameManager _instance;

    //关卡解锁


    //解锁状态1上锁
    //解锁状态2可解锁
    //解锁状态3已解锁
    //解锁状态4通关
    public int[] LevelLabel;

    //排布的关卡解锁图标
    public GameObject[] LevelLabelPrefab;


    //关卡预制体
    public GameObject[] LevelPrefab;

    public GameObject Diary;
    public GameObject StartPanel;

    //记录可解锁的关卡
    public int AdTolevelLabel;

    public GameObject HPPanel;
    public GameObject HPLabel;
    public int HPMax;
    public GameObject HPvalue;

    //音频
    public AudioSource bgm1,bgm2,button,walk, chaos, phone_call, phone_answer, wine, wine_drink, television, smoke, smoking, get_item, Ma_angry, Pa_cry, win, lose, StartGame_level, fight, lose2, graPa_angry, vase_break;

    public Transform Audio_list;
    /// <summary>
    /// Flipped by GetMute; levelManager reads it to show the matching sound icon.
    /// </summary>
    public bool isMute;
    public GameObject Audio_open;
    public GameObject Audio_close;

    public GameObject StartAnim;

    public GameObject demoPanel;

    public static GameManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        // A missing "HP" key reads as 0, and HPToValue may then override it with 5.
        HP = PlayerPrefs.GetInt("HP");
        HPToValue();
        GetLevelLabel();
        // LevelLabel must be loaded before LevelState, because LevelState saves the array first.
        LevelState();
    }
    public void StartButton()
    {
        Diary.SetActive(true);
        StartPanel.SetActive(false);
        HPLabel.SetActive(true);
    }

    /// <summary>
    /// For each index, the state controls the button and the "pass" and "AD" children. State 1
    /// gives a disabled button with no marker. State 2 gives a disabled button with the AD marker.
    /// State 3 enables the button and sets its image to white. State 4 does the same and also shows
    /// the pass marker. Any other value, such as 0 from an unsaved key, leaves that button as it
    /// was.
    /// </summary>
    public void LevelState()
    {
        SaveLabel();
        for (int i = 0; i < LevelLabel.Length; i++)
        {
            if(LevelLabel[i] == 1)
            {
                LevelLabelPrefab[i].GetComponent<Button>().enabled = false;
                foreach(Transform g in LevelLabelPrefab[i].transform)
                {
                    if(g.gameObject.name == "pass")
                    {
                        g.gameObject.SetActive(false);
                    }
                    else if(g.gameObject.name == "AD")
                    {
                        g.gameObject.SetActive(false);
                    }
                }
            }
            if (LevelLabel[i] == 2)
            {
                LevelLabelPrefab[i].GetComponent<Button>().enabled = false;
                foreach (Transform g in LevelLabelPrefab[i].transform)
                {
                    if (g.gameObject.name == "pass")
                    {
                        g.gameObject.SetActive(false);
                    }
                    else if (g.gameObject.name == "AD")
                    {
                        g.gameObject.SetActive(true);
                    }
                }
            }
            if (LevelLabel[i] == 3)
            {
                LevelLabelPrefab[i].GetComponent<Button>().enabled = true;
                LevelLabelPrefab[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                foreach (Transform g in LevelLabelPrefab[i].transform)
                {
                    if (g.gameObject.name == "pass")
                    {
                        g.gameObject.SetActive(false);
                    }
                    else if (g.gameObject.name == "AD")
                    {
                        g.gameObject.SetActive(false);
                    }
                }
            }
            if (LevelLabel[i] == 4)
            {
                LevelLabelPrefab[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                LevelLabelPrefab[i].GetComponent<Button>().enabled = true;
                foreach (Transform g in LevelLabelPrefab[i].transform)
                {
                    if (g.gameObject.name == "pass")
                    {
                        g.gameObject.SetActive(true);
                    }
                    else if (g.gameObject.name == "AD")
                    {
                        g.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    //通过关卡的ID解锁
    public void SetStateLevel(int LevelId)
    {
        // Example: LevelId 0 on {3,2,1,…} gives {4,3,2,…}. The cleared level becomes 4, the next
        // one becomes playable unless it was already cleared, and the level after that becomes
        // ad-unlockable only if it was locked. LevelId must be a valid index.
        LevelLabel[LevelId] = 4;
        if (LevelId + 1 < LevelLabel.Length && LevelLabel[LevelId + 1] != 4)
        {
            LevelLabel[LevelId + 1] = 3;
        }
        if (LevelId + 2 < LevelLabel.Length && LevelLabel[LevelId + 2] == 1)
        {
            LevelLabel[LevelId + 2] = 2;
        }
        LevelState();
    }

    //广告解锁
    public void SetStateAD()
    {
        // Example: AdTolevelLabel 1 on {4,2,1} gives {4,3,2}. The chosen level becomes playable,
        // and the following one becomes ad-unlockable if it was locked.
        LevelLabel[AdTolevelLabel] = 3;
        if (AdTolevelLabel + 1 < LevelLabel.Length && LevelLabel[AdTolevelLabel + 1] == 1)
        {
            LevelLabel[AdTolevelLabel + 1] = 2;
        }
        LevelState();
    }


    //获取广告解锁关卡id
    public void SetAdTolevelLabel(int ADid)
    {
        AdTolevelLabel = ADid;
    }

    /// <summary>
    /// Without a life, only the HP panel opens. Otherwise the chosen prefab is spawned at the
    /// origin and the life is spent.
    /// </summary>
    public void CreatLevel(int LevelPrefabId)
    {
        if (HP >= 1)
        {
            Diary.SetActive(false);
            Instantiate(LevelPrefab[LevelPrefabId], Vector3.zero, Quaternion.identity);
            // Entering a level spends one life.
            HP --;
            HPToValue();
        }
        else
        {
            HPPanel.SetActive(true);
        }
    }

    public void HPPlus(int HPplus)
    {
        HP += HPplus;
        HPToValue();
    }

    public void ShutPanle(GameObject Panle)
    {
        Panle.SetActive(false);
    }
    public void OpenPanle(GameObject Panle)
    {
        Panle.SetActive(true);
    }

    /// <summary>
    /// Writes HP to the label and to PlayerPrefs, so every change to lives is saved immediately.
    /// </summary>
    public void HPToValue()
    {
        if (PlayerPrefs.GetInt("StartAnimNo") == 0)
        {
            PlayerPrefs.SetInt("HP", 5);
            HP = PlayerPrefs.GetInt("HP");
        }
        
        HPvalue.GetComponent<Text>().text = HP.ToString();
        PlayerPrefs.SetInt("HP", HP);
    }

    public void SaveLabel()
    {
        for (int i = 0; i < LevelLabel.Length; i++)
        {
            PlayerPrefs.SetInt(i.ToString(), LevelLabel[i]);
        }

    }

    public void GetLevelLabel()
    {
        if (PlayerPrefs.GetInt("StartAnimNo") == 0)
        {
            // First run: replaces the inspector array with defaults, where the first level is
            // playable, the second is ad-unlockable and the rest are locked. SaveLabel writes them
            // so the loop below reads them straight back.
            LevelLabel = new int[] { 3, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            SaveLabel();
        }
        // Keys are the index strings "0", "1", and so on, written by SaveLabel.
        for (int i = 0; i < LevelLabel.Length; i++)
        {
            LevelLabel[i] = PlayerPrefs.GetInt(i.ToString());
        }
    }

    public void GetMute()
    {
        // Every child of Audio_list must carry an AudioSource, otherwise GetComponent returns null
        // and setting mute throws.
        if(isMute == false)
        {
            bgm1.mute = true;
            foreach(Transform g in Audio_list)
            {
                g.gameObject.GetComponent<AudioSource>().mute = true;
            }
            isMute = true;
            Audio_open.SetActive(false);
            Audio_close.SetActive(true);
        }
        else
        {
            bgm1.mute = false;
            foreach (Transform g in Audio_list)
            {
                g.gameObject.GetComponent<AudioSource>().mute = false;
            }
            isMute = false;
            Audio_open.SetActive(true);
            Audio_close.SetActive(false);
        }
    }

    public void PlayBgm1()
    {
        bgm1.Play();
    }

    public void PlayButton()
    {
        button.Play();
    }

    public void PlayWalk()
    {
        walk.Play();
    }

    public void PlayStartGame()
    {
        StartGame_level.Play();
    }

    /// <summary>
    /// Stops bgm1 and every AudioSource under Audio_list; sources outside that list, such as win or
    /// lose, are only stopped if they are its children.
    /// </summary>
    public void AllAudioStop()
    {
        bgm1.Stop();
        foreach (Transform g in Audio_list)
        {
            g.gameObject.GetComponent<AudioSource>().Stop();
        }
    }

    public void StartAnimPlay()
    {

        // The intro only plays while the flag is 0, and setting it to 1 also ends the HP and level
        // resets in HPToValue and GetLevelLabel.
        if (PlayerPrefs.GetInt("StartAnimNo") == 0)
        {
            StartAnim.SetActive(true);
            PlayerPrefs.SetInt("StartAnimNo", 1);
        }

    }

    public void StartAnimPlayAlways()
    {
       
            StartAnim.SetActive(true);
        

    }

    public void TopButton()
    {
        Diary.SetActive(false);
        StartPanel.SetActive(true);
        HPLabel.SetActive(false);
    }

    public void demoyes()
    {
        // Clearing the flag makes HPToValue overwrite the HP just read with 5 and makes
        // GetLevelLabel restore the default states before the buttons are redrawn.
        PlayerPrefs.SetInt("StartAnimNo", 0);
        HP = PlayerPrefs.GetInt("HP");
        HPToValue();
        GetLevelLabel();
        LevelState();
        demoPanel.SetActive(false);
    }
    public void demono()
    {
        demoPanel.SetActive(false);
    }
}
