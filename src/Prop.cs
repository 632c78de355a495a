/*
 * Gives a placed prop a one-time random offset, rotation and scale in Start, each drawn evenly
 * within plus or minus its field.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{
    public float xRandom;
    public float yRandom;
    [Range(0f, 360f)]
    public float angleRandom;
    public float scaleRandom;

    float ScaleFromVariation(float variation)
    {
        if (variation > 0)
        {
            return 1f + variation;
        }
        // Makes shrinking mirror growing: +0.5 gives 1.5 and -0.5 gives 1/1.5 ≈ 0.67, and the
        // result stays positive.
        return 1f / (1f - variation);
    }

    // Start is called before the first frame update
    void Start()
    {
        float x = Random.Range(-xRandom, xRandom);
        float y = Random.Range(-yRandom, yRandom);
        float angle = Random.Range(-angleRandom, angleRandom);
        float scale = Random.Range(-scaleRandom, scaleRandom);

        transform.position += new Vector3(x, y, 0);
        transform.Rotate(0f, 0f, angle);
        transform.localScale *= ScaleFromVariation(scale);
    }
}
