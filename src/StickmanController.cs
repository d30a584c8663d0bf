/*
 * Handles drag-to-jump for the stickman. A press within 3 units while grounded starts aiming;
 * dragging moves the tap circle and line tip, held to 3 units. Releasing pushes the body toward
 * the finger with force equal to the held distance times 150. Grounded treats a landing early in
 * the front-flip animation as a head hit. Trigger contacts collect crystals and start the level
 * end, and deaths and level end are reported to UI_Manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StickmanController : MonoBehaviour {

    /// <summary>
    /// Set in Awake; ObjectRender polls its dead flag through this.
    /// </summary>
    public static StickmanController Instance { get; set;}

    /// <summary>
    /// отрезок с наконечником
    /// </summary>
    private const float MAX_DISTANCE = 3f;
    public LineRenderer line;
    public Transform tapCircle;

    /// <summary>
    /// Кристаллы
    /// </summary>
    public Text crystalCountText;

    /// <summary>
    /// Состояния
    /// </summary>
    public bool dead;
    /// <summary>
    /// Once set by the EndLevel trigger, Update pulls the stickman toward the portal every frame.
    /// </summary>
    public bool endLevel;    
    public Collider2D[] bodyCollisions;
    private Transform endLevelTransform;

    /// <summary>
    /// Головы
    /// </summary>
    public SpriteRenderer head;
    public Sprite[] heads;

    /// <summary>
    /// туториал вкл/выкл
    /// </summary>
    public bool tutorial;


    private Vector2 fingerPoint;
    private bool tap;  
    private float force;//сила
    private const float FORCE_MULTIPLIER = 150f;
    private Rigidbody2D rb;
    /// <summary>
    /// Flip inverts localScale.x. When facing right, the aim offset's x is negated before it is
    /// written as a local position.
    /// </summary>
    private bool lookLeft = true;
    public bool grounded;//заземленен
    private Animator anim;
    private static int jumpState = Animator.StringToHash("Stickman_FrontFlip");
    public AudioSource fastAudio;
    public AudioClip jumpSound;
    public AudioClip smashCrystal;
    public AudioClip portalSound;
    public AudioClip electroClip;
    /// <summary>
    /// Crystals picked up in this level only; EndLevelAnimation passes the count to UI_Manager
    /// unless tutorial is set.
    /// </summary>
    private int crystalCount;

    private void Awake() {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();

        LoadHeadSprite();
    }

    // Update is called once per frame
    void Update() {
        // Nothing runs while dead or paused, including the end-of-level pull.
        if (dead || UI_Manager.Instance.pause) return;// если смертдо то далее ничего не выполняем

        // Each frame covers 5 * deltaTime of the remaining gap, about 8% at 60 fps.
        if (endLevel) transform.position = Vector2.Lerp(transform.position, endLevelTransform.position, Time.deltaTime * 5);

        // Checks the held state, not the press frame, so a touch that slides into range later
        // still starts aiming.
        if (Input.GetMouseButton(0) && !tap && grounded && Vector2.Distance(transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < MAX_DISTANCE) {// если нажали и он заземлен
            tap = true;//нажато
            tapCircle.gameObject.SetActive(true);//круг тапанья показываем
            line.gameObject.SetActive(true);//линию показываем
        }

        if (tap) {//если тап(нажали)
            fingerPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);//экран в мир конвертируем
            Vector2 offset = fingerPoint - (Vector2)transform.position;//стикмен(от чего отталкиваемся) - точка тапанья

            if (!lookLeft) offset.x *= -1f;

            // For example, a finger 5 units away puts the circle 3 units out along the same
            // direction.
            if(Vector2.Distance(transform.position,fingerPoint) < MAX_DISTANCE) {
                tapCircle.localPosition = offset;
            } else {
                offset.Normalize();//нормализуем, чтоб не больше 1 было
                tapCircle.localPosition = offset * MAX_DISTANCE;
            }
            line.SetPosition(1, new Vector3( tapCircle.localPosition.x, tapCircle.localPosition.y, 1));
        } 
        
        // The release only jumps while still grounded; fingerPoint keeps the last drag point,
        // which Jump uses as its direction.
        if(Input.GetMouseButtonUp(0) && tap && grounded) {
            tap = false;   
            tapCircle.localPosition = Vector2.zero;
            line.SetPosition(1, new Vector3(tapCircle.localPosition.x, tapCircle.localPosition.y, 1));
            tapCircle.gameObject.SetActive(false);
            line.gameObject.SetActive(false);
            // For example, a distance of 2 gives force 300, and anything past 3 gives the maximum
            // of 450.
            float distance= Vector2.Distance(transform.position,fingerPoint);
            distance= Mathf.Clamp(distance,0,MAX_DISTANCE);//сколько у нас есть дистанция, закрепили её
            force = distance * FORCE_MULTIPLIER;//сила перемножается дистанцией на мультипликатор для силы
            Jump();// прыжок            
            grounded = false;//больше мы не заземленны
        }
        // Jump clears fingerPoint to zero, so facing changes only while aiming.
        CheckFinger();
    }
    /// <summary>
    /// бьемся головой
    /// </summary>
    public void HeadCollision(bool fast) {
        // Slow deaths set an animator bool; fast ones switch states at once. Either way the
        // stickman is marked dead.
        if (!fast) {
            anim.SetBool("HeadCollision", true);
        } else {
            anim.CrossFade("Stickman_HeadCollision",0);
        }   
        dead = true;
        UI_Manager.Instance.Dead();
    }
    /// <summary>
    /// убиты разрядом
    /// </summary>
    public void ElectroStrike() {
        if (PlayerPrefs.GetInt("Sound") != 0) {
            fastAudio.PlayOneShot(electroClip);
        }
        anim.CrossFade("Stickman_ElectroStrike", 0);    
        StartCoroutine(ElectroStrikeTimer());
        foreach (var item in bodyCollisions) {
            item.enabled = false;
        }
        dead = true;
        UI_Manager.Instance.Dead();
    }
   
    /// <summary>
    /// прыжок
    /// </summary>
    private void Jump() {
        if (PlayerPrefs.GetInt("Sound") != 0) {
            fastAudio.PlayOneShot(jumpSound);
        }
        // Turns the stored world point into a unit direction from the stickman, so the push size
        // comes only from force.
        fingerPoint = fingerPoint - (Vector2)transform.position;
        fingerPoint.Normalize();
        rb.AddForce(fingerPoint * force);
        // Clearing the point stops CheckFinger from flipping during the flight.
        fingerPoint = Vector2.zero;
        anim.CrossFade("Stickman_FrontFlip",0);
    }

    /// <summary>
    /// проверяем точку тапанья
    /// </summary>
    private void CheckFinger() {
        if (fingerPoint != Vector2.zero) {//если точка тапанья не 0
            if (fingerPoint.x > transform.position.x && lookLeft) {
                Flip();
            } else if (fingerPoint.x < transform.position.x && !lookLeft) {
                Flip();
            }
        }
    }
    /// <summary>
    /// столкновения как триггеры с объектами
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision) {
        // The crystal object is destroyed right away, so it cannot count twice.
        if (dead) return;
       
        if (collision.gameObject.CompareTag("Crystal")) { //кристаллы
            if (PlayerPrefs.GetInt("Sound") != 0) {
                fastAudio.PlayOneShot(smashCrystal);
            }
            UI_Manager.Instance.EnableCrystals();
            crystalCount++;
            crystalCountText.text = crystalCount.ToString();
            Destroy(collision.gameObject);
        }

        if(collision.gameObject.CompareTag("EndLevel")){//конец уровня
            if (PlayerPrefs.GetInt("Sound") != 0) {
                fastAudio.PlayOneShot(portalSound);
            }
            anim.CrossFade("Stickman_EndLevel",0);
            endLevel = true;
            endLevelTransform = collision.transform;
            // Turning off simulation hands movement from physics to the lerp in Update.
            rb.simulated = false;
        }
    }
    /// <summary>
    /// заземлились
    /// </summary>
    public void Grounded(Vector2 point) {
        // A landing before 85% of the front flip is a head hit. For example, at 0.6 the body is
        // snapped to point.y + 0.5 and dies; at 0.9 it lands and the camera follows.
        AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
        if (animState.IsName("Stickman_FrontFlip")) {

            if (animState.normalizedTime < 0.85f) {
                transform.position = new Vector2(transform.position.x, point.y + 0.5f);
                HeadCollision(true);
            } else {
                transform.position = new Vector2(transform.position.x, point.y + 0.5f);
                grounded = true;
                Camera.main.GetComponent<CameraMovement>().GoToStickman(transform.position);
                anim.CrossFade("Stickman_Idle", 0);
            }
        } else {
            // A landing outside the flip state always counts as grounded.
            grounded = true;
            Camera.main.GetComponent<CameraMovement>().GoToStickman(transform.position);
            anim.CrossFade("Stickman_Idle", 0);
        }
    }

    /// <summary>
    /// конец уровня
    /// </summary>
    public void EndLevelAnimation() {
        UI_Manager.Instance.EndLevel();
        // Tutorial levels skip this; the Tutorial component reports its own 20 crystals.
        if (!tutorial) {
            UI_Manager.Instance.PrintCrystalCount(crystalCount, SceneManager.GetActiveScene().name);
        }        
        gameObject.SetActive(false);
    }
    /// <summary>
    /// разворот
    /// </summary>
    private void Flip() {
        lookLeft = !lookLeft;
        Vector2 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }

    IEnumerator ElectroStrikeTimer() {
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        yield return new WaitForSeconds(0.8f);
        // After 0.8 s the body can move again, but rotation stays locked.
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
    }
    /// <summary>
    /// загрузка головы
    /// </summary>
    private void LoadHeadSprite() {
        // Uses the menu's saved stickman index, which is 0 when the key is missing.
        head.sprite = heads[PlayerPrefs.GetInt("Stickman")];
    }
}
