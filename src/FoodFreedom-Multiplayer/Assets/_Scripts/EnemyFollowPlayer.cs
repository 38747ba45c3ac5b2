/*
 * Chases the object tagged Player while it is within lineOfSite, keeps its own health bar, and
 * hurts the player on contact. Start caches the player's Transform once, so a Player-tagged object
 * must exist when this enemy starts. Each frame, Update measures the distance and moves straight
 * toward the player at speed units per second. Other scripts call TakeDamage, and at zero health
 * the enemy leaves a short-lived explosion and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyFollowPlayer : MonoBehaviour
{
    public float speed;
    private Transform player;
    public float lineOfSite;
    public Animator anim;
    public Image fill;
    public const float maxHealth = 50f;
    private float currentHP;
    /// <summary>
    /// Applied once for each trigger or collision entry with the player, not per frame of contact.
    /// </summary>
    private float damage = 20f;
    public bool isFlipped;

    public GameObject explodePref;
    // Start is called before the first frame update
    void Start()
    {
        //luu tru object cua player guoi choi da chon
        player = GameObject.FindGameObjectWithTag("Player").transform;
        currentHP = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        // luu tru so sanh khoang cach giua hai object
        float distanceFromPlayer = Vector2.Distance(player.position, transform.position);
        if(distanceFromPlayer < lineOfSite)
        {
            anim.SetBool("run", true);
            // MoveTowards stops exactly on the target and never overshoots it.
            transform.position = Vector2.MoveTowards(this.transform.position, player.position, speed * Time.deltaTime);
            
        }
        else
        {
            anim.SetBool("run", false);
        }
    }
    private void OnDrawGizmosSelected()
    {       
        Gizmos.color = Color.green;
        // Draws the chase radius in the editor when the enemy is selected.
        Gizmos.DrawWireSphere(transform.position, lineOfSite);
    }

    public virtual void TakeDamage(float damage)
    {
        currentHP -= damage;
        fill.fillAmount = currentHP / maxHealth;
        anim.SetTrigger("hit");
        if (currentHP <= 0)
        {
            // The explosion is removed 0.35 seconds after it spawns.
            GameObject explosion = Instantiate(explodePref, transform.position, Quaternion.identity);
            gameObject.SetActive(false);
            Debug.Log("Enemy chet");
            Destroy(explosion, 0.35f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Controller player = collision.GetComponent<Controller>();
            if (player)
            {
                player.TakeDamage(damage);
                Debug.Log("player take damage");
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Controller player = other.gameObject.GetComponent<Controller>();
            if (player)
            {
                player.TakeDamage(damage);
            }
            

        }
    }
  
}
