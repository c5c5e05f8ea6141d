/*
 * Draws a fan-shaped 2D vision cone that sweeps back and forth, is cut short by Physics2D
 * raycasts, and reacts to what the rays strike. Start builds the triangle fan once; every
 * refresh_rate seconds Update recasts the same set of rays and rewrites only the vertex positions,
 * so both must produce the same vertex count. Sustained sight of the player fills findTime, tints
 * the cone, and at findPlayerTime shows the lose panels and pauses time. A ray hitting PaSmoking
 * stops both linked characters, runs a one-time story setup, then keeps turning target toward
 * Family_pa until time_smoke passes its threshold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelneVik.StealthLOS
{
    public class Ma_Vision2D : MonoBehaviour
    {

        /// <summary>
        /// Linked character; once it becomes null the cone destroys itself, and the smoking scene
        /// freezes and later restarts its FamilyMove.
        /// </summary>
        [Header("Linked Enemy")]
        public GameObject target;
        /// <summary>
        /// Only the Collider2D on this object counts as seeing the player; its layer must be in
        /// obstacle_mask, or the rays pass through it and it is never seen.
        /// </summary>
        public GameObject PlayerGameobject;
        /// <summary>
        /// Local z angles in degrees that the sweep turns between; turnRota flips direction within
        /// 2 degrees of each end, so the two should be more than 4 apart and within the 0 to 360
        /// range that localEulerAngles reports.
        /// </summary>
        public float rotaMin = 50;
        public float rotaMax = 150;
        /// <summary>
        /// Sweep direction: 0 heads toward rotaMin, 1 toward rotaMax.
        /// </summary>
        int LOrR = 0;
        /// <summary>
        /// Lerp fraction per second; at 0.1 and 60 frames per second each frame covers about 0.17%
        /// of the remaining angle, so the sweep slows near each end.
        /// </summary>
        public float rotateSpeed = 0.1f;

        /// <summary>
        /// Total cone width in degrees, centred on local +x; half of it is rounded to whole
        /// degrees, so 30 gives arc ends at -15 and +15.
        /// </summary>
        [Header("Vision")]
        public float vision_angle = 30f;
        public float vision_range = 3f;
        public LayerMask obstacle_mask = ~0; //Tells what layers block monster vision

        /// <summary>
        /// Seconds the player has been in sight, added once per refresh.
        /// </summary>
        float findTime = 0f;
        public float findPlayerTime = 5f;//被发现5秒后，游戏失败

        public GameObject endLosePanel;
        public GameObject PaSmoking;//外出抽烟剧情  吵架

        public GameObject Family_pa;
        public GameObject BreakSmoke;

        /// <summary>
        /// Compared with timer by strict greater-than, so 0 recasts on every frame with a nonzero
        /// deltaTime.
        /// </summary>
        public float refresh_rate; // Calculate path every few seconds (0.1s = 10x per sec)
        /// <summary>
        /// Number of angular steps across vision_angle: 30 degrees at 60 gives 0.5-degree steps and
        /// 61 rays. Changing it or vision_angle after Start changes the vertex count Update writes,
        /// which then no longer fits the triangles built in Start.
        /// </summary>
        [Header("Optimization")]
        public int precision = 60; // More rays to cast = more precision but more perf required

        private MeshFilter mesh;
        /// <summary>
        /// Seconds since the last refresh; handed on as elapsed so findTime grows by real time in
        /// sight.
        /// </summary>
        private float timer = 0f;

        public GameObject pa_collider;

        private bool smoking_once = true; //剧情只触发一次
        /// <summary>
        /// While set, every ray of every refresh keeps turning target toward Family_pa and
        /// advancing time_smoke.
        /// </summary>
        private bool smoking_every = false;

        void Awake()
        {
            // The object needs a MeshFilter; Start and Update write into its mesh.
            mesh = GetComponent<MeshFilter>();
        }

        /// <summary>
        /// Vertex 0 is the cone apex at the local origin, followed by one arc vertex per step from
        /// -half_angle to +half_angle.
        /// </summary>
        void Start()
        {
            //Init to empty mesh
            List<Vector3> vertices = new List<Vector3>();
            List<int> indices = new List<int>();
            List<Vector3> normals = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();

            vertices.Add(Vector3.zero);
            normals.Add(Vector3.up);
            uv.Add(Vector2.zero);

            int half_angle = Mathf.RoundToInt(vision_angle / 2); //Half angle
            int curve_id = 0;

            // Step in degrees, kept between 0.01 and the half angle; with vision_angle 30 and
            // precision 60 it is 0.5.
            float precision_2d = Mathf.Clamp(vision_angle / precision, 0.01f, half_angle);

            for (float angle = -half_angle; angle <= half_angle; angle += precision_2d)
            {
                float angle_rad = angle * Mathf.Deg2Rad;

                Vector3 vert = new Vector3(Mathf.Cos(angle_rad) * vision_range, Mathf.Sin(angle_rad) * vision_range, 0f);

                vertices.Add(vert);
                normals.Add(Vector3.up);
                uv.Add(Vector2.zero);

                // Each triangle joins the apex with the previous and current arc vertex; arc
                // vertex k sits at index k+1, so 61 arc vertices give 60 triangles.
                if (curve_id > 0)
                {
                    indices.Add(0);
                    indices.Add(curve_id + 1);
                    indices.Add(curve_id);
                }

                curve_id++;
            }

            // Triangles are set only here, so every later vertex write must keep this vertex
            // count.
            mesh.mesh.vertices = vertices.ToArray();
            mesh.mesh.triangles = indices.ToArray();
            mesh.mesh.normals = normals.ToArray();
            mesh.mesh.uv = uv.ToArray();
        }

        void Update()
        {
            timer += Time.deltaTime;

            // With the linked character gone, the cone removes itself before any sweep or raycast.
            if (target == null)
            {
                Destroy(gameObject);
                return;
            }

            // The sweep runs every frame, independent of refresh_rate.
            turnRota(new Vector3(0, 0, rotaMin), new Vector3(0, 0, rotaMax));
            if (timer > refresh_rate)
            {
                //Update Mesh

                float elapsed = timer;
                // elapsed keeps the interval that just ended so it can still be added to findTime
                // after the reset.
                timer = 0f;
                bool seen = false;

                List<Vector3> vertices = new List<Vector3>();
                vertices.Add(Vector3.zero);

                // Same half angle and step as Start, so the vertex count matches the triangles.
                int half_angle = Mathf.RoundToInt(vision_angle / 2); //Half angle
                float precision_2d = Mathf.Clamp(vision_angle / precision, 0.01f, half_angle);

                for (float angle = -half_angle; angle <= half_angle; angle += precision_2d)
                {
                    float angle_rad = angle * Mathf.Deg2Rad;

                    Vector3 vert = new Vector3(Mathf.Cos(angle_rad) * vision_range, Mathf.Sin(angle_rad) * vision_range, 0f);

                    // The ray starts at the object's world position and follows the vertex
                    // direction rotated into world space, so the cone turns with the sweep.
                    Vector3 ray_start = transform.TransformPoint(Vector3.zero);
                    Vector3 ray_dir = transform.TransformDirection(vert.normalized);
                    RaycastHit2D hit = Physics2D.Raycast(ray_start, ray_dir, vision_range, obstacle_mask.value);
                    // On a hit the vertex is pulled in to the hit distance, so the drawn cone
                    // stops at the first collider in obstacle_mask.
                    if (hit.collider)
                    {
                        vert = vert.normalized * hit.distance;
                    }
                    Debug.DrawRay(ray_start, ray_dir * (hit.collider ? hit.distance : vision_range));

                    vertices.Add(vert);

                    //发现玩家
                    if (hit.collider == PlayerGameobject.GetComponent<Collider2D>())
                    {
                        // Only the first ray that hits the player adds the time since the last
                        // refresh, so findTime counts seconds in sight.
                        if (seen == false)
                        {
                            findTime += elapsed;
                        }
                        seen = true;
                        // Time.timeScale 0 makes deltaTime zero, so timer stops growing and no
                        // further refresh runs.
                        if (findTime >= findPlayerTime)
                        {
                            GameManager.Instance.lose.Play();
                            endLosePanel.SetActive(true);
                            lose.SetActive(true);
                            levelManager._LevelAdmin.CloseEasyTouch();
                            Time.timeScale = 0f;
                        }


                        // With findPlayerTime 5, findTime 1 gives rate 0.4 and colour (0.4, 1, 0,
                        // 0.2); findTime 3 gives rate 1.2 and (1, 0.8, 0, 0.3); 5 or more stays
                        // red at alpha 0.6.
                        float rate = findTime / (findPlayerTime / 2);
                        if (rate < 1)
                        {
                            gameObject.GetComponent<Renderer>().material.color = new Color(rate, 1, 0, 0.2f);
                        }

                        else if (rate >= 1 && rate < 2)
                        {
                            gameObject.GetComponent<Renderer>().material.color = new Color(1, 1 - (rate - 1), 0, 0.3f);
                        }
                        else if (rate >= 2)
                        {
                            gameObject.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.6f);
                        }

                        // Started only when not already playing, so hits on later refreshes do not
                        // restart the clip.
                        if (!GameManager.Instance.Ma_angry.isPlaying)
                        {
                            GameManager.Instance.Ma_angry.Play();
                        }
                        // angry records that maAngry is shown, so the unseen branch hides it once.
                        angry = true;
                        maAngry.SetActive(true);
                    }
                    //发现男主
                    if (hit.collider == PaSmoking.GetComponent<Collider2D>())
                    {
                        // Both characters stop: FamilyMove is disabled and each NavMeshAgent2D
                        // destination is set to its own current position.
                        smoking_every = true;
                        Family_pa.GetComponent<FamilyMove>().enabled = false;//男主不再移动
                        Family_pa.GetComponent<NavMeshAgent2D>().destination = Family_pa.transform.position;
                        target.GetComponent<FamilyMove>().enabled = false;
                        target.GetComponent<NavMeshAgent2D>().destination = target.transform.position;


                        // The setup also stores Family_pa in slot 3 of target's pointsGos, the
                        // index assigned to WhichPoint when movement resumes below.
                        if (smoking_once == true)
                        {
                            smoking_once = false;
                            levelManager._LevelAdmin.Event_State("pa_cry2");
                            GameManager.Instance.Ma_angry.Play();
                            target.GetComponent<TestDialogue>().DialogueID = 3;
                            Family_pa.GetComponent<TestDialogue>().DialogueID = 3;
                            pa_collider.SetActive(true);
                            BreakSmoke.SetActive(true);
                            target.GetComponent<FamilyMove>().pointsGos[3] = Family_pa;

                        }

                    }


                    // Until time_smoke reaches its threshold, every ray of every refresh adds
                    // deltaTime and turns the linked character to face Family_pa.
                    if (smoking_every == true)
                    {
                        time_smoke += Time.deltaTime;
                        // PaSmoking is deactivated here, so its collider cannot be hit again. Only
                        // target's FamilyMove is re-enabled.
                        if (time_smoke >= 110f)
                        {
                            smoking_every = false;
                            target.GetComponent<FamilyMove>().enabled = true;
                            target.GetComponent<FamilyMove>().WhichPoint = 3;
                            PaSmoking.SetActive(false);
                        }


                        Vector2 cp_position = new Vector2(Family_pa.transform.position.x, Family_pa.transform.position.y);
                        Vector2 home_position = new Vector2(target.transform.position.x, target.transform.position.y);
                        Vector2 pos = cp_position - home_position;
                        // Vector2.Angle is unsigned, so pos.x picks the sign: Family_pa directly
                        // to the right gives pos (1, 0), angle 90 and z -90, a clockwise turn that
                        // points target's local up at it.
                        float unsignedAngle = Vector2.Angle(Vector2.up, pos);
                        if (pos.x > 0)
                        {
                            target.transform.eulerAngles = new Vector3(0, 0, -unsignedAngle);
                        }
                        else
                        {
                            target.transform.eulerAngles = new Vector3(0, 0, +unsignedAngle);
                        }
                    }
                }
                // Only positions change; the triangles, normals and uv from Start stay.
                mesh.mesh.vertices = vertices.ToArray();

                // A refresh in which no ray saw the player restarts the lose timer and clears the
                // angry state.
                if (seen == false)
                {
                    findTime = 0f;
                    if (angry == true)
                    {
                        maAngry.SetActive(false);
                        angry = false;
                    }
                }
            }

        }
        /// <summary>
        /// Shown while the player is in sight and hidden on the first refresh without a sighting.
        /// </summary>
        public GameObject maAngry;
        public bool angry = false;
        public float time_smoke;
        /// <summary>
        /// Activated together with endLosePanel when the lose timer fills.
        /// </summary>
        public GameObject lose;

        /// <summary>
        /// The Vector3 parameters hide the float fields of the same names. From z 100 heading to
        /// 150 with t 0.0017 a frame moves about 0.08 degrees; when z reaches 148 LOrR becomes 0,
        /// and both checks run after the move, so the rotaMin check wins if both hold.
        /// </summary>
        void turnRota(Vector3 rotaMin, Vector3 rotaMax)
        {
            Vector3 to = transform.localEulerAngles;
            if (LOrR == 0)
            {
                to = Vector3.Lerp(transform.localEulerAngles, rotaMin, rotateSpeed * Time.deltaTime);
            }
            if (LOrR == 1)
            {
                to = Vector3.Lerp(transform.localEulerAngles, rotaMax, rotateSpeed * Time.deltaTime);
            }
            transform.localEulerAngles = to;
            if (transform.localEulerAngles.z >= rotaMax.z - 2)
            {
                LOrR = 0;
            }
            if (transform.localEulerAngles.z <= rotaMin.z + 2)
            {
                LOrR = 1;
            }
        }
    }
}
