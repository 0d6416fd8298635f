/*
 * Plays a tutorial dialogue supplied by a TutorialStarter_CS. Each message is typed into a Text
 * one character at a time through repeated Invoke calls to WriteChar, and the speaker's animator
 * state and name come from the tutorial's cicero array. Marker characters in a message become line
 * breaks or toggle a red span built with rich-text color tags. NextPressed first completes the
 * message being typed, then advances to the next one, and after the last one stops the tutorial
 * through LevelController_CS and destroys the tutorial's object. Each message start and end also
 * sends a sound event named from the scene, the tutorial index and the part number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CiceroneHUD_CS : MonoBehaviour
{
    PlayerController_CS player;
    LevelController_CS levelControl;

    public Animator ciceroSprite;
    public Text text;
    public Text name;
    public string[] ciceroNames;
    public GameObject pressNext;

    private string nextMessage;
    private int messagesAmount;
    private int currentMessage;

    private TutorialStarter_CS tutorial;

    private bool started;
    private bool writing;
    private bool colored = true;
    private string textPreColor;
    private string textColor;

    private int nextCharNum;

    /// <summary>
    /// These markers are never printed: newLineChar becomes a line break and coloredChar opens or
    /// closes a red highlighted span.
    /// </summary>
    public char newLineChar = '£';
    public char coloredChar = '^';

    private int index;



    // Use this for initialization
    void Start ()
    {
        searchLevel();
    }

    /// <summary>
    /// Retries every second until a LevelController_CS exists; it is only needed when the last
    /// message is dismissed.
    /// </summary>
    void searchLevel()
    {
        levelControl = FindObjectOfType<LevelController_CS>();
        if (levelControl == null)
        {
            Invoke("searchLevel", 1f);
        }
    }

    // Update is called once per frame
    void Update ()
    {
	
	}

    /// <summary>
    /// Resets the typing state, shows the panel and the first speaker, and schedules the first
    /// WriteChar after 0.04 s. Sound names use the tutorial's idx plus one, so idx 0 in a scene
    /// named Level1 fires Level1_DG_1_Part_1.
    /// </summary>
    public void StartTutorial(TutorialStarter_CS tut)
    {
        currentMessage = 0;
        nextCharNum = 0;
        textPreColor = string.Empty;
        textColor = string.Empty;
        colored = false;

        text.text = string.Empty;

        tutorial = tut;
        // The speaker id in cicero[0] drives both the animator parameter and the index into
        // ciceroNames.
        ciceroSprite.SetInteger("Cicero", tutorial.cicero[0]);
        name.text = ciceroNames[tutorial.cicero[0]];
        nextMessage = tutorial.texts[0];
        messagesAmount = tutorial.textsAmount;
        started = true;
        writing = true;
        pressNext.SetActive(false);
        GetComponent<CanvasGroup>().alpha = 1;

        ciceroSprite.SetBool("Talking", true);

        Invoke("WriteChar", 0.04f);

        index = tutorial.idx + 1;
        int messagePart = currentMessage + 1;
        SoundManager_CS.Instance.TutorialSoundEvent(SceneManager.GetActiveScene().name + "_DG_" + index + "_Part_" + messagePart);
    }

    /// <summary>
    /// Consumes one character per call and reschedules itself every 0.035 s until the message ends.
    /// Plain text collects in textPreColor and highlighted text in textColor; a closing marker
    /// folds textColor into textPreColor, wrapped in the red color tag.
    /// </summary>
    public void WriteChar()
    {
        
        if (nextMessage.ToCharArray()[nextCharNum] == newLineChar)
        {
            if (!colored)
            {
                textPreColor = textPreColor + '\n';
            }
            else
            {
                textColor = textColor + '\n';
            }
        }
        else if (nextMessage.ToCharArray()[nextCharNum] == coloredChar)
        {
            colored = !colored;

            if(!colored)
            {
                textPreColor = textPreColor + "<color=#EB212EFF>" + textColor + "</color>";
                textColor = string.Empty;
            }
        }
        else
        {
            if (colored)
            {
                textColor = textColor + nextMessage.ToCharArray()[nextCharNum];
            }
            else
            {
                textPreColor = textPreColor + nextMessage.ToCharArray()[nextCharNum];
            }
        }
        
        nextCharNum++;

        // An open highlight is shown in red while it is still being typed; when textColor is empty
        // this only adds an empty tag pair.
        text.text = textPreColor + "<color=#EB212EFF>" + textColor + "</color>";

        // For the message "Hi" this prints H, then i, then stops, shows the next prompt and fires
        // the matching _End sound event.
        if (nextCharNum < nextMessage.Length)
        {
            Invoke("WriteChar", 0.035f);
        }
        else
        {
            writing = false;
            pressNext.SetActive(true);
            ciceroSprite.SetBool("Talking", false);

            int messagePart = currentMessage + 1;
            SoundManager_CS.Instance.TutorialSoundEvent(SceneManager.GetActiveScene().name + "_DG_" + index + "_Part_" + messagePart + "_End");
        }
    }

    /// <summary>
    /// A press while typing completes the current message at once; a later press either starts the
    /// next message or, after the last one, ends the tutorial.
    /// </summary>
    public void NextPressed()
    {
        if (writing)
        {
            // The pending WriteChar must be cancelled first, or it would append characters again
            // after this loop has consumed the rest.
            CancelInvoke("WriteChar");

            // Uses the same marker handling as WriteChar, run to the end of the message in one go.
            while (nextCharNum < nextMessage.Length)
            {

                if (nextMessage.ToCharArray()[nextCharNum] == newLineChar)
                {
                    if (!colored)
                    {
                        textPreColor = textPreColor + '\n';
                    }
                    else
                    {
                        textColor = textColor + '\n';
                    }
                }
                else if (nextMessage.ToCharArray()[nextCharNum] == coloredChar)
                {
                    colored = !colored;

                    if (!colored)
                    {
                        textPreColor = textPreColor + "<color=#EB212EFF>" + textColor + "</color>";
                        textColor = string.Empty;
                    }
                }
                else
                {
                    if (colored)
                    {
                        textColor = textColor + nextMessage.ToCharArray()[nextCharNum];
                    }
                    else
                    {
                        textPreColor = textPreColor + nextMessage.ToCharArray()[nextCharNum];
                    }
                }

                nextCharNum++;
            }
            text.text = textPreColor + "<color=#EB212EFF>" + textColor + "</color>";
            writing = false;
            pressNext.SetActive(true);
            ciceroSprite.SetBool("Talking", false);

            int messagePart = currentMessage + 1;
            SoundManager_CS.Instance.TutorialSoundEvent(SceneManager.GetActiveScene().name + "_DG_" + index + "_Part_" + messagePart + "_End");
            return;
        }
        // With textsAmount 3, presses advance from message 0 to 1 to 2, and the press after
        // message 2 ends the tutorial.
        if (currentMessage < messagesAmount - 1)
        {
            currentMessage++;

            nextMessage = tutorial.texts[currentMessage];

            writing = true;
            pressNext.SetActive(false);

            ciceroSprite.SetBool("Talking", true);
            ciceroSprite.SetInteger("Cicero", tutorial.cicero[currentMessage]);

            name.text = ciceroNames[tutorial.cicero[currentMessage]];
            nextCharNum = 0;

            text.text = string.Empty;
            textPreColor = string.Empty;
            textColor = string.Empty;
            // Each message starts with no open highlight, so the color state is cleared along with
            // the text.
            colored = false;

            Invoke("WriteChar", 0.1f);

            int messagePart = currentMessage + 1;
            SoundManager_CS.Instance.TutorialSoundEvent(SceneManager.GetActiveScene().name + "_DG_" + index + "_Part_" + messagePart);
        }
        else
        {
            
            // Stops through the level controller, then hides the panel and destroys the tutorial
            // object. The closing sound event has no _DG_ segment.
            started = false;
            levelControl.StopTutorial();
            StopTutorial();

            SoundManager_CS.Instance.TutorialSoundEvent(SceneManager.GetActiveScene().name + "_Part_" + index);
        }
    }

    /// <summary>
    /// Hides the panel by zeroing the CanvasGroup alpha instead of disabling the object, then
    /// destroys the GameObject that holds the tutorial data; the tutorial reference must not be
    /// used after this.
    /// </summary>
    public void StopTutorial()
    {
        GetComponent<CanvasGroup>().alpha = 0;
        Destroy(tutorial.gameObject);
    }
}
