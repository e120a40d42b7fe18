using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using UnityEngine;

/// <summary>
/// Plays the particle systems below it, picked by the name of their objects.
/// </summary>
public class ParticleAbility : Ability<Character>
{
    /// <summary>
    /// With playOnce, a system that is still playing is left to finish instead of restarting.
    /// </summary>
    public void PlayParticles(string name, bool playOnce)
    {
        foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
        {
            if (particles.name != name || playOnce && particles.isPlaying)
                continue;
            particles.Stop();
            particles.Play();
        }
    }
}
