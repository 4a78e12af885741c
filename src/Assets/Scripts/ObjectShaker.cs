using UnityEngine;

// Jitters its object around where it stood when the shake began: a shake fades out by itself,
// the constant shake lasts while it is above zero.
public class ObjectShaker : MonoBehaviour
{
    public float contstantShakeAmount;
    public bool isShaking;
    [SerializeField]
    private float shakeFadeSpeed = 0.5f;

    private float shakeAmount;
    private bool local = true;
    private bool displaced;
    private Vector3 origin;

    // local: shake the local position (in the parent's space) instead of the world position
    public void InitiateShake(float amount, bool local = true)
    {
        TakeOrigin(local);
        shakeAmount = amount;
        isShaking = true;
    }

    public void StopShake()
    {
        isShaking = false;
        shakeAmount = 0;
        if (contstantShakeAmount <= 0)
        {
            Settle();
        }
    }

    public void UpdateOrigin(Vector3 newOrigin)
    {
        origin = newOrigin;
    }

    void LateUpdate()
    {
        if (isShaking)
        {
            shakeAmount = Mathf.MoveTowards(shakeAmount, 0, Time.deltaTime * shakeFadeSpeed);
            isShaking = shakeAmount > 0;
        }

        float amount = (isShaking ? shakeAmount : 0) + contstantShakeAmount;
        if (amount > 0)
        {
            TakeOrigin(local);
            Place(origin + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0));
        }
        else
        {
            Settle();
        }
    }

    void TakeOrigin(bool useLocal)
    {
        if (!displaced)
        {
            local = useLocal;
            origin = local ? transform.localPosition : transform.position;
            displaced = true;
        }
    }

    void Settle()
    {
        if (displaced)
        {
            Place(origin);
            displaced = false;
        }
    }

    void Place(Vector3 position)
    {
        if (local)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }
}
