/*
 * Shows its text object only while something is inside this object's 2D trigger, and hides it at
 * start.
 */
using UnityEngine;

public class TutorialText : MonoBehaviour
{
    public GameObject text;

    void Start()
    {
        text.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        text.SetActive(true);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        text.SetActive(false);
    }
}
