using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float damage;
    public float speed = 10f;
    private Vector3 direction;

    // huong bay va goc xoay khi vua sinh ra
    public void Setup(Vector3 direction, Quaternion rotation)
    {
        this.direction = direction.normalized;
        transform.rotation = rotation;
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }

    // trung ke dich thi gay sat thuong roi bien mat
    private void OnTriggerEnter2D(Collider2D collision)
    {
        EnemyFollowPlayer enemy = collision.GetComponent<EnemyFollowPlayer>();
        MonsterController monster = collision.GetComponent<MonsterController>();
        PigGreenScript pig = collision.GetComponent<PigGreenScript>();
        if (enemy) enemy.TakeDamage(damage);
        else if (monster) monster.TakeDamage(damage);
        else if (pig) pig.TakeDamage(damage);
        else return;
        Destroy(gameObject);
    }
}
