/*
 * Drives the local player each frame: it reads keyboard axes and the mouse, moves the Rigidbody2D,
 * turns the gun or sword toward the cursor, and fires bullets or sword slashes no faster than the
 * attack-speed interval held in the shared CurrentDamage asset. Update runs these steps in a fixed
 * order, so GetInput must refresh xInput, yInput, mouseVector and mouseLeft before Movement, the
 * aiming methods and Shooting or Attack read them. Enemies call TakeDamage, which lowers
 * currentHP, redraws the health bar and, at zero or below, shows the defeat UI and deactivates the
 * player. Three number-key skills heal or temporarily rewrite the damage and attack speed stored
 * in the CurrentDamage asset, and two of them unlock only once a boss object is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{ 
   
    /// <summary>
    /// Units per second along the normalized input direction; Movement multiplies it by
    /// Time.fixedDeltaTime, so with a 0.02 step each call moves 0.01 units.
    /// </summary>
    private float speed = 0.5f;
   
   
    float xInput;
    float yInput;
    Vector3 mousePos;
    /// <summary>
    /// Holds either the cursor's world position (when tomosue is true) or the unit direction from
    /// the player to the cursor; aiming, bullets and slashes all read it.
    /// </summary>
    Vector3 mouseVector;   
    bool mouseLeft;    
    bool canShoot;

    /// <summary>
    /// Base sorting order; AnimationForRange puts the gun one above it.
    /// </summary>
    int playerSortingOrder = 20;
    
    public Transform gunSprite;
    public Transform gunTip;
    public Transform swordSprite;
    public SpriteRenderer gunRend;
    /// <summary>
    /// Selects the branch in Update: true aims the gun and shoots, false aims the sword and swings.
    /// </summary>
    public bool hasRangeWeapon;
    CameraFollowOffline Cam;

    public Animator anim;

    /// <summary>
    /// Time.time of the last bullet or slash; Shooting and Attack share it as the start of the
    /// cooldown.
    /// </summary>
    float lastShot;


    float timeBetweenShots;    
    public GameObject bulletPrefab;
    public GameObject slashPrefab;

    public GameObject DeadUI;

    /// <summary>
    /// Points to whichever Controller ran Awake last.
    /// </summary>
    public static Controller instance;
    /// <summary>
    /// When true, GetMouseInput stores the raw cursor position in mouseVector instead of a
    /// direction.
    /// </summary>
    public bool tomosue;
    public Rigidbody2D rg;
    /// <summary>
    /// Set by AnimationForMeele when the cursor is on the left side; Attack uses it to choose the
    /// sign of the slash's 50-degree offset.
    /// </summary>
    public bool right = false;
    public Transform hand;   
    public SpriteRenderer swordRend;
    public Animator _swAnim;
    /// <summary>
    /// Flips on every swing so consecutive slashes alternate the sword's x scale between -1 and 1
    /// and move its sorting order up or down by 2, which returns it to the start every two swings.
    /// </summary>
    public bool swing = false;

    [Header("Sounds")]
    public AudioSource _as;
    public AudioClip _acslash, _acpowerup, _achit;

    /// <summary>
    /// Shared ScriptableObject asset; Start and the skills write into the asset itself, so every
    /// script that references it sees the same damage and attack speed.
    /// </summary>
    public CurrentDamage MyCurrentDamage;

    // deal damage and receive

    const float HP = 100f;
    /// <summary>
    /// Starts at HP (100) in Start and nothing clamps it, so healing at full health raises it past
    /// 100 while the bar's fillAmount stays at 1.
    /// </summary>
    public float currentHP;

    public Image healthBar;   

    public GameObject thongBaoThuaUI;

    [Header("Health Skill")]
    public GameObject Skill_HP_Plus;
    public Image HpPlusCD;
    public GameObject Boss_Zombie;
    /// <summary>
    /// True from the start, so the heal skill is checked every frame without waiting for a boss.
    /// </summary>
    bool isSkillHpPlus = true;
    /// <summary>
    /// True while the heal is ready; cleared on use and set again once HpPlusCD drains to zero.
    /// </summary>
    bool isUsedHpPlus = true;

    [Header("Spped Attack Skill")]
    public GameObject Atk_Spd_Plus;
    public Image AtkSpdCD;
    public GameObject Boss_Veget;
    bool isSkillAtkSpdPlus;
    /// <summary>
    /// Budget for the attack-speed buff; useTime counts down from it and StaminaHealthBar shows
    /// useTime / timeToUse.
    /// </summary>
    public const float timeToUse = 2f;
    private bool isUsedAtkSpdPlus = true;
    public Image StaminaHealthBar;
    float useTime = timeToUse;

    [Header("Damage Attack Skill")]
    public GameObject Atk_Plus;
    public Image AtkCD;
    public GameObject Boss_Fire;
    bool isSkillAtkPlus;
    public const float timeToUse2 = 1f;
    private bool isUsedAtkPlus = true;
    public Image StaminaDamageBar;
    /// <summary>
    /// Starts at 3 but is reset to timeToUse2 (1) after the first cooldown, so the first damage
    /// buff lasts three times as many frames as later ones.
    /// </summary>
    float useTime2 = 3f;

    //Awake duoc goi truoc Start()
    private void Awake()
    {
        // Awake runs before any Start, so other scripts can read instance in their own Start.
        instance = this;
    }
    // Start is called before the first frame update

    void Start()
    {
        // kiem tra full dame
        MyCurrentDamage.damage = 5;
        // Together with the damage line above, overwrites the asset's stored values so a buff left
        // in the asset by an earlier session does not carry over.
        MyCurrentDamage.attackspeed = 0.4f;
        currentHP = HP;
        // Fills mouseVector before the first Update.
        GetMouseInput();
        // Looked up once; Shooting and Change call Cam.Shake on it.
        Cam = FindObjectOfType<CameraFollowOffline>();
    }

    // Update is called once per frame
    void Update()
    {
        // Input is read first so every later step this frame works from the same axis and mouse
        // values.
        GetInput();       
        Movement();        
        currentHealthUI();

        if (hasRangeWeapon)
        {
            AnimationForRange();
        }
        else
        {
            AnimationForMeele();
        }

        if (hasRangeWeapon)
        {
            Shooting();
        }
        else
        {
            Attack();
        }
        // Runs whenever either axis is zero (for example, moving only left gives yInput 0) and
        // clears linear and angular velocity; only diagonal input skips it.
        if (xInput == 0 || yInput == 0)
        {
            rg.velocity = new Vector2(0, 0);
            rg.angularVelocity = 0;
        }

        if (isSkillHpPlus)
        {
            UseSkillHpPlus();
        }
        // su dung skill de tang toc danh
        checkSkillAtkSpdPlusAppear();
        // The appear checks run before the use calls, so a skill can be used on the same frame its
        // boss becomes inactive.
        if (isSkillAtkSpdPlus)
        {
            UseSkillAtkSpdPlus();
        }
        // su dung skill de tang dame ve
        checkSkillAtkPlusAppear();
        if (isSkillAtkPlus)
        {
            UseSkillAtkPlus();
        }
    }
    
    void GetInput()
    {
        // Raw axes skip Unity's input smoothing, so movement starts and stops without easing.
        xInput = Input.GetAxisRaw("Horizontal");
        yInput = Input.GetAxisRaw("Vertical");
        if(xInput != 0)
        {
            anim.SetBool("walking", true);
        }
        else
        {
            anim.SetBool("walking", false);
        }

        // Keeps walking true when only the vertical axis moves; the else-if turns it off only when
        // both axes are zero.
        if (yInput != 0)
        {
            anim.SetBool("walking", true);
        }
        else if (xInput == 0)
        {
            anim.SetBool("walking", false);
        }
        // The mouse is read every frame, right after the keys.
        GetMouseInput();
    }

    void GetMouseInput()
    {
        // Camera.main must exist; z is copied from the player so the subtraction below gives a
        // flat 2D vector.
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = transform.position.z;

        if (tomosue)
        {
            mouseVector = mousePos;
            mouseLeft = Input.GetMouseButton(0);
        }
        else
        {
            // For example, a player at (0,0) and a cursor at (3,4) give (0.6, 0.8).
            mouseVector = (mousePos - transform.position).normalized;
            mouseLeft = Input.GetMouseButton(0);
        }
    }

    void Movement()
    {
        // Normalizing keeps diagonal speed equal to straight speed: input (1,1) becomes about
        // (0.707, 0.707) before it is scaled by speed and the fixed step.
        rg.MovePosition(rg.position + new Vector2(xInput, yInput).normalized * speed * Time.fixedDeltaTime);
    }

    private void AnimationForRange()
    {
        // Negating atan2 and adding 90 measures the angle clockwise from straight up: a cursor to
        // the right (1,0) gives 90, and a cursor straight up (0,1) gives -90 + 90 = 0.
        float angle = Mathf.Atan2(mouseVector.y, mouseVector.x) * Mathf.Rad2Deg * -1f;
        angle += 90f;
        gunSprite.rotation = Quaternion.AngleAxis(angle, Vector3.back);

        // Raises the gun above the player for any positive angle; nothing here lowers it again.
        if (angle > 0)
        {
            gunRend.sortingOrder = playerSortingOrder + 1;
        }
        // A cursor on the left gives an angle below 1 or above 180 (for example (-1,0): -180 + 90
        // = -90) and takes the left-facing rotation; every other angle passes the else-if test and
        // takes the right-facing one.
        if (angle < 1 || angle > 180)
        {
            transform.rotation = new Quaternion(0, 180, 0, 0);
        }       
        else if (angle > 0 || angle < 179)
        {
            transform.rotation = new Quaternion(0, 0, 0, 0);
        }           
    }

    private void AnimationForMeele()
    {
        float angle = Mathf.Atan2(mouseVector.y, mouseVector.x) * Mathf.Rad2Deg * -1f;

        //radius change btw two sides
        // left side
        if (angle + 90f < 0 || angle + 90f > 180)
        {
            // The test uses angle + 90, the same upright-based angle as the ranged aim, so a
            // cursor at (-1,0) gives -90 and lands here; the sword angle is then shifted by +40
            // instead of -40.
            transform.rotation = new Quaternion(0, 180, 0, 0);
            right = true;
            gunRend.flipY = true;
            angle = angle + 40;
        }
        // right side
        else if (angle + 90f > 0 || angle + 90 < 180)
        {         
            transform.rotation = new Quaternion(0, 0, 0, 0);
            right = false;
            gunRend.flipY = false;
            angle = angle - 40;
        }
        // With the cursor straight to the right, the raw angle 0 takes the right-side branch and
        // the sword is rotated to -40.
        swordSprite.rotation = Quaternion.AngleAxis(angle, Vector3.back);
    }

    private void Shooting()
    {
        //attack speed
        canShoot = lastShot + MyCurrentDamage.attackspeed < Time.time;

        // Fires only while the button is held and more than attackspeed seconds have passed since
        // lastShot: with 0.4 and lastShot 10.0, the next shot is allowed once Time.time exceeds
        // 10.4.
        if (mouseLeft && canShoot)
        {
            // setup la spawn len trong scene
            Vector3 spawnPosition = gunTip.position;
            // The bullet spawns unrotated; its direction comes from mouseVector through Setup.
            Quaternion quat = Quaternion.identity;

          GameObject myBullet = Instantiate(bulletPrefab, spawnPosition, quat);
               
            // The prefab must carry a Bullet component, which receives mouseVector, a direction or
            // the raw cursor position depending on tomosue.
            myBullet.GetComponent<Bullet>().Setup(mouseVector, quat);
            
            lastShot = Time.time;
            
            // The shake direction points from the gun tip back toward the player.
            Cam.Shake((transform.position - gunTip.position).normalized, 1.5f, 0.05f);

        }

    }
    private void Attack()
    {
        // Uses the same lastShot cooldown as Shooting, so the swing rate follows
        // MyCurrentDamage.attackspeed.
        canShoot = lastShot + MyCurrentDamage.attackspeed < Time.time;

        if (mouseLeft && canShoot)
        {
            _as.PlayOneShot(_acslash);
            _swAnim.SetTrigger("att");
            // A swing with swing true uses scale -1 and raises sword sorting by 2; the next uses
            // scale 1 and lowers it by 2.
            if (swing)
            {
                if (right)
                {
                    StartCoroutine(Change(-1f, 50f));                    
                    swordRend.sortingOrder = swordRend.sortingOrder + 2;
                    swing = false;
                }
                else
                {
                    StartCoroutine(Change(-1f, -50));                    
                    swordRend.sortingOrder = swordRend.sortingOrder + 2;
                    swing = false;
                }
            }
            else
            {
                if (right)
                {

                    StartCoroutine(Change(1f, 50f));
                    swordRend.sortingOrder = swordRend.sortingOrder - 2;
                    swing = true;
                }
                else
                {
                    StartCoroutine(Change(1f, -50));
                    swordRend.sortingOrder = swordRend.sortingOrder - 2;
                    swing = true;
                }

            }

            // Set here so the cooldown starts immediately; Change sets it again once its coroutine
            // resumes.
            lastShot = Time.time;

        }
    }
    /// <summary>
    /// atan2(x, y) measures the angle from the up axis: input (1,0) gives 90 and input (0,1) gives
    /// 0.
    /// </summary>
    Vector3 ChooseArrowDirection()
    {
        float angle = Mathf.Atan2(xInput, yInput) * Mathf.Rad2Deg;
        return new Vector3(0, 0, angle);
    }
    /// <summary>
    /// Performs one slash: after yielding, it mirrors the sword with x scale a, turns it by b
    /// degrees, spawns the weapon's slash prefab at the gun tip with the sword's new rotation, and
    /// passes the current damage to the prefab's Bullet.
    /// </summary>
    IEnumerator Change(float a, float b)
    {     
        _swAnim.SetTrigger("att");
        // Waiting zero seconds still moves the rest to a later frame, after the attack trigger has
        // been set.
        yield return new WaitForSeconds(0f);
        swordSprite.localScale = new Vector3(a, 1f, 1f);
        Vector3 spawnPosition = gunTip.position;
        
        // Packs the Euler angles from before the b offset into raw quaternion components; only
        // Bullet.Setup receives this value, while the spawned object uses swordSprite.rotation.
        Quaternion myPos = new Quaternion(swordSprite.eulerAngles.x, swordSprite.eulerAngles.y, swordSprite.eulerAngles.z, 0);
        swordSprite.eulerAngles = new Vector3(swordSprite.eulerAngles.x, swordSprite.eulerAngles.y, swordSprite.eulerAngles.z + b);
        GameObject mwObj = Instantiate(MyCurrentDamage.mySlash, spawnPosition, swordSprite.rotation);
        Bullet mwBullet = mwObj.GetComponent<Bullet>();
        // The int damage is copied when the slash spawns, so a buff that ends afterward does not
        // change a slash already in flight.
        mwBullet.damage = MyCurrentDamage.damage;
        mwBullet.Setup(mouseVector, myPos);
        lastShot = Time.time;

        Cam.Shake((transform.position - gunTip.position).normalized, 1.5f, 0.05f);

    }

    public void currentHealthUI()
    {
        // Called every frame from Update; currentHP 35 gives a fill of 0.35.
        healthBar.fillAmount = currentHP / HP;
    }
    public virtual void TakeDamage(float damage)
    {
        Debug.Log("player take damage "+damage.ToString());
        _as.PlayOneShot(_achit);
        anim.SetTrigger("hit");
        // Subtracted with no lower bound, so a 40-point hit at 20 HP leaves -20.
        currentHP -= damage;

        healthBar.fillAmount = currentHP / HP;

        //xu li khi die
        if (currentHP <= 0)
        {
            // At zero or below, it shows both defeat panels and deactivates this GameObject, which
            // stops its Update, so input and skills no longer run.
            thongBaoThuaUI.SetActive(true);
            gameObject.SetActive(false);
            DeadUI.SetActive(true); // cai nay la khi chet la hien cai UI nay

            Debug.Log("Ban da chet");            
        }
    }
    // Method de su dung skill hp
    public void UseSkillHpPlus()
    {

        // Key 1 heals 10 only while isUsedHpPlus is set, then fills the cooldown image; the
        // cooldown drains by 0.00001 per frame, so it needs 100000 frames (about 28 minutes at 60
        // fps) to be ready again.
        if (Input.GetKeyDown(KeyCode.Alpha1) && isUsedHpPlus)
        {
            anim.SetTrigger("heal");
            currentHP += 10f;
            healthBar.fillAmount = currentHP / HP;
            HpPlusCD.fillAmount = 1f;
            isUsedHpPlus = false;
        }
        // The drain runs every frame whether or not the key was pressed, so its length depends on
        // frame rate.
        if (HpPlusCD.fillAmount > 0)
        {
            HpPlusCD.fillAmount -= 0.00001f;
        }
        if (HpPlusCD.fillAmount <= 0)
        {
            isUsedHpPlus = true;            
        }       
    }
    //method de kiem tra skill velocity attack co xh kh
    public void checkSkillAtkSpdPlusAppear()
    {
        // Once Boss_Zombie, or any of its parents, is inactive, the skill icon is shown and the
        // skill is enabled; nothing here disables it again.
        if (!Boss_Zombie.activeInHierarchy)
        {
            Atk_Spd_Plus.SetActive(true);
            isSkillAtkSpdPlus = true;
        }
    }
    // method de su dung skill de tang toc danh
    public void UseSkillAtkSpdPlus()
    {       
        
        if (Input.GetKeyDown(KeyCode.Alpha2) && isUsedAtkSpdPlus)
        {
            // Halves the gap between attacks, from 0.4 to 0.2 seconds.
            MyCurrentDamage.attackspeed = 0.2f;
            AtkSpdCD.fillAmount = 1f;
            StaminaHealthBar.fillAmount = 1f;
            isUsedAtkSpdPlus = false;            
        }
        // Reverts to 0.4 once useTime reaches zero; useTime loses 0.001 per frame while the
        // cooldown drains, giving 2 / 0.001 = 2000 frames of buff (about 33 seconds at 60 fps).
        if(useTime <= 0)
        {
            MyCurrentDamage.attackspeed = 0.4f;            
        }       

        if (AtkSpdCD.fillAmount > 0)
        {
            
            useTime -= 0.001f;
            StaminaHealthBar.fillAmount = useTime / timeToUse;
            // The cooldown itself lasts 1 / 0.0001 = 10000 frames; useTime keeps falling below
            // zero meanwhile, and the bar's fill stays at 0.
            AtkSpdCD.fillAmount -= 0.0001f;
            Debug.Log(useTime);
        }
        if (AtkSpdCD.fillAmount <= 0)
        {
            isUsedAtkSpdPlus = true;
            // useTime is refilled only when the cooldown ends, so the next press gets the full
            // 2000 frames.
            useTime = timeToUse;
        }
        
    }
    //method de kiem tra skill damage attack co xh kh
    public void checkSkillAtkPlusAppear()
    {
        // Same unlock rule as the attack-speed skill, keyed on Boss_Fire.
        if (!Boss_Fire.activeInHierarchy)
        {
            Atk_Plus.SetActive(true);
            isSkillAtkPlus = true;
        }
    }
    // method de su dung skill de tang dam danh
    public void UseSkillAtkPlus()
    {

        if (Input.GetKeyDown(KeyCode.Alpha3) && isUsedAtkPlus)
        {
            // Raises damage from 5 to 20; Change copies it into each new slash.
            MyCurrentDamage.damage = 20;
            AtkCD.fillAmount = 1f;
            StaminaDamageBar.fillAmount = 1f;
            isUsedAtkPlus = false;
        }
        if (useTime2 <= 0)
        {
            MyCurrentDamage.damage = 5;
        }

        if (AtkCD.fillAmount > 0)
        {
            // The first buff lasts 3 / 0.0007 ≈ 4286 frames and later ones 1 / 0.0007 ≈ 1429,
            // because useTime2 is reset to 1 rather than 3.
            useTime2 -= 0.0007f;
            // The bar is set to useTime2 directly, not divided by a maximum, so during the first
            // buff it reads full until useTime2 drops below 1.
            StaminaDamageBar.fillAmount = useTime2;
            // The cooldown drains over 100000 frames before key 3 works again.
            AtkCD.fillAmount -= 0.00001f;           
            Debug.Log(useTime2);
        }
        if (AtkCD.fillAmount <= 0)
        {
            isUsedAtkPlus = true;
            useTime2 = timeToUse2;
        }

    }

}
