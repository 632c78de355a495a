/*
 * Randomly fires the Animator's wink trigger during physics steps, averaging one wink per
 * averageWinkDelay seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HighBarrierAnimate : MonoBehaviour
{
    [Tooltip("Average delay (seconds) bewtween wink animations.")]
    public float averageWinkDelay = 2f;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        // Per-step chance is fixedDeltaTime/averageWinkDelay: 0.02/2 gives 1%, about one wink per
        // 100 steps.
        if (Random.Range(0f,1f) < Time.fixedDeltaTime / averageWinkDelay)
        { animator.SetTrigger("WinkTrigger"); }
    }
}
