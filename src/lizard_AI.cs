/*
 * Drives a creature each physics step. Radio exposure raises fear and anger, and with the radio
 * off they decay toward floors. Sight of the player is checked at intervals. The creature picks a
 * destination: a random waypoint, game.sound_anchor when UHeard is called, or game.sight_anchor,
 * which is moved to the player while seen. GeneratePath builds a NavMesh path to it, and the
 * creature walks the corners while turning along the ground and driving the animator speed. The
 * wait coroutine clears the destination and halts movement for a time, after which a new waypoint
 * is chosen. State is shared with other scripts through static game fields such as chase,
 * cantreach, head_blocked and last_chase.
 */
using UnityEngine;
using System.Collections;

public class lizard_AI : MonoBehaviour {

    public float anger = 2;
    public float fear = 3;
    public bool see_player;
    public float sight_distance = 15;
    public float check_rate = .1f;
    float check_timer;
    /// <summary>
    /// Layers that block line of sight, used for player and head visibility rays.
    /// </summary>
    public LayerMask masque;
    public GameObject[] points;

    public float sight_angle = 120;

    public Transform destination_point;
    Vector3 move_direction;
    /// <summary>
    /// Index of the path corner currently being walked toward. GeneratePath resets it to 1 because
    /// corner 0 is the start point.
    /// </summary>
    int move_position;
    NavMeshPath path;
    public bool waiting;
    public Animator animator;
    /// <summary>
    /// Layers treated as ground and obstacles for the ground and terrain-ahead rays.
    /// </summary>
    public LayerMask mask;
    public AudioClip[] clips;

    public float check_height = .5f;
    /// <summary>
    /// Local offset, rotated by the creature's rotation, that gives cast_origin.
    /// </summary>
    public Vector3 castpoint = Vector3.right;
    Vector3 cast_origin;
    RaycastHit hit;
    public Transform head;
    float speed;
    public bool iHeard;

    /// <summary>
    /// Limits the jump trigger to at most once per second.
    /// </summary>
    float jump_timer;

    /// <summary>
    /// Floors that fear and anger decay toward while the radio is off; they are raised each time
    /// the creature gives up a chase.
    /// </summary>
    public float minfear = 3;
    public float minanger = 2;

    public HeadLookController hooy;
    public AudioSource audo;
    public AudioSource audo2;
    public bool radio;
	// Use this for initialization
	void Start () {
        // Registers this creature in static fields so other scripts can reach its transform and
        // methods.
        game.mob = transform;
        game.mobscript = this;
        points = GameObject.FindGameObjectsWithTag("waypoint");

    }

