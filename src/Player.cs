/*
 * Identifies a player by id and announces death through OnDie, passing that id; Start attaches the
 * death sound to it.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour
{
    public int id { get; set; }

    public ParticleSystem healParticles;
    public AudioParam deathSound;

    public event Action<int> OnDie;

    void Start()
    {
        OnDie += (int _) => {
            deathSound.PlayGlobal();
        };
    }

    public void Die()
    {
        OnDie?.Invoke(id);
    }
}
