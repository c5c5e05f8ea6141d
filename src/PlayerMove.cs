/*
 * Drives the player from the CnControls virtual joystick. Each FixedUpdate reads the axes, and any
 * non-zero input goes to moveAndRota. That method starts the walk sound and animation once per
 * touch, eases the rotation toward the stick direction, and moves the Rigidbody2D. touchUp stops
 * the sound and animation and re-arms them. Colliding with a family layer shows the lose screen,
 * hides the joystick through levelManager, and freezes time.
 */
using CnControls;
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    public float speed = 0.35f;

    //游戏运动终点
    private Vector2 dest = Vector2.zero;
    public bool touchup;

    //游戏结束
    public GameObject endLosePanel;
    private bool startWalk = true;

    public GameObject MoveAnim;
    public GameObject lose;
    public Vector2 move2;


    void Start()
    {
        dest = transform.position;
    }

    //运动逻辑
    public void moveAndRota(Vector2 move2)
    {
        touchup = false;
        // startWalk limits the walk sound and animation to one start per touch; touchUp sets it
        // again.
        if (startWalk)
        {
            GameManager.Instance.walk.Play();
            MoveAnim.SetActive(true);
            startWalk = false;
        }

        // Vector2.Angle is unsigned, 0 to 180, so the sign comes from x. A stick pushed right
        // (1,0) gives 90, which becomes z = -90 (a clockwise turn); pushed left it becomes +90.
        float angle = Vector2.Angle(Vector2.up, move2);
        if (move2.x > 0)
        {
            transform.rotation = Quaternion.Lerp(Quaternion.Euler(transform.eulerAngles), Quaternion.Euler(new Vector3(0, 0, -angle)), Time.fixedDeltaTime * 14);
        }
        else
        {
            transform.rotation = Quaternion.Lerp(Quaternion.Euler(transform.eulerAngles), Quaternion.Euler(new Vector3(0, 0, angle)), Time.fixedDeltaTime * 14);
        }


        // Because dest is one stick vector ahead, MoveTowards advances by the smaller of the stick
        // length and speed × fixedDeltaTime, so speed is in units per second.
        dest = (Vector2)transform.position + move2;

        //移动
        Vector2 p = Vector2.MoveTowards(transform.position, dest, Time.fixedDeltaTime * speed);
        GetComponent<Rigidbody2D>().MovePosition(p);
    }

    private void FixedUpdate()
    {

        move2 = new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));


        // Moves and turns only while the stick gives input, so touchUp's stop holds.
        if (move2 != Vector2.zero)
        {
            moveAndRota(move2);
        }

    }

    public void touchUp()
    {
        GameManager.Instance.walk.Stop();
        MoveAnim.SetActive(false);
        startWalk = true;
        touchup = true;
    }

    public void SetSpeed(float speedUp)
    {
        speed = speedUp;
    }

    //重新开始
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The layer names must match the project's layers exactly as spelled; NameToLayer returns
        // -1 for a missing name, and that never matches.
        if (collision.gameObject.layer == LayerMask.NameToLayer("famliyMa") || collision.gameObject.layer == LayerMask.NameToLayer("famliyPa") || collision.gameObject.layer == LayerMask.NameToLayer("fanliyGrand"))
        {
            endLosePanel.SetActive(true);
            lose.SetActive(true);
            levelManager._LevelAdmin.CloseEasyTouch();
            // A time scale of 0 stops every FixedUpdate; the next levelManager Awake sets it back
            // to 1.
            Time.timeScale = 0;

        }

    }
}
