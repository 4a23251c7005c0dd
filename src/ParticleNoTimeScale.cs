/*
 * Keeps the attached particle effect playing while the game is paused: below a 0.01 time scale it
 * is stepped by unscaled frame time. Its sorting order is 1.
 */
using UnityEngine;

public class ParticleNoTimeScale : MonoBehaviour {

    ParticleSystem particle;
    ParticleSystemRenderer psRenderer;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        psRenderer = GetComponent<ParticleSystemRenderer>();
        psRenderer.sortingOrder = 1;
    }
    void Update ()
    {
        if (Time.timeScale < 0.01f)
            particle.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
