/*
 * Base component for encounter participants. It keeps friendship points as health and provides
 * empty virtual hooks for damage, barriers and death that subclasses can override. Heal only
 * spawns a number and particle effect and plays a sound; it does not change
 * currentFriendshipPoints here.
 */
using System;
using UnityEngine;

public class EncounterActor : MonoBehaviour {
    public GameObject mySpotlightMask;
    public EncounterActor currentTargetActor;
    [SerializeField] string characterName;
    [SerializeField] protected float startFriendshipPoints;
    [SerializeField] protected float curShieldAmount;
    [SerializeField] protected float currentFriendshipPoints;
    [SerializeField] GameObject healthParticlePrefab;

    public float GetFPRatio()
    {
        // Example: 30 current over 60 starting gives 0.5. A starting value of 0 gives infinity or
        // NaN under float division.
        return currentFriendshipPoints / (float)startFriendshipPoints;
    }

    public virtual void TakeDamage(float amount)
    {
    
    }

    public virtual void AddBarrier()
    {

    }

    public virtual void RemoveBarrier()
    {

    }

    public virtual void Heal(float amount, bool playerHealing)
    {
        // Expects the prefab's first child to hold a TextMesh and its second a ParticleSystem. The
        // amount is truncated to an int for display, so 12.9 shows as 12.
        GameObject particle = Instantiate(healthParticlePrefab, transform);
        particle.GetComponent<HealVisual>().SetAmount((int)amount);
        if (playerHealing)
        {
            particle.transform.GetChild(0).GetComponent<TextMesh>().color = EnvironmentSpriteFactory.GetFavoriteColor();
            var main = particle.transform.GetChild(1).GetComponent<ParticleSystem>().main;
            main.startColor = EnvironmentSpriteFactory.GetFavoriteColor();
            // Player healing takes the favourite colour and the height from
            // FriendlyEncounterActor; other healing needs an EnemyEncounterActor on the same
            // object.
            particle.transform.position = transform.position + transform.up * GetComponent<FriendlyEncounterActor>().centerHeight;
        }
        else
        {
            particle.transform.position = transform.position + transform.up * GetComponent<EnemyEncounterActor>().centerHeight;
        }
        particle.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
        GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetHealSound());
    }

    public float GetHealth()
    {
        return currentFriendshipPoints;
    }

    public void SetHealth(float health)
    {
        currentFriendshipPoints = health;
    }

    public void Say(string text)
    {

    }

    protected virtual void Die()
    {
    }

    public string GetName()
    {
        // && binds tighter than ||, so either an object named "friendo" or a non-empty
        // characterName equal to "friendo", in any case, returns the saved "Player_Name".
        if (this.gameObject.name.ToLower() == "friendo" || characterName.Length > 0 && characterName.ToLower() == "friendo") {
            return ZPlayerPrefs.GetString("Player_Name");
        }
        if (characterName.Length == 0)
        {
            // An empty characterName falls back to the object's name in upper case, for example
            // "Bob" becomes "BOB".
            return this.gameObject.name.ToUpper();
        }
        else
        {
            return characterName;
        }
    }
}
