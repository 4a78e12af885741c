using UnityEngine;
using Kino;
using UnityEngine.Rendering.PostProcessing;

public class DowngradeController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


}
