/*
 * Spawns glitch chunks as children at random intervals between minTime and maxTime. Each chunk
 * gets a random size, a height between minY and maxY and a leftward speed. The static background
 * reference set in Start lets other code raise extraSpeed.
 */
using UnityEngine;
using System.Windows.Forms;

public class FinalFightBackground : MonoBehaviour {
    public static FinalFightBackground background;

    [SerializeField] GameObject glitchPrefab;
    [SerializeField] float minTime;
    [SerializeField] float maxTime;
    [SerializeField] float addTimer;

    [SerializeField] float minY, maxY;

    public float extraSpeed = 0;
    [SerializeField] float moveSpeed;

    // Use this for initialization
    void Start() {
        addTimer = Random.Range(minTime, maxTime);
        background = this;
    }

    // Update is called once per frame
    void Update() {
        addTimer -= Time.deltaTime;
        if (addTimer <= 0) {
            addTimer = Random.Range(minTime, maxTime);
            CreateNewGlitch();
        }
    }

    void CreateNewGlitch() {
        GameObject g = Instantiate(glitchPrefab, this.transform);
        g.transform.localScale = new Vector3(Random.Range(0.25f, 1f), Random.Range(0.02f, 0.18f), 1);
        g.transform.localPosition = new Vector3(0, Random.Range(minY, maxY), 0);
        // With extraSpeed 2 the speed falls between 8 and 12. Only chunks spawned after a change
        // use the new value, and chunks already moving keep theirs.
        g.GetComponent<FinalFightGlitchChunk>().moveSpeed = Random.Range(6 + extraSpeed, 10 + extraSpeed);
    }
}
