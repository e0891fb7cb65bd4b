/*
 * Drives a monster that only exists while the player is in the mirror world. On level 1 it first
 * appears through a scripted mirror scare once the player holds the key; after that, a spawn timer
 * brings it out of a random spawner. Once out, it switches between an alerted chase and a calm
 * wander, returns to a spawner's mirror after searching long enough, and kills the player on
 * contact. The spawned, spawning and alerted flags, set by the Set* helpers and the coroutines,
 * decide which branch of Update runs each frame.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AIMonster : MonoBehaviour {
  public static AIMonster instance;

  UnityEngine.AI.NavMeshAgent agent;

  public FlickLight[] lights;
  public Transform[] spawners;
  public Transform[] navTargets;

  public bool spawned;
  public bool alerted;
  public bool playerHasKey;

  public float speed;
  public float speedAlerted = 1f;
  public float speedCalm = 0.5f;

  public float trackTime = 5f;
  private float trackTimeCount;

  Vector3 navTarget;
  Transform spawnTarget;

  public float timeSpawn = 10f;
  public float timeSpawnCount = 0;
  bool spawning;

  public float timeSearch = 10f;
  public float timeSearchCount = 0;

  float timeSpawnRandom = 0;

  public float flickDist = 3f;

  /* kill player */
  public bool hasKilledPlayer;
  public Transform player;
  PlayerController pCtrl;
  GlitchEffect glitch;

  Animator anim;
  AudioSource audioSource, audioSourceGlitch;
  public AudioClip[] soundSteps;
  public AudioClip soundGlitch;
  public float animMultiplier;

  /// <summary>
  /// Lights are collected once here, so a FlickLight created later is never dimmed. SetDisabled
  /// runs last because it needs the agent and animator fetched above.
  /// </summary>
  void Start() {
    instance = this;
    agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
    player = GameObject.FindGameObjectWithTag("Player").transform;
    pCtrl = player.GetComponent<PlayerController>();
    anim = GetComponent<Animator>();
    lights = FindObjectsOfType<FlickLight>();
    audioSource = gameObject.GetComponent<AudioSource>();

    agent.updateRotation = false;

    // Randomises the spawn delay: with timeSpawn 10 and a roll of -3, the monster appears after
    // about 7 seconds of mirror-world time. A roll below -10 makes the threshold negative, so it
    // spawns on the next eligible frame.
    timeSpawnRandom = UnityEngine.Random.Range(-15f, 15f);

    SetDisabled();
  }


  public GameObject monsterBody;

  public Transform mirrorFirstSpawn;
  public Transform firstSpawnTrigger;
  public AudioSource firstSpawnAudioSource;
  public AudioClip firstSpawnJumpScare;

  void Update() {
    if (!spawned) {
      if (pCtrl.inMirrorWorld) {
        if ((World.ctrl != null) && (World.ctrl.scene == Scenes.level1) && World.ctrl.monsterFirstSpawn) {
          // The scripted first spawn waits for the key; until then nothing in Update runs, because
          // spawned stays false.
          if (!playerHasKey) return;

          if (!firstSpawnAudioSource.isPlaying) {
            // Starts the loop silent, then each later frame moves the volume 5% of the way toward
            // 1, giving a fade-in.
            firstSpawnAudioSource.volume = 0;
            firstSpawnAudioSource.Play();
          } else {
            firstSpawnAudioSource.volume = Mathf.Lerp(firstSpawnAudioSource.volume, 1, 0.05f);
          }

          Vector3 toCam = World.playerController.cam.position - mirrorFirstSpawn.position;
          toCam.y = 0;

          // Rect takes its min corner from the trigger's x/z, so the zone extends 4 units along
          // world x and 0.7 along world z from that point.
          Rect rect = new Rect(new Vector2(firstSpawnTrigger.position.x, firstSpawnTrigger.position.z), new Vector2(4, 0.7f));
          {
            if (rect.Contains(new Vector2(World.player.transform.position.x, World.player.transform.position.z))) {
              firstSpawnAudioSource.spatialBlend = 0;
              // Comparing clips makes the jump-scare start only once, not on every frame the
              // player stands in the zone.
              if (firstSpawnAudioSource.clip != firstSpawnJumpScare) {
                firstSpawnAudioSource.clip = firstSpawnJumpScare;
                firstSpawnAudioSource.Play();
              }

              if (World.playerCanMove) {
                World.playerController.StartRoutineWatchMirror(firstSpawnTrigger.GetChild(0).rotation);
              }

              float dot = Vector3.Dot(mirrorFirstSpawn.right, World.playerController.cam.forward);
              float dotFine = Vector3.Dot(World.playerController.cam.forward, toCam.normalized);
              // toCam points from the mirror to the camera, so dotFine below -0.9 means the camera
              // faces the mirror within about 26 degrees; dot < 0 adds the side-of-mirror
              // condition.
              if (dot < 0 && dotFine < -0.9f) {
                Transform exit = mirrorFirstSpawn.GetChild(0);

                transform.position = exit.position;
                transform.forward = exit.forward;
                monsterBody.SetActive(true);
                anim.Play("cross_mirror");
                StartCoroutine(RoutineEndCrossMirror());
                spawning = true;

                navTarget = player.position;

                World.ctrl.SaveFirstSpawnMonster();
                World.playerCanMove = true;
              }
            }
          }
        } /* MONSTER FIRST SPAWN */
        else if (timeSpawnCount > timeSpawn + timeSpawnRandom && !spawning) {
          Spawn();
          navTarget = player.position;
          spawning = true;
        } else {
          timeSpawnCount += Time.deltaTime;
        }
      }
    }

    if (!spawned) {
      return;
    }
    if (hasKilledPlayer) {
      glitch.intensity = Mathf.Lerp(glitch.intensity, 1, Time.deltaTime);
    } else {
      if (alerted) {
        // With the alerted stopping distance of 0.7, the catch radius is 0.8 units.
        if (Vector3.Distance(transform.position, player.position) <= agent.stoppingDistance + 0.1f) {
          if (World.playerController.mirrorManage != null) {
            World.playerController.mirrorManage.StopRoutine();
            World.playerController.mirrorManage = null;
          }

          pCtrl.Die();
          hasKilledPlayer = true;
          navTarget = GetRandomNavTarget();
          agent.stoppingDistance = 0.2f;
          StartCoroutine(KillPlayer());

          glitch = World.playerController.cam.GetComponent<GlitchEffect>();
          glitch.enabled = true;
          // A separate AudioSource is added so the glitch sound does not cut off the step sounds
          // on audioSource.
          audioSourceGlitch = gameObject.AddComponent<AudioSource>();
          audioSourceGlitch.clip = soundGlitch;
          audioSourceGlitch.volume = 1;
          audioSourceGlitch.pitch = 1;
          audioSourceGlitch.Play();
          return;
        }
        // trackTimeCount is only cleared in SetCalm, so the monster keeps homing on the hidden
        // player for trackTime seconds in total per alert; after that navTarget stays at the last
        // position it took.
        if (!CheckPlayerVisible()) {
          /* Se ha visto en el último tiempo. */
          trackTimeCount += Time.deltaTime;
          if (trackTimeCount < trackTime) {
            navTarget = player.position;
          }
        } else {
          navTarget = player.position;
        }

        // Reaching the target without catching the player ends the chase and picks the exit point
        // of a random spawner for the later return.
        if (Vector3.Distance(transform.position, navTarget) <= agent.stoppingDistance + 0.1f) {
          SetCalm();
          spawnTarget = GetRandomSpawn().GetChild(0);
        }

      } else {
        // Calm phase: wander between random nav targets for timeSearch seconds, then walk to
        // spawnTarget and go back through the mirror.
        if (timeSearchCount > timeSearch) {
          navTarget = spawnTarget.position;
          agent.stoppingDistance = 0.1f;

          if (Vector3.Distance(transform.position, navTarget) <= agent.stoppingDistance + 0.2f) {
            // RoutineEnterMirror clears spawned at once, so Update returns early from the next
            // frame and the coroutine is not started twice.
            StartCoroutine(RoutineEnterMirror());
          }
        } else {
          timeSearchCount += Time.deltaTime;

          if (Vector3.Distance(transform.position, navTarget) <= agent.stoppingDistance + 0.1f) {
            navTarget = GetRandomNavTarget();
          }
        }

        if (CheckPlayerVisible()) {
          SetAlerted();
        }
      }


      if (!pCtrl.inMirrorWorld) {
        SetDisabled();
        Debug.Log("not in mirror");
      }

      if(agent.enabled) {
        float normTime = Mathf.Repeat(anim.GetCurrentAnimatorStateInfo(0).normalizedTime, 1.0f);
        // Speed pulses with the animation cycle: normalized time 0.25 gives sin 1 and speed × 1.4,
        // while 0 or 0.5 gives zero. At 0.125 with speedAlerted 1, sqrt(0.707) × 1.4 ≈ 1.18.
        agent.speed = speed * Mathf.Pow(Mathf.Abs(Mathf.Sin(normTime * Mathf.PI * 2f)), 0.5f) * 1.4f;

        // An unreachable or incomplete destination drops the chase and parks the agent where it
        // stands, letting the calm search and return logic take over.
        if (!agent.SetDestination(navTarget)) {
          SetCalm();
          spawnTarget = GetRandomSpawn().GetChild(0);
          navTarget = transform.position;
          Debug.Log("invalid destination");
        }

        if(agent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete) {
          SetCalm();
          spawnTarget = GetRandomSpawn().GetChild(0);
          navTarget = transform.position;
          Debug.Log("invalid path");
        }

        CheckDoorNear();

        // Facing is turned by hand at up to 4 radians per second toward the agent's velocity,
        // since updateRotation is off.
        transform.forward = Vector3.RotateTowards(transform.forward, agent.velocity, 4f * Time.deltaTime, 0);
      }

    }


    FlickLights(transform.position);
  }

  /// <summary>
  /// Over four seconds this turns the player toward the monster at up to 20 radians per second and
  /// pulls them, on the horizontal plane only, toward a point 0.7 units from the monster. It then
  /// loads the menu scene.
  /// </summary>
  private IEnumerator KillPlayer() {
    Vector3 dir = (player.position - transform.position).normalized;

    transform.forward = pCtrl.cam.transform.forward;

    Animation anim = pCtrl.cam.GetComponent<Animation>();
    anim.Play("die_back");

    for(float t = 4; t > 0; t -= Time.deltaTime) {
      dir = (player.position - transform.position).normalized;
      dir.y = 0;
      Vector3 newDir = Vector3.RotateTowards(player.forward, dir, 20f * Time.deltaTime, 0f);
      player.rotation = Quaternion.LookRotation(newDir);
      dir = transform.position + dir * 0.7f;
      player.position = Vector3.Lerp(player.position, new Vector3(dir.x, player.position.y, dir.z), 4.0f * Time.deltaTime);

      if (!agent.SetDestination(navTarget)) {
        Debug.Log("cantReach");
      }
      yield return new WaitForEndOfFrame();
    }

    SceneManager.LoadScene(Scenes.menu);
  }

  private void Spawn() {
    // Child 0 of each spawner is used as the exit point and child 1 as the entry point.
    Transform spawn = GetRandomSpawn().GetChild(0);
    transform.position = spawn.position;
    transform.forward = spawn.forward;
    monsterBody.SetActive(true);
    anim.Play("cross_mirror");
    StartCoroutine(RoutineEndCrossMirror());
  }

  private IEnumerator RoutineEndCrossMirror() {
    // Waits for the animator transition with user name end_cross_mirror before the agent takes
    // over, so it does not move mid-animation.
    while (!anim.GetAnimatorTransitionInfo(0).IsUserName("end_cross_mirror")) {
      yield return new WaitForEndOfFrame();
    }
    agent.enabled = true;
    timeSpawnCount = 0f;
    // A fresh offset each spawn makes the next delay differ from the last.
    timeSpawnRandom = UnityEngine.Random.Range(-15f, 15f);
    spawned = true;
    spawning = false;
    SetAlerted();
  }

  IEnumerator RoutineEnterMirror() {
    agent.enabled = false;
    speed = 0;
    spawned = false;
    // spawning stays true during the walk back so the timed spawn cannot fire; SetDisabled clears
    // it at the end.
    spawning = true;
    Transform to = spawnTarget.parent.GetChild(1);
    Vector3 f = (to.position - transform.position).normalized;
    f.y = 0;
    // Turns at 2 radians per second until within 5 degrees of the entry point, then snaps.
    do {
      Vector3 toDir = Vector3.RotateTowards(transform.forward, f, 2f * Time.deltaTime, 0f);
      transform.rotation = Quaternion.LookRotation(toDir);
      yield return new WaitForEndOfFrame();
    } while (Vector3.Angle(transform.forward, f) > 5f );

    transform.forward = to.forward;
    transform.position = to.position;
    anim.Play("cross_mirror");
    // One frame passes after Play before the transition is polled.
    yield return new WaitForEndOfFrame();
    while (!anim.GetAnimatorTransitionInfo(0).IsUserName("end_cross_mirror")) {
      yield return new WaitForEndOfFrame();
    }
    SetDisabled();
  }

  Transform GetRandomSpawn() {
    int r = UnityEngine.Random.Range(0, spawners.Length);
    return spawners[r];
  }

  Vector3 GetRandomNavTarget() {
    int r = UnityEngine.Random.Range(0, navTargets.Length);
    return navTargets[r].position;
  }

  bool CheckPlayerVisible() {
    Vector3 pos = player.position - transform.position;
    pos.y = 0;

    // Layers 8 and 12 block sight; the ray runs from 0.4 above the monster's origin to the
    // player's camera.
    int layermask = 1 << 12 | 1 << 8;

    // Within 3 horizontal units the player is seen from any direction if the ray is clear.
    if (pos.magnitude < 3f) {
      if (!Physics.Linecast(transform.position + new Vector3(0f, 0.4f, 0f), pCtrl.cam.position, layermask)) {
        return true;
      }
      return false;
    }

    // Up to 10 units, a dot above 0.1 allows about 84 degrees either side of forward.
    if (pos.magnitude < 10f && Vector3.Dot(pos.normalized, transform.forward) > 0.1) {
      if (!Physics.Linecast(transform.position + new Vector3(0f, 0.4f, 0f), pCtrl.cam.position, layermask)) {
        return true;
      }
    }
    return false;
  }

  void CheckDoorNear() {
    // Probes a 0.2-radius sphere 0.75 units ahead on layer 8 and opens any closed door found
    // there; open doors are left as they are.
    Collider[] cols = Physics.OverlapSphere(transform.position + transform.forward * 0.75f,
                                            0.2f,
                                            1 << 8);

    foreach (Collider col in cols) {
      DoorScript door = col.GetComponent<DoorScript>();
      if (door != null) {
        if (!door.open) {
          door.ToggleDoor();
        }
      }
    }
  }

  void FlickLights(Vector3 point) {
    for(int i = 0; i < lights.Length; i++) {
      Vector3 d = lights[i].transform.position - point;
      // Squared distances: lights within about 3.16 units go off, up to about 4.47 flicker, and
      // the rest are turned on.
      if (d.sqrMagnitude < 10f )
        lights[i].TurnOff();
      else if (d.sqrMagnitude < 20f)
        lights[i].Flick();
      else
        lights[i].TurnOn();
    }
  }
  void TurnOnAllLights() {
    for (int i = 0; i < lights.Length; i++) {
      lights[i].TurnOn();
    }
  }

  public void PlaySteps() {
    audioSource.clip = soundSteps[UnityEngine.Random.Range(0, soundSteps.Length)];
    // Volume falls in 0.1–0.3 and pitch in 0.95–1.05, so repeated steps sound different.
    audioSource.volume = UnityEngine.Random.Range(0.1f, 0.3f);
    audioSource.pitch = 0.95f + (0.1f * UnityEngine.Random.value);
    audioSource.Play();
  }

  /// <summary>
  /// Also serves as the initial state from Start; speedMult 0 freezes the animation speed
  /// parameter.
  /// </summary>
  public void SetDisabled() {
    TurnOnAllLights();

    timeSearchCount = 0;
    speed = 0;
    agent.stoppingDistance = 0f;
    agent.enabled = false;
    monsterBody.SetActive(false);

    alerted = false;
    spawned = false;
    spawning = false;

    anim.SetFloat("speedMult", 0);
  }
  /// <summary>
  /// Alerted uses stoppingDistance 0.7 and animation multiplier 2; calm uses 0.5 and 1.
  /// </summary>
  void SetAlerted() {
    speed = speedAlerted;
    agent.stoppingDistance = 0.7f;
    anim.SetFloat("speedMult", 2);
    alerted = true; timeSearchCount = 0;
  }
  void SetCalm() {
    alerted = false;
    trackTimeCount = 0;
    speed = speedCalm;
    agent.stoppingDistance = 0.5f;
    anim.SetFloat("speedMult", 1);
  }
}
