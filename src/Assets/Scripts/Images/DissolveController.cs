/*
 * Moves a material's _DissolveValue from 0 to 1 when dissolveIn is set, or from 1 to 0 when
 * dissolveOut is set, at dissolveSpeed per second, and clears the flag at the end. If neither is
 * set at Start, the value is set to 1 and left there, and dissolveIn wins if both are set.
 */
using UnityEngine.UI;
using UnityEngine;

public class DissolveController : MonoBehaviour
{
    [SerializeField]
    private float dissolveSpeed;
    private float curValue;
    [SerializeField]
    private Material mat;

    public bool dissolveIn;
    public bool dissolveOut;

    private void Start()
    {
        if (dissolveIn)
        {
            curValue = 0f;
        }
        else if (dissolveOut)
        {
            curValue = 1f;
        }
        else if (!dissolveIn && !dissolveOut)
        {
            mat.SetFloat("_DissolveValue", 1f);
        }
    }

    private void Update()
    {
        if (dissolveIn)
        {
            DissolveIn();
        }
        else if (dissolveOut)
        {
            DissolveOut();
        }
    }

    private void DissolveIn()
    {
        // With dissolveSpeed 2 the end is reached in 0.5 s, and the value is clamped before being
        // written. Setting a flag again later resumes from the current curValue, since only Start
        // resets it.
        curValue += Time.deltaTime * dissolveSpeed;
        if (curValue >= 1f)
        {
            dissolveIn = false;
            curValue = 1f;
        }

        mat.SetFloat("_DissolveValue", curValue);
    }

    private void DissolveOut()
    {
        curValue -= Time.deltaTime * dissolveSpeed;
        if (curValue <= 0f)
        {
            dissolveOut = false;
            curValue = 0f;
        }

        mat.SetFloat("_DissolveValue", curValue);
    }
}
