/*
 * Drives a looping horizontal carousel of episode items on a home screen, reading the horizontal
 * axis and Jump from a Rewired player each frame. Each item's slot is its distance after the
 * selected episode, wrapped modulo items.Length, so the selection sits at targets[0] and the last
 * target serves as a parking slot. activateEpisodes opens the carousel by snapping items into a
 * collapsed layout and tweening them into their slots, and Update acts on input only after
 * setActivated runs stopInputTime later; deactivateEpisodes reverses this. Each step tweens every
 * item one slot, moves the highlight, title text and collectible counts, and reports the new index
 * to homeControl. Jump on an unlocked episode saves its index and starts the walk into the vortex.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

public class EpisodeScrollController_CS : MonoBehaviour
{
    /// <summary>
    /// How long a direction must stay held after the first step before auto-repeat begins; the
    /// check uses 5% more, so the default 1.4 gives about 1.47 s.
    /// </summary>
    public float timeLapseMove = 1.4f;
    /// <summary>
    /// Tween length of each auto-repeat step and, times 1.05, the spacing between repeats (0.21 s
    /// by default); 90% of it is also the fade time for titles and collectibles.
    /// </summary>
    public float shortTimeLapseMove = 0.2f;
    /// <summary>
    /// Tween length for opening, closing and the first step of a press; a new first step needs
    /// timeSinceLastInput of at least 1.05 times this, and setActivated is delayed by this much.
    /// </summary>
    public float stopInputTime = 0.3f;
    /// <summary>
    /// Index in this array equals episode index; targets must hold at least items.Length entries,
    /// since slot indices run up to items.Length - 1.
    /// </summary>
    public GameObject[] items;
    /// <summary>
    /// Title labels indexed by episode; activateEpisodes reads items[i] for each label, so this
    /// array must not be longer than items.
    /// </summary>
    public Text[] texts;
    public HomeController_CS homeControl;
    public ShowScrollController_CS showController;
    public CanvasGroup collectibles;
    public Text coinsAmount;
    public Text blueprintsAmount;

    /// <summary>
    /// Zero-based show whose episodes are listed; one is added when building save keys.
    /// </summary>
    private int selectedShow = 0;
    public Image selector;
    public GameObject arrows;
    /// <summary>
    /// Zero-based index into items of the highlighted episode, wrapped back into 0..items.Length-1
    /// after every step.
    /// </summary>
    private int selectedEpisode = 0;
    /// <summary>
    /// Time without a first step; grows while the stick is neutral or while a tilt waits for the
    /// gap, and is reset to zero when a first step is taken.
    /// </summary>
    private float timeSinceLastInput = 0.0f;
    /// <summary>
    /// Hold time since the last step while buttonPressed; reset on each auto-repeat step and on
    /// release.
    /// </summary>
    private float timeElapsed;
    /// <summary>
    /// True from a first step until the stick returns to the dead zone; it blocks further first
    /// steps, so a held tilt only advances through the repeat timers.
    /// </summary>
    private bool buttonPressed;
    /// <summary>
    /// Set after the long initial wait, switching the repeat spacing from timeLapseMove to
    /// shortTimeLapseMove.
    /// </summary>
    private bool isShortMove;
    /// <summary>
    /// Gates all input in Update; set only by setActivated after the opening delay and cleared by
    /// deactivateEpisodes.
    /// </summary>
    private bool episodesActive = false;

    private Player player;
    private Vector3 moveVector;

    // Movement animation targets
    public RectTransform[] targets;

    string soundSelect = "Play_fx_home_select";
    string soundConfirm = "Play_fx_home_confirm";

    // playerId
    public int playerId = 0;

    void Awake()
    {
        // Fetched once, so changing playerId after Awake does not change which player is polled.
        player = ReInput.players.GetPlayer(playerId);
    }

    // Use this for initialization
    void Start()
    {
        // Restores the last played selection and places items in the collapsed layout instantly,
        // with no tween.
        int lastPlayedShow = GameController_CS.Instance.getLastPlayedShow();
        int lastPlayedEpisode = GameController_CS.Instance.getLastPlayedEpisode();

        // Starts just under the gate, so a first step still needs another 5% of stopInputTime
        // (0.015 s by default) of waiting.
        timeSinceLastInput = stopInputTime;
        selectedShow = lastPlayedShow;

        selectedEpisode = lastPlayedEpisode;
        homeControl.setSelectedEpisode(selectedEpisode);

        for (int i = 0; i < items.Length; i++)
        {
            // Slot index is (i - lastPlayedEpisode) wrapped into 0..items.Length-1; both are valid
            // indices, so the difference is within one lap and one correction suffices. Example: 5
            // items, episode 2: items 0..4 get slots 3, 4, 0, 1, 2.
            var relativeIdx = i - lastPlayedEpisode;
            if (relativeIdx < 0)
            {
                relativeIdx += items.Length;
            }
            if (relativeIdx > items.Length - 1)
            {

                relativeIdx -= items.Length;
            }

            // Slots 0 to 2, the selection and the two after it, are parked on the last target; the
            // rest sit in their own slots. In the example, items 2, 3 and 4 are parked while items
            // 0 and 1 go to targets[3] and targets[4].
            if (relativeIdx <= 2)
            {
                items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
            }
            else
            {
                items[i].GetComponent<RectTransform>().anchoredPosition = targets[relativeIdx].GetComponent<RectTransform>().anchoredPosition;
            }
            items[i].GetComponent<EpisodeItem_CS>().setShow(selectedShow);
            // Only the item in slot 0 is highlighted.
            if (i == selectedEpisode)
            {
                items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
            }
            else
            {
                items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
            }

        }
        // Arrows stay hidden until activateEpisodes shows them.
        arrows.SetActive(false);
    }

    /// <summary>
    /// Opens the carousel from the saved show and episode, tweening items out of the collapsed
    /// layout and showing the title, collectibles, selector and arrows.
    /// </summary>
    public void activateEpisodes()
    {
        int lastPlayedShow = GameController_CS.Instance.getLastPlayedShow();
        int lastPlayedEpisode = GameController_CS.Instance.getLastPlayedEpisode();

        selectedShow = lastPlayedShow;
        selectedEpisode = lastPlayedEpisode;

        // Input stays off until the opening tweens, which last stopInputTime, have finished;
        // deactivateEpisodes cancels this if the carousel closes first.
        Invoke("setActivated", stopInputTime);

        // Re-running Start snaps every item into the collapsed layout for the same selection, so
        // the tweens below always begin from there; it also resets timeSinceLastInput.
        Start();
        for (int i = 0; i < items.Length; i++)
        {
            var relativeIdx = i - selectedEpisode;
            if (relativeIdx < 0)
            {
                relativeIdx += items.Length;
            }
            if (relativeIdx > items.Length - 1)
            {

                relativeIdx -= items.Length;
            }

            // Every item, including the three parked ones, now tweens from the collapsed layout to
            // its own slot.
            items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, stopInputTime).SetEase(Ease.InOutSine);
            items[i].GetComponent<EpisodeItem_CS>().setShow(selectedShow);
            if (i == selectedEpisode)
            {
                items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
            }
            else
            {
                items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
            }

        }

        selector.DOFade(1f, stopInputTime).SetEase(Ease.InOutSine);

        // Labels are refilled for selectedShow; texts[i] takes its name from items[i], so each
        // label matches the episode with the same index.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = items[i].GetComponent<EpisodeItem_CS>().episodeNames[selectedShow];
        }

        // Only the selected title fades in; Fader fades out any other visible title on the next
        // step.
        texts[selectedEpisode].GetComponent<Text>().DOFade(1f, shortTimeLapseMove * 0.9f).SetEase(Ease.InOutSine);
        collectibles.DOFade(1f, shortTimeLapseMove * 0.9f).SetEase(Ease.InOutSine);
        // Fill collectibles

        coinsAmount.text = "" + SaveData_CS.Instance.GetInt("world_" + (selectedShow + 1) + "_" + (selectedEpisode + 1) + "_coins") + "/100";
        // Save keys are one-based: show 0, episode 2 reads world_1_3_coins and
        // world_1_3_blueprints; the denominators 100 and 3 are fixed text.
        blueprintsAmount.text = "" + SaveData_CS.Instance.GetInt("world_" + (selectedShow + 1) + "_" + (selectedEpisode + 1) + "_blueprints") + "/3";

        arrows.SetActive(true);
    }

    /// <summary>
    /// Reached only through Invoke by name from activateEpisodes, so the method name and that
    /// string must match.
    /// </summary>
    void setActivated()
    {
        episodesActive = true;
    }

    public void deactivateEpisodes()
    {
        // Input stops at once, before the closing tweens begin.
        episodesActive = false;

        for (int i = 0; i < items.Length; i++)
        {
            var relativeIdx = i - selectedEpisode;
            if (relativeIdx < 0)
            {
                relativeIdx += items.Length;
            }
            if (relativeIdx > items.Length - 1)
            {

                relativeIdx -= items.Length;
            }

            // Same collapse rule as Start, but tweened: slots 0 to 2 return to the last target,
            // the rest keep their slots.
            if (relativeIdx <= 2)
            {
                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, stopInputTime).SetEase(Ease.InOutSine);
            }
            else
            {
                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, stopInputTime).SetEase(Ease.InOutSine);
            }
        }
        texts[selectedEpisode].GetComponent<Text>().DOFade(0f, shortTimeLapseMove * 0.9f).SetEase(Ease.InOutSine);
        collectibles.DOFade(0f, shortTimeLapseMove * 0.9f).SetEase(Ease.InOutSine);
        // Cancels a pending setActivated, so closing within stopInputTime of opening does not turn
        // input back on for a closed carousel.
        if (IsInvoking("setActivated"))
            CancelInvoke("setActivated");
        // Jumps any running selector fade-in to its end, so the fade-out below starts from full
        // alpha instead of running alongside it.
        selector.DOComplete();
        selector.DOFade(0f, stopInputTime * 0.5f).SetEase(Ease.InOutSine);
        arrows.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The axis is read every frame, even while inactive; values within ±0.2 count as neutral.
        moveVector.x = player.GetAxis("Move Horizontal");

        // Confirm needs an open carousel and no level entry in progress, and it does nothing when
        // the selected item is locked.
        if (player.GetButtonDown("Jump") && episodesActive && !showController.getEnteringLevel())
        {
            if (items[selectedEpisode].GetComponent<EpisodeItem_CS>().getUnlocked())
            {
                // Stored zero-based under a per-user key; HomePlayer_CS.Load reads the same key
                // and adds one before starting the level.
                SaveData_CS.Instance.SetInt("lastPlayedEpisode" + GameController_CS.Instance.getUserCode(), selectedEpisode);
                showController.PlayerWalkVortex();
                SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
            }
        }

        // Left steps the selection down by one with wraparound: an immediate first step, then
        // timed repeats while held.
        if (moveVector.x < -0.2f && episodesActive && !showController.getEnteringLevel())
        {
            // A first step needs the stick to have been neutral and at least 1.05 × stopInputTime
            // since the last first step, 5% longer than that step's own tween.
            if (!buttonPressed && timeSinceLastInput >= stopInputTime * 1.05f)
            {
                timeSinceLastInput = 0f;
                buttonPressed = true;

                for (int i = 0; i < items.Length; i++)
                {
                    // The +1 gives slots relative to the new selection, selectedEpisode - 1,
                    // computed before the field changes. Example: 5 items, selection 2: items 0..4
                    // get slots 4, 0, 1, 2, 3.
                    var relativeIdx = i - selectedEpisode + 1;

                    if (relativeIdx < 0)
                    {
                        relativeIdx += items.Length;
                    }
                    if (relativeIdx > items.Length - 1)
                    {

                        relativeIdx -= items.Length;
                    }

                    bool isRight = false;
                    // The incoming item was in slot items.Length - 1; it jumps to the last target
                    // first, so it tweens into slot 0 from there.
                    if (relativeIdx == 0) // right
                    {
                        isRight = true;
                    }

                    if (isRight)
                    {
                        items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                    }
                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, stopInputTime).SetEase(Ease.InOutSine);

                    // Marks the item that becomes selected, (selectedEpisode - 1) wrapped. For example,
                    // with 5 items and selection 0, item 4 is selected.
                    if (i != (selectedEpisode - 1 + items.Length) % items.Length)
                    {
                        items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
                    }
                    else
                    {
                        items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
                    }
                }

                // Wraps 0 around to items.Length - 1.
                selectedEpisode = selectedEpisode - 1;
                if (selectedEpisode < 0)
                {
                    selectedEpisode = items.Length - 1;
                }

                SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                // Fade
                Fader(selectedEpisode);

                // Keeps homeControl in step with every change of selection.
                homeControl.setSelectedEpisode(selectedEpisode);
            }
            else
            {
                // A held press that has already stepped once drives the repeat timers; otherwise
                // the press is still waiting for the gate.
                if (buttonPressed)
                {
                    timeElapsed = timeElapsed + Time.deltaTime;

                    if (!isShortMove)
                    {
                        // Auto-repeat starts once held past 1.05 × timeLapseMove; from then on
                        // steps use the shorter shortTimeLapseMove tween.
                        if (timeElapsed > timeLapseMove * 1.05f)
                        {
                            isShortMove = true;
                            timeElapsed = 0f;

                            for (int i = 0; i < items.Length; i++)
                            {
                                var relativeIdx = i - selectedEpisode + 1;

                                if (relativeIdx < 0)
                                {
                                    relativeIdx += items.Length;
                                }
                                if (relativeIdx > items.Length - 1)
                                {

                                    relativeIdx -= items.Length;
                                }

                                bool isRight = false;
                                if (relativeIdx == 0) // right
                                {
                                    isRight = true;
                                }

                                if (isRight)
                                {
                                    items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                                }
                                // Same slot move as the first step, only with the short tween
                                // length.
                                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InOutSine);

                                if (i != (selectedEpisode - 1 + items.Length) % items.Length)
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
                                }
                                else
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
                                }

                            }

                            selectedEpisode = selectedEpisode - 1;
                            if (selectedEpisode < 0)
                            {
                                selectedEpisode = items.Length - 1;
                            }

                            SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                            // Fade
                            Fader(selectedEpisode);

                            homeControl.setSelectedEpisode(selectedEpisode);
                        }
                    }
                    else
                    {
                        // Later repeats fire every 1.05 × shortTimeLapseMove and perform the same
                        // step as the first repeat.
                        if (timeElapsed >= shortTimeLapseMove * 1.05f)
                        {
                            timeElapsed = 0f;

                            for (int i = 0; i < items.Length; i++)
                            {
                                var relativeIdx = i - selectedEpisode + 1;

                                if (relativeIdx < 0)
                                {
                                    relativeIdx += items.Length;
                                }
                                if (relativeIdx > items.Length - 1)
                                {

                                    relativeIdx -= items.Length;
                                }

                                bool isRight = false;
                                if (relativeIdx == 0) // right
                                {
                                    isRight = true;
                                }

                                if (isRight)
                                {
                                    items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                                }
                                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InOutSine);

                                if (i != (selectedEpisode - 1 + items.Length) % items.Length)
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
                                }
                                else
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
                                }

                            }

                            selectedEpisode = selectedEpisode - 1;
                            if (selectedEpisode < 0)
                            {
                                selectedEpisode = items.Length - 1;
                            }

                            SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                            // Fade
                            Fader(selectedEpisode);

                            homeControl.setSelectedEpisode(selectedEpisode);
                        }
                    }

                }
                else
                {
                    // change input flag
                    timeSinceLastInput += Time.deltaTime;
                }

            }
        }
        else if (moveVector.x > 0.2f && episodesActive && !showController.getEnteringLevel())
        {
            // Right mirrors the left branch, stepping the selection up by one with the same gate
            // and repeat timers.
            if (!buttonPressed && timeSinceLastInput >= stopInputTime * 1.05f)
            {
                timeSinceLastInput = 0f;
                buttonPressed = true;

                for (int i = 0; i < items.Length; i++)
                {
                    // The -1 gives slots relative to the new selection, selectedEpisode + 1.
                    // Example: 5 items, selection 2: items 0..4 get slots 2, 3, 4, 0, 1.
                    var relativeIdx = i - selectedEpisode - 1;
                    
                    if (relativeIdx < 0)
                    {
                        relativeIdx += items.Length;
                    }
                    if (relativeIdx > items.Length - 1)
                    {

                        relativeIdx -= items.Length;
                    }

                    bool isLeft = false;
                    // The outgoing item, the old selection (item 2 in the example), lands in slot
                    // items.Length - 1; it tweens to the last target and EndRightMove then
                    // repositions it.
                    if (relativeIdx == items.Length - 1) // left
                    {
                        isLeft = true;
                    }

                    if (isLeft)
                    {
                        // OnComplete fires after selectedEpisode has been incremented below, which
                        // EndRightMove relies on to find the outgoing item.
                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, stopInputTime).SetEase(Ease.InOutSine).OnComplete(EndRightMove);
                    }
                    else
                    {
                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, stopInputTime).SetEase(Ease.InOutSine);
                    }

                    if (i != (selectedEpisode + 1 + items.Length) % items.Length)
                    {
                        items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
                    }
                    else
                    {
                        items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
                    }
                }

                // Wraps items.Length - 1 around to 0.
                selectedEpisode = selectedEpisode + 1;
                if (selectedEpisode >= items.Length)
                {
                    selectedEpisode = 0;
                }

                SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                Fader(selectedEpisode);

                homeControl.setSelectedEpisode(selectedEpisode);
            }
            else
            {
                if (buttonPressed)
                {
                    timeElapsed = timeElapsed + Time.deltaTime;
                    if (!isShortMove)
                    {
                        // Same long-hold switch to auto-repeat as the left branch.
                        if (timeElapsed > timeLapseMove * 1.05f)
                        {
                            isShortMove = true;
                            timeElapsed = 0f;

                            for (int i = 0; i < items.Length; i++)
                            {
                                var relativeIdx = i - selectedEpisode - 1;
                                if (relativeIdx < 0)
                                {
                                    relativeIdx += items.Length;
                                }
                                if (relativeIdx > items.Length - 1)
                                {

                                    relativeIdx -= items.Length;
                                }

                                bool isLeft = false;
                                if (relativeIdx == items.Length - 1) // left
                                {
                                    isLeft = true;
                                }

                                if (isLeft)
                                {
                                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InOutSine).OnComplete(EndRightMove);
                                }
                                else
                                {
                                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InOutSine);
                                }

                                if (i != (selectedEpisode + 1 + items.Length) % items.Length)
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
                                }
                                else
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
                                }

                                Debug.Log("idx " + i + " going to " + relativeIdx);

                            }

                            selectedEpisode = selectedEpisode + 1;
                            if (selectedEpisode >= items.Length)
                            {
                                selectedEpisode = 0;
                            }

                            SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                            // Fade
                            Fader(selectedEpisode);

                            homeControl.setSelectedEpisode(selectedEpisode);
                        }
                    }
                    else
                    {
                        // Later right repeats use the same short spacing as left ones.
                        if (timeElapsed >= shortTimeLapseMove * 1.05f)
                        {
                            timeElapsed = 0f;

                            for (int i = 0; i < items.Length; i++)
                            {
                                var relativeIdx = i - selectedEpisode - 1;
                                if (relativeIdx < 0)
                                {
                                    relativeIdx += items.Length;
                                }
                                if (relativeIdx > items.Length - 1)
                                {

                                    relativeIdx -= items.Length;
                                }

                                bool isLeft = false;
                                if (relativeIdx == items.Length - 1) // left
                                {
                                    isLeft = true;
                                }

                                if (isLeft)
                                {
                                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InOutSine).OnComplete(EndRightMove);
                                }
                                else
                                {
                                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[relativeIdx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InOutSine);
                                }

                                if (i != (selectedEpisode + 1 + items.Length) % items.Length)
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(false);
                                }
                                else
                                {
                                    items[i].GetComponent<EpisodeItem_CS>().setSelected(true);
                                }

                                Debug.Log("idx " + i + " going to " + relativeIdx);

                            }

                            selectedEpisode = selectedEpisode + 1;
                            if (selectedEpisode >= items.Length)
                            {
                                selectedEpisode = 0;
                            }

                            SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                            // Fade
                            Fader(selectedEpisode);

                            homeControl.setSelectedEpisode(selectedEpisode);
                        }
                    }


                }
                else
                {
                    // change input flag
                    timeSinceLastInput += Time.deltaTime;
                }

            }
        }
        else
        {
            // Stick in the dead zone ends the press, so the next tilt counts as a new first step,
            // and timeSinceLastInput keeps growing toward the gate.
            buttonPressed = false;
            isShortMove = false;
            timeSinceLastInput += Time.deltaTime;
            timeElapsed = 0f;
        }
    }

    /// <summary>
    /// Switches the visible title to index i and refreshes the collectible counts.
    /// </summary>
    private void Fader(int i)
    {
        for (int j = 0; j < texts.Length; j++)
        {
            // Fade-out tweens are started only for titles that are not already fully transparent.
            if(texts[j].GetComponent<Text>().color.a != 0f)
            {
                if(j != i)
                {
                    texts[j].GetComponent<Text>().DOFade(0f, shortTimeLapseMove * 0.9f).SetEase(Ease.InOutSine);
                }
            }
        }
        // Counts use the selectedEpisode field, not i; every caller passes selectedEpisode, so
        // they agree. Keys are one-based, as in activateEpisodes.
        coinsAmount.text = "" + SaveData_CS.Instance.GetInt("world_" + (selectedShow + 1) + "_" + (selectedEpisode + 1) + "_coins") + "/100";
        Debug.Log("world_" + (selectedShow + 1) + "_" + (selectedEpisode + 1) + "_coins");
        blueprintsAmount.text = "" + SaveData_CS.Instance.GetInt("world_" + (selectedShow + 1) + "_" + (selectedEpisode + 1) + "_blueprints") + "/3";
        texts[i].GetComponent<Text>().DOFade(1f, shortTimeLapseMove * 0.9f).SetEase(Ease.InOutSine);
    }


    /// <summary>
    /// Completion callback of a right step's outgoing tween; it runs once for each right step.
    /// Slots are recomputed from the updated selectedEpisode, so the previous selection wraps to
    /// slot items.Length - 1 (5 items, new selection 3: item 2 gives -1, wrapped to 4) and is
    /// snapped to targets[targets.Length - 2].
    /// </summary>
    public void EndRightMove()
    {
        for (int i = 0; i < items.Length; i++)
        {
            var relativeIdx = i - selectedEpisode;
            if (relativeIdx < 0)
            {
                relativeIdx += items.Length;
            }
            if (relativeIdx > items.Length - 1)
            {

                relativeIdx -= items.Length;
            }

            bool isLeft = false;
            if (relativeIdx == items.Length - 1) // left
            {
                isLeft = true;
            }

            if (isLeft)
            {
                items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 2].GetComponent<RectTransform>().anchoredPosition;
            }

        }
    }
}
