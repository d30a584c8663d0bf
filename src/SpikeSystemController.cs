using UnityEngine;

public class SpikeSystemController : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        // The GoTo methods depend on this, so they must run after Start.
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void GoToWarning()
    {
        // A zero fade time switches to the state at once, with no blending.
        anim.CrossFade("SpikeSystem_Warning", 0f);
    }

    public void GoToAtack()
    {
        anim.CrossFade("SpikeSystem_Atack", 0f);
    }

    public void GoToIdle()
    {
        anim.CrossFade("SpikeSystem_GoIdle", 0f);
    }
}