    void FixedUpdate()
    {
        // The radio only affects the creature within 15 units of the player.
        radio = game.radio && (transform.position - game.player.position).magnitude < 15;
        jump_timer += Time.deltaTime;
        if (!game.alive)
        {
            // Only the component is disabled; the rest of this step still runs.
            enabled = false;
        }
        game.chase = destination_point == game.sight_anchor;
        if (radio)
        {
            // Fear rises three times as fast as anger, so 3 seconds of radio adds 3 to fear and 1
            // to anger.
            fear += Time.deltaTime;
            anger += Time.deltaTime / 3;
            // True only in a narrow window just past each multiple of 1.1, so the cue plays at
            // intervals rather than every step. A step that adds more than 0.01 to fear can jump
            // over a window.
            if(fear % 1.1f < .01f)
            {
                animator.SetTrigger("cant");
                Play(1, 1, 0.1f, 0.7f);
            }
            // With fear 6 and anger 3 the ratio is 2, so an ongoing chase is abandoned. With
            // minanger 2 the floors then move to 2.5 and 2.48 (2 + 1.2/2.5).
            if(fear / anger > 1.5f)
            {
                if (game.chase)
                {
                    game.cantreach = true;
                    animator.SetTrigger("sight");
                    Play(0, 1, 0.1f, 0.7f);
                    anger += .2f;
                    minanger += 1 / minanger;
                    minfear += 1.2f / minanger;
                    // wait(0) clears the destination and blocks movement for about one frame.
                    StartCoroutine(wait(0));
                }
            }
        }
        else
        {
            if(fear > minfear)
                fear -= Time.deltaTime/2;
            if(anger > minanger)
                anger -= Time.deltaTime / 10f;
        }
        cast_origin = transform.position + transform.rotation * castpoint;
        // Sets the shared head_blocked flag when any sight-blocking layer lies between a point
        // half a unit above cast_origin and the head.
        game.head_blocked = Physics.Raycast(cast_origin + Vector3.up / 2f, head.position - (cast_origin + Vector3.up / 2f), (head.position - (cast_origin + Vector3.up / 2f)).magnitude, masque);
        Vector3 ground_normal = Vector3.up;

        // && binds tighter than ||, so the player counts as seen either by CheckPlayer or, while
        // already chasing, when within 10 units with a clear ray.
        if (see_player || destination_point == game.sight_anchor && (game.player.position - cast_origin).magnitude < 10 && !Physics.Raycast(cast_origin, game.player.position - cast_origin, (game.player.position - cast_origin).magnitude, masque))
        {
            // The sight anchor follows the player every step they are seen, and chasing targets
            // this anchor.
            game.sight_anchor.position = game.player.position;
            if (!game.cantreach)
            {
                if (destination_point != game.sight_anchor)
                {
                    destination_point = game.sight_anchor;
                    GeneratePath();
                    // An unreachable player marks the chase as failed and pauses for 2 seconds.
                    if (path.status == NavMeshPathStatus.PathInvalid)
                    {
                        if (!game.cantreach)
                        {
                            game.cantreach = true;
                            animator.SetTrigger("cant");
                            Play(1, 1, 0.1f, 0.7f);
                            anger += .2f;
                            StartCoroutine(wait(2));
                        }
                    }
                    else
                    {
                        game.cantreach = false;
                        Play(0, 1, 0.1f, 0.7f);
                        anger += .2f;
                        animator.SetTrigger("sight");
                    }
                }
            }
            
        }
        if (waiting)
        {
            iHeard = false;
            // While waiting, speed drops toward 0 at 1 unit per second.
            speed = Mathf.MoveTowards(speed, 0, Time.deltaTime);
        }
        animator.SetFloat("speed", speed);

        if(Physics.Raycast(cast_origin, Vector3.down, out hit, check_height, mask))
        {
            ground_normal = hit.normal;
        }
        else
        {
            // With no ground within check_height, the body is pushed down at 6 units per second.
            rigidbody.MovePosition(transform.position + Vector3.down*6*Time.deltaTime);
        }
        check_timer += Time.deltaTime;
        if (check_timer > check_rate)
        {
            // Sight is checked every check_rate seconds instead of every step.
            CheckPlayer();
            check_timer = 0;
        }
        if(destination_point == null && !waiting)
        {
            Debug.Log("picking new point");
            // Random.Range with ints excludes the upper bound, so the index stays within points.
            destination_point = points[Random.Range(0, points.Length)].transform;
            GeneratePath();
        }
        else if(destination_point != null && (destination_point == game.sound_anchor || destination_point == game.sight_anchor || game.last_chase > 5))
        {
            // Points the head-look target at the destination when it is an anchor, or when no
            // chase happened for over 5 seconds.
            hooy.target = destination_point.position;
        }

        if (path.status == NavMeshPathStatus.PathInvalid)
        {
            destination_point = null;
        }

        // Corner following runs only while the path has more than one corner, the creature is not
        // waiting and it is more than 2 units from the destination.
        if (path != null && path.corners.Length > 1 && !waiting && (destination_point.position - cast_origin).magnitude > 2)
        {
            if (move_position < path.corners.Length - 1)
            {
                // An obstacle within 1.3 units ahead either triggers a replan, when the current
                // corner is within 2 units and visible, or a jump.
                if (Physics.Raycast(cast_origin + Vector3.up / 5f, transform.forward, 1.3f, mask))
                {
                    Debug.Log("TERRAIN AHEAD");
                    if ((path.corners[move_position] - cast_origin + Vector3.up / 10).magnitude < 2
                        && !Physics.Raycast(cast_origin + Vector3.up / 10f, path.corners[move_position] - (cast_origin + Vector3.up / 10f), (path.corners[move_position] - cast_origin + Vector3.up / 10f).magnitude, mask))
                        GeneratePath();
                    else if (jump_timer > 1)
                    {
                        animator.SetTrigger("jump");
                        jump_timer = 0;
                    }
                }
                if ((path.corners[move_position] - cast_origin).magnitude < 0.5f)
                {
                    move_position++;
                }
                else if (Vector3.Angle(path.corners[move_position + 1] - path.corners[move_position], cast_origin - path.corners[move_position]) < 70)
                {
                    move_position++;
                }
            }
            else if (move_position == path.corners.Length - 1 && Vector3.Angle(destination_point.position - path.corners[move_position], cast_origin - path.corners[move_position]) < 70)
            {
                move_position++;
            }
            // Overrunning the last corner is treated as failure to arrive, and return skips the
            // rest of this step.
            if (move_position >= path.corners.Length && !waiting)
            {
                if (destination_point == game.sight_anchor)
                {
                    Play(1, 1, 0.1f, 0.7f);
                    animator.SetTrigger("cant");
                    anger += .2f;
                }
                Debug.Log("can't reach, waiting");
                StartCoroutine(wait(2));
                return;
            }
            move_direction = path.corners[move_position] - cast_origin;
            move_direction.y = 0;
            // The flattened direction is rotated 90 degrees about Y and crossed with the ground
            // normal. On flat ground (0,0,1) becomes (1,0,0), then Cross with up gives (0,0,1)
            // again; on slopes the result tilts along the surface.
            move_direction = Vector3.Cross(Quaternion.Euler(0, 90, 0) * move_direction, ground_normal);
            if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("noturn"))
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(move_direction), speed * 2);
            if(destination_point != game.sight_anchor && destination_point != game.sound_anchor)
            {
                // Wandering runs at 2 for the first corners, under radio or when fearful, slows to
                // 1 on the last leg and uses 1.5 otherwise.
                if(move_position < 3 || radio || fear/anger > 1.5f)
                    speed = Mathf.MoveTowards(speed, 2, Time.deltaTime);
                else if (path.corners.Length - move_position < 2)
                    speed = Mathf.MoveTowards(speed, 1, Time.deltaTime);
                else
                    speed = Mathf.MoveTowards(speed, 1.5f, Time.deltaTime);
            }
            else
            {
                if (path.corners.Length - move_position < 2 && destination_point == game.sight_anchor)
                {
                    // Near the end of a chase path with the player in view, the anchor is
                    // refreshed and the path rebuilt so the chase continues.
                    if (!Physics.Raycast(cast_origin, game.player.position - cast_origin, (game.player.position - cast_origin).magnitude, masque))
                    {
                        speed = Mathf.MoveTowards(speed, 2, Time.deltaTime);
                        game.sight_anchor.position = game.player.position;
                        GeneratePath();
                    }
                    else
                        speed = Mathf.MoveTowards(speed, 2, Time.deltaTime);
                }
                else
                    speed = Mathf.MoveTowards(speed, 2, Time.deltaTime);
            }
            animator.SetFloat("speed", speed);
        }
        else if (destination_point != null)
        {
            // Here the path is missing, has one corner, or the creature is waiting or within 2
            // units, so it steers straight at the destination when still far.
            if ((destination_point.position - cast_origin).magnitude > 2 && !waiting)
            {
                if(destination_point == game.sight_anchor)
                    Play(Random.Range(2,5), 1, 0.1f, 0.7f);
                move_direction = destination_point.position - cast_origin;
                move_direction.y = 0;
                move_direction = Vector3.Cross(Quaternion.Euler(0, 90, 0) * move_direction, ground_normal);
                if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("noturn"))
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(move_direction), speed * 2);

                if (destination_point != game.sight_anchor)
                    speed = Mathf.MoveTowards(speed, 1, Time.deltaTime);
                else
                    speed = Mathf.MoveTowards(speed, 2, Time.deltaTime);
                animator.SetFloat("speed", speed);
            }
            else if(!waiting){
                // On arrival the head looks 10 units along the anchor's forward, then the pause
                // lasts 0, 3 or 5 seconds depending on the destination kind.
                if (destination_point == game.sight_anchor)
                {
                    hooy.target = game.sight_anchor.position + game.sight_anchor.forward*10;
                    StartCoroutine(wait(0));
                }
                else if (destination_point == game.sound_anchor){
                    hooy.target = game.sound_anchor.position + game.sound_anchor.forward*10;
                    StartCoroutine(wait(3));
                }
                else
                {
                    StartCoroutine(wait(5));
                }
                Debug.Log("reached, waiting");
            }
        }

        if (path != null)
        {
            // The path and the current steering direction are drawn as debug lines.
            for (int i = 0; i < path.corners.Length - 1; i++)
            {
                Debug.DrawLine(path.corners[i], path.corners[i + 1]);
            }
            Debug.DrawLine(cast_origin, cast_origin + move_direction, Color.red);
        }
	}

    public void GeneratePath()
    {
		path = new NavMeshPath();
        move_position = 1;
        // Area mask -1 allows all NavMesh areas. The path starts from cast_origin, not from the
        // transform position.
        NavMesh.CalculatePath(cast_origin, destination_point.position, -1, path);
    }

    /// <summary>
    /// Ignored while the player is seen. The voice plays only on the first call until waiting
    /// clears iHeard.
    /// </summary>
    public void UHeard()
    {
        if (!see_player)
        {
            if (!iHeard)
            {
                Play(Random.Range(2, 5), 1, 0.1f, 0.7f);
                iHeard = true;
            }
            destination_point = game.sound_anchor;
            GeneratePath();
        }

    }

    public void CheckPlayer()
    {
        Vector3 dist = game.player.position - cast_origin;
        if (dist.magnitude < sight_distance)
        {
            // The head's negative right axis is used as its facing. Sight needs the player within
            // range, within sight_angle of that axis, a clear ray from the head and no
            // head_blocked.
            if (Vector3.Angle(-head.right, dist) < sight_angle)
            {
                if (!Physics.Raycast(head.position, game.player.position - head.position, (game.player.position - head.position).magnitude, masque) && !game.head_blocked)
                {
                    see_player = true;
                }
                else see_player = false;
            }
            else see_player = false;
        }
        else see_player = false;
    }

    /// <summary>
    /// Clearing the destination means that once waiting ends, FixedUpdate picks a new random
    /// waypoint.
    /// </summary>
    public IEnumerator wait(float time)
    {
        waiting = true;
        destination_point = null;
        yield return new WaitForSeconds(time);
        waiting = false;
    }

    public void Step()
    {
        // Uses the surface from the last ground ray and plays clip 5 or 6, louder on objects
        // tagged rock.
        if (hit.transform != null && hit.transform.tag == "rock")
        {
            PlayFX(Random.Range(5, 7), 0.8f, 0.3f, 1);
        }
        else
        {
            PlayFX(Random.Range(5, 7), 0.6f, 0.3f, 1);
        }
    }

    /// <summary>
    /// Voice sounds go through audo2 and footsteps through audo; pitch and volume are each jittered
    /// by up to ±rnd.
    /// </summary>
    public void Play(int id, float loudness, float rnd, float pitch = 1)
    {
        audo2.pitch = pitch + Random.Range(-rnd, rnd);
        audo2.PlayOneShot(clips[id], loudness + Random.Range(-rnd, rnd));
    }
    public void PlayFX(int id, float loudness, float rnd, float pitch = 1)
    {
        audo.pitch = pitch + Random.Range(-rnd, rnd);
        audo.PlayOneShot(clips[id], loudness + Random.Range(-rnd, rnd));
    }
}
