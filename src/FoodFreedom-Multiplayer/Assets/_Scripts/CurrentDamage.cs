/*
 * Weapon stats asset shared by players: damage, attack interval, slash prefab.
 */
using UnityEngine;

[CreateAssetMenu]
public class CurrentDamage : ScriptableObject { 
public int damage;
public float attackspeed;
public float thrust;
public Sprite mySprite;
public GameObject mySlash;

}
