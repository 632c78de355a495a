/*
 * Two-player tutorial prompt. While something is inside this 2D trigger, each player gets a
 * keyboard or controller background, chosen from inputType0 or inputType1. After more than half a
 * second in range, the matching key images appear. Leaving the trigger hides both players' images.
 * Unlike the one-player prompt, this one has no text object to toggle.
 */
using UnityEngine;

public class TutorialButtonTwoPlayers : MonoBehaviour
{
    public GameObject backgroundImageKeyboardP1;
    public GameObject keyImageKeyboardP1;

    public GameObject backgroundImageControllerP1;
    public GameObject keyImageControllerP1;

    public GameObject backgroundImageKeyboardP2;
    public GameObject keyImageKeyboardP2;

    public GameObject backgroundImageControllerP2;
    public GameObject keyImageControllerP2;

    private bool isInRange;
    private bool keyActivated;
    private float counter;

    /// <summary>
    /// All eight images are hidden here so none show before the first trigger entry, whatever their
    /// state in the scene.
    /// </summary>
    void Start()
    {
        backgroundImageKeyboardP1.SetActive(false);
        keyImageKeyboardP1.SetActive(false);

        backgroundImageControllerP1.SetActive(false);
        keyImageControllerP1.SetActive(false);

        backgroundImageKeyboardP2.SetActive(false);
        keyImageKeyboardP2.SetActive(false);

        backgroundImageControllerP2.SetActive(false);
        keyImageControllerP2.SetActive(false);

        isInRange = false;
        keyActivated = false;
        counter = 0f;
    }

    void Update()
    {
        if (isInRange == true)
        {
            counter += Time.deltaTime;

            // Each pass resets counter, so while in range the key images are re-enabled about
            // every half second. At 60 fps the check first passes on the 31st frame.
            if (counter > 0.5f)
            {
                keyActivated = keyActivated ? false : true;

                // P1 - Keyboard/Controller
                if (StaticClass.inputType0 == InputType.Keyboard)
                    keyImageKeyboardP1.SetActive(true);
                else if (StaticClass.inputType0 == InputType.Controller)
                    keyImageControllerP1.SetActive(true);
                
                // P2 - Keyboard/Controller
                if (StaticClass.inputType1 == InputType.Keyboard)
                    keyImageKeyboardP2.SetActive(true);
                else if (StaticClass.inputType1 == InputType.Controller)
                    keyImageControllerP2.SetActive(true);

                counter = 0f;
            }
        }
    }

    /// <summary>
    /// The two players are handled independently, so a mixed setup, such as keyboard for P1 and
    /// controller for P2, shows one image of each kind.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        // P1 - Keyboard/Controller
        if (StaticClass.inputType0 == InputType.Keyboard)
            backgroundImageKeyboardP1.SetActive(true);
        else if (StaticClass.inputType0 == InputType.Controller)
            backgroundImageControllerP1.SetActive(true);

        // P2 - Keyboard/Controller
        if (StaticClass.inputType1 == InputType.Keyboard)
            backgroundImageKeyboardP2.SetActive(true);
        else if (StaticClass.inputType1 == InputType.Controller)
            backgroundImageControllerP2.SetActive(true);

        isInRange = true;
    }

    /// <summary>
    /// Only the images for each player's current input type are hidden. If a player switched type
    /// while in range, the earlier type's images stay shown.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision)
    {
        // P1 - Keyboard/Controller
        if (StaticClass.inputType0 == InputType.Keyboard)
        {
            backgroundImageKeyboardP1.SetActive(false);
            keyImageKeyboardP1.SetActive(false);
        }
        else if (StaticClass.inputType0 == InputType.Controller)
        {
            backgroundImageControllerP1.SetActive(false);
            keyImageControllerP1.SetActive(false);
        }

        // P2 - Keyboard/Controller
        if (StaticClass.inputType1 == InputType.Keyboard)
        {
            backgroundImageKeyboardP2.SetActive(false);
            keyImageKeyboardP2.SetActive(false);
        }
        else if (StaticClass.inputType1 == InputType.Controller)
        {
            backgroundImageControllerP2.SetActive(false);
            keyImageControllerP2.SetActive(false);
        }

        // Clearing isInRange stops Update from re-enabling the key images. counter keeps its
        // partial value until the next entry.
        isInRange = false;
    }
}
