/*
 * Works as a room-transition trigger. When the player's CircleCollider2D enters, it disables its
 * own box collider, enables levelBack, moves the Main Camera to (levelX, levelY, levelZ) and
 * teleports the player to (playerX, playerY, playerZ). Both targets are absolute world positions.
 */
using UnityEngine;

public class levelMove : MonoBehaviour
{
    //直接进入的关卡目的坐标
    public float levelX;
    public float levelY;
    public float levelZ;
    //返回该房间须显示的碰撞体（碰撞体）

    //碰撞体信息顾虑
    public BoxCollider2D levelBack;

    //碰撞后要进入的目的坐标
    private Vector3 dest;

    //碰撞对象（人物碰撞核心）
    public GameObject player;

    //角色相对于镜头的动画坐标
    public float playerX;
    public float playerY;
    public float playerZ;

    //设置平移目的地
    private Vector3 playerdest;

    //以下为内容
    //设置相对运动，镜头移动，角色平移
    //碰撞后自身碰撞体组件隐藏
    //返回该房间的碰撞体组件启用
    //镜头平移后，进入预期房间
    //人物镜头相对位置平移

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision == player.GetComponent<CircleCollider2D>())
        {
            // Disabling this trigger keeps it from firing again after the teleport, while
            // levelBack, the trigger for the way back, is switched on.
            GetComponent<BoxCollider2D>().enabled = false;
            levelBack.enabled = true;
            dest = new Vector3(levelX, levelY, levelZ);
            GameObject.Find("Main Camera").transform.position = dest;
            playerdest = new Vector3(playerX, playerY, playerZ);
            player.transform.position = playerdest;

        }


    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

}
