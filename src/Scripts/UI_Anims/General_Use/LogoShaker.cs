/*
 * Jitters each child sideways to a random x within ±intensity every updateTime seconds, resetting
 * y and z to 0; holding P calms the shake.
 */
using UnityEngine;

public class LogoShaker : MonoBehaviour
{
    [SerializeField] private float intensity;
    [SerializeField] private float updateTime = 0.1f;
    [SerializeField] private float min = 0.1f;

    private float timer;
    
    void Start()
    {
        timer = updateTime;
    }

    private void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            Shake();
            timer = updateTime;
        }

        if (Input.GetKey(KeyCode.P))
        {
            if(intensity > min)
            {
                // Drops 50 per second while P is held; from 5 it reaches the 0.1 floor in about
                // 0.1 s, and may undershoot for one frame before being clamped to min.
                intensity -= Time.deltaTime * 50;
            }
            else
            {
                intensity = min;
            }
        }
    }

    private void Shake()
    {
        foreach(Transform child in transform)
        {
            child.transform.localPosition = new Vector3(Random.Range(-intensity, intensity), 0, 0);
        }
    }
}
