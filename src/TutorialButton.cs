/*
 * Shows a tutorial prompt while something stays inside this object's 2D trigger. Entering reveals
 * the text and a keyboard or controller background, chosen from the first player's input type.
 * After more than half a second in range, the matching key image also appears. Leaving hides the
 * prompt again.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    public GameObject backgroundImageKeyboard;
    public GameObject keyImageKeyboard;

    public GameObject backgroundImageController;
    public GameObject keyImageController;

    public GameObject text;

    private bool isInRange;
    private bool keyActivated;
    private float counter;

    void Start()
    {
        backgroundImageKeyboard.SetActive(false);
        keyImageKeyboard.SetActive(false);

        backgroundImageController.SetActive(false);
        keyImageController.SetActive(false);

        isInRange = false;
        keyActivated = false;
        counter = 0f;

        text.SetActive(false);
    }

    void Update()
    {
        if (isInRange == true)
        {
            counter += Time.deltaTime;

            // counter adds up frame time and resets after each pass, so the key image is
            // re-enabled about every half second. At 60 fps the check first passes on the 31st
            // frame.
            if (counter > 0.5f)
            {
                keyActivated = keyActivated ? false : true;

                if (StaticClass.inputType0 == InputType.Keyboard)
                    keyImageKeyboard.SetActive(true);
                else if (StaticClass.inputType0 == InputType.Controller)
                    keyImageController.SetActive(true);

                counter = 0f;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (StaticClass.inputType0 == InputType.Keyboard)
            backgroundImageKeyboard.SetActive(true);
        else if (StaticClass.inputType0 == InputType.Controller)
            backgroundImageController.SetActive(true);

        isInRange = true;
        text.SetActive(true);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Only the images for the current input type are hidden. If inputType0 changed while in
        // range, the other type's images stay visible.
        if (StaticClass.inputType0 == InputType.Keyboard)
        {
            backgroundImageKeyboard.SetActive(false);
            keyImageKeyboard.SetActive(false);
        }
        else if (StaticClass.inputType0 == InputType.Controller)
        {
            backgroundImageController.SetActive(false);
            keyImageController.SetActive(false);
        }

        isInRange = false;

        text.SetActive(false);
    }
}
