/*
 * Walks a family member around a looping waypoint path with a NavMeshAgent2D. The children of the
 * chosen pointsGos entry supply the path in hierarchy order: each child gives a target position, a
 * target rotation, and a wait time in its localScale z. When another script changes WhichPoint,
 * FixedUpdate notices that it differs from WhichPoint2 (the last loaded index) and reloads the
 * path. TurnRun then steers toward the current waypoint, waits there, and advances to the next
 * one. Every 0.2 seconds the current position is compared with the last sample, and object a is
 * shown only if the body has moved.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyMove : MonoBehaviour
{
    public GameObject[] pointsGos;
    public int WhichPoint, WhichPoint2;
    List<Vector3> wayPoints = new List<Vector3>();
    List<Quaternion> RotWayPoints = new List<Quaternion>();
    List<Vector3> ScaWayPoints = new List<Vector3>();//最后一个维度为停留时间
    public float rotaSpeed = 3f;
    /// <summary>
    /// Seconds already waited at the current waypoint; reset to 0 when moving on.
    /// </summary>
    private float stand;
    private int index;
    private Vector3 lastpos;
    public GameObject a;
    private float checktime;

    private void Awake()
    {
        LoadPath(pointsGos[WhichPoint]);
        lastpos = this.transform.position;
        checktime = 0;

    }
    private void FixedUpdate()
    {
        if(WhichPoint == WhichPoint2)
        {
            TurnRun(pointsGos[WhichPoint]);
        }
        else
        {
            WhichPoint2 = WhichPoint;
            LoadPath(pointsGos[WhichPoint]);
            TurnRun(pointsGos[WhichPoint]);
        }
        if (Time.time - checktime >0.2)
        {
            checktime = Time.time;
            // A threshold of 0.0002 on the squared distance is about 0.014 units of travel in the
            // 0.2 second window.
            if ((this.transform.position - lastpos).sqrMagnitude > 0.0002f)
            {
                a.SetActive(true);
                lastpos = this.transform.position;
            }
            else
            {
                a.SetActive(false);
                lastpos = this.transform.position;
            }
        }
    }


    private void LoadPath(GameObject go)
    {
        index = 0;
        wayPoints.Clear();
        RotWayPoints.Clear();
        ScaWayPoints.Clear();
        foreach (Transform item in go.transform)
        {
            wayPoints.Add(item.position);
            RotWayPoints.Add(item.rotation);
            ScaWayPoints.Add(item.localScale);
        }
    }

    void TurnRun(GameObject Go)
    {
        // Unity's Vector3 == treats points within a tiny distance as equal, so the wait only
        // begins once the agent has essentially arrived.
        if (this.transform.position != wayPoints[index])
        {
            GetComponent<NavMeshAgent2D>().destination = wayPoints[index];
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, RotWayPoints[index], Time.deltaTime * rotaSpeed);
        }
        else
        {
            if (stand < ScaWayPoints[index].z)
            {
                stand += Time.deltaTime;
            }
            else
            {
                stand = 0;
                index++;
                // Passing the last waypoint reloads the same path, which resets index to 0 and
                // loops the walk.
                if (index >= wayPoints.Count)
                {
                    LoadPath(Go);
                }
            }
        }
    }

}
