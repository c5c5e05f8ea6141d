/*
 * Each time this object is enabled, it plays the GameManager sound named by whichAudio, unless
 * that sound is already playing; unrecognised strings play nothing.
 */
using UnityEngine;

public class PlayBgm : MonoBehaviour
{
    public string whichAudio;

    private void OnEnable()
    {
        if (whichAudio == "playbgm1" && GameManager.Instance.bgm1.isPlaying == false)
            GameManager.Instance.PlayBgm1();
        if (whichAudio == "playstartgame" && GameManager.Instance.StartGame_level.isPlaying == false)
            GameManager.Instance.PlayStartGame();
        if (whichAudio == "playlose" && GameManager.Instance.lose.isPlaying == false)
            GameManager.Instance.lose.Play();
        if (whichAudio == "playlose2" && GameManager.Instance.lose2.isPlaying == false)
            GameManager.Instance.lose2.Play();
        if (whichAudio == "playwin" && GameManager.Instance.win.isPlaying == false)
            GameManager.Instance.win.Play();
        // Unlike "playlose2", this value restarts lose2 even while it is already playing.
        if (whichAudio == "lose2")
            GameManager.Instance.lose2.Play();
    }
}
