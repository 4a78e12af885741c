/*
 * Points the object against its Rigidbody velocity each frame and shrinks it by 0.8 scale per
 * second, destroying it at zero; a unit-scale tear lasts 1.25 seconds.
 */
using UnityEngine;

public class TearDirectionController : MonoBehaviour {

    Rigidbody rigidBody;

    void Awake() {
        rigidBody = GetComponent<Rigidbody>();
    }

    void LateUpdate() {

        transform.rotation = Quaternion.LookRotation(Vector3.forward, -rigidBody.velocity.normalized);

        transform.localScale -= new Vector3(1,1,1) * Time.deltaTime * 0.8f;

        if (transform.localScale.x <= 0) {
            Destroy(this.gameObject);
        }
    }

}
