/*
 * Draws a sweeping fan-shaped 2D vision cone and checks what its rays hit. It uses the same mesh,
 * sweep and lose-timer logic as Ma_Vision2D but reacts differently. Start builds the triangle fan
 * once; every refresh_rate seconds Update recasts the rays, clips each vertex to its hit, and
 * rewrites only the vertex positions. Sustained sight of the player fills findTime, tints the cone
 * and plays Pa_cry, and at findPlayerTime it shows the lose panels and pauses time. The first ray
 * to hit Pa_Wine's collider sets target's WhichPoint and DialogueID from winePaPointId and
 * winePaDialogueId, a single time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelneVik.StealthLOS
{
    public class Pa_Vision2D : MonoBehaviour
    {

        [Header("Linked Enemy")]
        public GameObject target;
        /// <summary>
        /// Sighting compares hits against this object's Collider2D, so its layer must be in
        /// obstacle_mask.
        /// </summary>
        public GameObject PlayerGameobject;
        public float rotaMin = 50;
        public float rotaMax = 150;
        /// <summary>
        /// 0 sweeps toward rotaMin, 1 toward rotaMax; turnRota flips it within 2 degrees of each
        /// end.
        /// </summary>
        int LOrR = 0;
        public float rotateSpeed = 0.1f;

        [Header("Vision")]
        public float vision_angle = 30f;
        public float vision_range = 3f;
        public LayerMask obstacle_mask = ~0; //Tells what layers block monster vision

        /// <summary>
        /// Seconds in sight, added once per refresh and zeroed by a refresh with no sighting.
        /// </summary>
        float findTime = 0f;

        public float findPlayerTime = 5f;//被发现5秒后，游戏失败
        public GameObject endLosePanel;

        public GameObject Pa_Wine;//酒吧红酒剧情


        /// <summary>
        /// Strict greater-than, so 0 refreshes on every frame with a nonzero deltaTime.
        /// </summary>
        public float refresh_rate; // Calculate path every few seconds (0.1s = 10x per sec)
        /// <summary>
        /// Number of angular steps; must stay fixed after Start, because Update's vertex count has
        /// to match the triangles built there.
        /// </summary>
        [Header("Optimization")]
        public int precision = 60; // More rays to cast = more precision but more perf required

        private MeshFilter mesh;
        private float timer = 0f;

        private bool wine_once = true; //剧情只触发一次


        void Awake()
        {
            // A MeshFilter is required; both Start and Update write into its mesh.
            mesh = GetComponent<MeshFilter>();
        }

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

            // Step in degrees, between 0.01 and the half angle; vision_angle 30 and precision 60
            // give 0.5 and 61 arc vertices.
            float precision_2d = Mathf.Clamp(vision_angle / precision, 0.01f, half_angle);

            for (float angle = -half_angle; angle <= half_angle; angle += precision_2d)
            {
                float angle_rad = angle * Mathf.Deg2Rad;

                Vector3 vert = new Vector3(Mathf.Cos(angle_rad) * vision_range, Mathf.Sin(angle_rad) * vision_range, 0f);

                vertices.Add(vert);
                normals.Add(Vector3.up);
                uv.Add(Vector2.zero);

                // Triangle (apex, current, previous) fills the wedge between neighbouring arc
                // vertices; arc vertex k sits at index k+1.
                if (curve_id > 0)
                {
                    indices.Add(0);
                    indices.Add(curve_id + 1);
                    indices.Add(curve_id);
                }

                curve_id++;
            }

            // Triangles are assigned only here; later updates replace positions alone.
            mesh.mesh.vertices = vertices.ToArray();
            mesh.mesh.triangles = indices.ToArray();
            mesh.mesh.normals = normals.ToArray();
            mesh.mesh.uv = uv.ToArray();
        }

        void Update()
        {
            timer += Time.deltaTime;

            // The cone removes itself once its linked character is gone.
            if (target == null)
            {
                Destroy(gameObject);
                return;
            }

            turnRota(new Vector3(0, 0, rotaMin), new Vector3(0, 0, rotaMax));
            if (timer > refresh_rate)
            {
                //Update Mesh

                float elapsed = timer;
                // elapsed holds the interval just ended so it can still feed findTime after the
                // reset.
                timer = 0f;
                bool seen = false;

                List<Vector3> vertices = new List<Vector3>();
                vertices.Add(Vector3.zero);

                int half_angle = Mathf.RoundToInt(vision_angle / 2); //Half angle
                float precision_2d = Mathf.Clamp(vision_angle / precision, 0.01f, half_angle);

                for (float angle = -half_angle; angle <= half_angle; angle += precision_2d)
                {
                    float angle_rad = angle * Mathf.Deg2Rad;

                    Vector3 vert = new Vector3(Mathf.Cos(angle_rad) * vision_range, Mathf.Sin(angle_rad) * vision_range, 0f);

                    // Rays follow the object's current world rotation, so the cone turns with the
                    // sweep.
                    Vector3 ray_start = transform.TransformPoint(Vector3.zero);
                    Vector3 ray_dir = transform.TransformDirection(vert.normalized);
                    RaycastHit2D hit = Physics2D.Raycast(ray_start, ray_dir, vision_range, obstacle_mask.value);
                    // A hit pulls the vertex in to the hit distance, stopping the cone at the
                    // first collider in obstacle_mask.
                    if (hit.collider)
                    {
                        vert = vert.normalized * hit.distance;
                    }
                    Debug.DrawRay(ray_start, ray_dir * (hit.collider ? hit.distance : vision_range));

                    vertices.Add(vert);

                    //发现玩家
                    if (hit.collider == PlayerGameobject.GetComponent<Collider2D>())
                    {
                        // Only the first ray touching the player adds the time since the last
                        // refresh, so findTime counts seconds in sight.
                        if (seen == false)
                        {
                            findTime += elapsed;
                        }
                        seen = true;
                        // Time.timeScale 0 makes deltaTime zero, so timer no longer advances and
                        // no further refresh runs.
                        if (findTime >= findPlayerTime)
                        {
                            GameManager.Instance.lose.Play();
                            endLosePanel.SetActive(true);
                            lose.SetActive(true);
                            levelManager._LevelAdmin.CloseEasyTouch();
                            Time.timeScale = 0f;
                        }


                        // With findPlayerTime 5, findTime 2 gives rate 0.8 and colour (0.8, 1, 0,
                        // 0.2); findTime 4 gives 1.6 and (1, 0.4, 0, 0.3); from 5 on it stays red.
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


                        // Started only when not already playing, so repeated sightings do not
                        // restart it.
                        if (!GameManager.Instance.Pa_cry.isPlaying)
                        {
                            GameManager.Instance.Pa_cry.Play();
                        }
                        angry = true;
                        paAngry.SetActive(true);
                    }
                    // The Pa_Wine collider must also be on an obstacle_mask layer for this hit to
                    // occur.
                    if (hit.collider == Pa_Wine.GetComponent<Collider2D>())
                    {
                        if (wine_once == true)
                        {
                            wine_once = false;
                            target.GetComponent<FamilyMove>().WhichPoint = winePaPointId;
                            target.GetComponent<TestDialogue>().DialogueID = winePaDialogueId;
                        }

                    }
                }
                // Same count as Start, so the existing triangles, normals and uv still fit.
                mesh.mesh.vertices = vertices.ToArray();

                // A refresh in which no ray saw the player restarts the lose timer and clears the
                // cry state.
                if (seen == false)
                {
                    findTime = 0f;
                    if (angry == true)
                    {
                        paAngry.SetActive(false);
                        angry = false;
                    }
                }
            }

        }
        public GameObject paAngry;
        public bool angry = false;
        public GameObject lose;
        /// <summary>
        /// Copied into target's FamilyMove.WhichPoint on the first Pa_Wine sighting.
        /// </summary>
        public int winePaPointId;
        /// <summary>
        /// Copied into target's TestDialogue.DialogueID on that same sighting.
        /// </summary>
        public int winePaDialogueId;

        /// <summary>
        /// Lerps localEulerAngles toward the current end with t = rotateSpeed * deltaTime, then
        /// flips LOrR. With rotaMin 50, heading down from z 60, z falls by about 0.017 a frame at
        /// 60 frames per second and LOrR turns to 1 once z reaches 52.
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
