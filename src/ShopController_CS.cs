using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;
using DG.Tweening.Plugins;

/// <summary>
/// Drives the looping shop carousel. Items are placed at slots in targets by their offset from the
/// selected item. Horizontal input scrolls the carousel, or switches between buy and cancel while a
/// confirmation is open.
/// </summary>
public class ShopController_CS : MonoBehaviour
{
    public GameObject[] items;
    public HomeController_CS homeControl;

    private int selectedItem;
    private float timeSinceLastInput;
    private float timeElapsed;
    private bool buttonPressed;
    private bool isShortMove;
    private bool shopActive;
    private bool confirming;

    public Image selector;

    public GameObject arrows;
    public GameObject confirmBuy;
    public GameObject confirmCancel;

    /// <summary>
    /// Slot positions. There must be at least items.Length entries, because targets[idx] is read
    /// for every idx from 0 to items.Length - 1. The last entry is the parking spot where hidden
    /// items wait, and the second to last is where an item that wrapped off to the right is
    /// snapped.
    /// </summary>
    public RectTransform[] targets;

    public float timeLapseMove = 1.4f;
    public float shortTimeLapseMove = 0.2f;
    /// <summary>
    /// Length of the slide tweens, and of the input lockout after the shop opens or a first move is
    /// made.
    /// </summary>
    public float stopInputTime = 0.3f;

    private int blueprintAmount;

    public Text blueprintText;
    public Text previewTitle;
    public Text previewDescription;

    private Player player;
    private Vector3 moveVector;
    public int playerId; // The Rewired player id of this character

    public Animator dude;

    string soundSelect = "Play_fx_home_select";
    string soundConfirm = "Play_fx_home_confirm";
    string soundBack = "Play_fx_home_back";

    private void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);
    }

    // Use this for initialization
    void Start()
    {
        // Starting at stopInputTime is still below the 1.05 threshold used in Update, so a few
        // idle frames must pass before the first move is accepted.
        timeSinceLastInput = stopInputTime;

        selectedItem = 0;

        for (int i = 0; i < items.Length; i++)
        {
            // Slot of item i relative to the selection, wrapped into 0..items.Length-1. One add or
            // subtract is enough because i and selectedItem both stay in that range. For example,
            // with 6 items, selected 2 and i 0: -2 + 6 = 4.
            int idx = i - selectedItem;

            if (idx < 0)
                idx = idx + items.Length;

            if (idx > (items.Length - 1))
                idx = idx - items.Length;

            // Slots 0 to 3 start parked on the last target so that activateShop slides them in.
            // Items in higher slots start at their own slot.
            if (idx <= 3)
            {
                items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
            }
            else
            {
                items[i].GetComponent<RectTransform>().anchoredPosition = targets[idx].GetComponent<RectTransform>().anchoredPosition;
            }
            
            // Setting this item as the unselected one
            items[i].GetComponent<ShopItem_CS>().setNotSelected();
        }

        // Setting the title and description on top of the blue screen
        previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
        previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

        // Updating de ammount of blueprints
        blueprintAmount = GameController_CS.Instance.getBllueprints();
        blueprintText.text = "" + blueprintAmount;

        // Setting the first item as selected
        items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

        // Hidding the buy/cancel confirmation
        arrows.SetActive(false);

        confirming = false;

        confirmBuy.SetActive(false);
        confirmCancel.SetActive(false);

        dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
    }

    public void activateShop()
    {
        // Input stays ignored until the slide-in tweens have had time to finish.
        Invoke("setActivated", stopInputTime);

        for (int i = 0; i < items.Length; i++)
        {
            int idx = i - selectedItem;

            if (idx < 0)
                idx = idx + items.Length;

            if (idx > (items.Length - 1))
                idx = idx - items.Length;

            items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, stopInputTime).SetEase(Ease.OutCirc);

            
        }

        // The animator parameter is set from a later Invoke call rather than here.
        Invoke("activateAnimator", 0.0005f);

        selector.DOFade(1.0f, stopInputTime).SetEase(Ease.OutCirc);

        arrows.SetActive(true);
    }

    private void activateAnimator()
    {
        dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
    }

    private void setActivated()
    {
        shopActive = true;
    }

    /// <summary>
    /// Parks slots 0 to 3 again, the same way Start does, and fades the selector out.
    /// </summary>
    public void deactivateEpisodes()
    {
        shopActive = false;

        for (int i = 0; i < items.Length; i++)
        {
            int idx = i - selectedItem;

            if (idx < 0)
                idx = idx + items.Length;

            if (idx > (items.Length - 1))
                idx = idx - items.Length;

            if (idx <= 3)
            {
                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, stopInputTime).SetEase(Ease.OutCirc);
            }
            else
            {
                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, stopInputTime).SetEase(Ease.OutCirc);
            }
        }

        // Cancels a pending activation, so a quick close cannot be turned back on by the delayed
        // setActivated call.
        if (IsInvoking("setActivated"))
            CancelInvoke("setActivated");

        // Forces any running selector fade to finish first, so the fade-out starts from a known
        // alpha.
        DOTween.Complete(selector);

        selector.DOFade(0.0f, stopInputTime * 0.5f).SetEase(Ease.OutCirc);

        arrows.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        moveVector.x = player.GetAxis("Move Horizontal"); // get input by name or action id

        // The first press opens the confirmation with Buy showing. A second press only closes it
        // when Cancel is showing. With Buy showing, the second press changes nothing here.
        if (player.GetButtonDown("Jump") && shopActive)
        {
            if (!confirming)
            {
                confirmBuy.SetActive(true);
                confirming = true;

                SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
            }
            else
            {
                // Check wich option is selected (Accept or cancel)
                if (confirmCancel.activeSelf)
                {
                    confirmBuy.SetActive(false);
                    confirmCancel.SetActive(false);
                    confirming = false;

                    SoundManager_CS.Instance.UiSoundEvent(soundBack);
                }
            }

        }

        // Power1 always backs out of an open confirmation.
        if(player.GetButtonDown("Power1") && shopActive && confirming)
        {
            confirmBuy.SetActive(false);
            confirmCancel.SetActive(false);
            confirming = false;

            SoundManager_CS.Instance.UiSoundEvent(soundBack);
        }

        // Pressing left
        if (moveVector.x < -0.2f && shopActive)
        {
            // Direction pressed for the first time, after the input pause
            if (!buttonPressed && timeSinceLastInput >= stopInputTime * 1.05f)
            {
                // Normal movement in shop without the confirmation of exit
                if (!confirming)
                {
                    timeSinceLastInput = 0.0f;
                    buttonPressed = true;

                    // Every item in the "pool of episodes" is move one item to the left with the tween
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Stepping left shifts every slot up by one. The item that wraps to slot 0
                        // is snapped to the parking spot first, so it slides in instead of
                        // crossing the screen.
                        int idx = i - selectedItem + 1;

                        if (idx < 0)
                            idx = idx + items.Length;

                        if (idx > (items.Length - 1))
                            idx = idx - items.Length;

                        bool isWrappingItem = false;

                        if (idx == 0)
                            isWrappingItem = true;

                        if (isWrappingItem)
                        {
                            items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                        }

                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, stopInputTime).SetEase(Ease.OutCirc);

                        items[i].GetComponent<ShopItem_CS>().setNotSelected();
                    }

                    // The selected item is now the episode on the left
                    selectedItem -= 1;

                    // If we reach the end the selected becomes the last item on the list
                    if (selectedItem < 0)
                    {
                        selectedItem = items.Length - 1;
                    }

                    // Playing the 'select' sound
                    SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                    // Changing the selected item
                    previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
                    previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

                    // Setting this item as the current selected one
                    items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

                    // Changing animation if is selected
                    dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
                }
                else
                {
                    timeSinceLastInput = 0.0f;
                    buttonPressed = true;

                    // Toggling between the buy and cancel options
                    if (confirmBuy.activeSelf)
                    {
                        confirmBuy.SetActive(false);
                        confirmCancel.SetActive(true);
                    }
                    else
                    {
                        confirmBuy.SetActive(true);
                        confirmCancel.SetActive(false);
                    }
                }
            }
            else
            {
                // The button is being held, we start incrementing the time and moving every so often (Same as above)
                if (buttonPressed)
                {
                    timeElapsed += Time.deltaTime;

                    // The first few sec
                    if (!isShortMove)
                    {
                        if (timeElapsed > timeLapseMove * 1.05f)
                        {
                            // Normal movement in shop without the confirmation of exit
                            if (!confirming)
                            {
                                isShortMove = true;
                                timeElapsed = 0.0f;

                                // Every item in the "pool of episodes" is move one item to the left with the tween
                                for (int i = 0; i < items.Length; i++)
                                {
                                    int idx = i - selectedItem + 1;

                                    if (idx < 0)
                                        idx = idx + items.Length;

                                    if (idx > (items.Length - 1))
                                        idx = idx - items.Length;

                                    bool isWrappingItem = false;

                                    if (idx == 0)
                                        isWrappingItem = true;

                                    if (isWrappingItem)
                                    {
                                        items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                                    }

                                    // Repeat moves use the shorter tween, so each slide finishes
                                    // inside the 0.21 s repeat interval.
                                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.OutCirc);

                                    items[i].GetComponent<ShopItem_CS>().setNotSelected();
                                }

                                // The selected item is now the episode on the left
                                selectedItem -= 1;

                                // If we reach the end the selected becomes the last item on the list
                                if (selectedItem < 0)
                                {
                                    selectedItem = items.Length - 1;
                                }

                                // Playing the 'select' sound
                                SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                                // Changing the selected item
                                previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
                                previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

                                // Setting this item as the current selected one
                                items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

                                // Changing animation if is selected
                                dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
                            }
                            else
                            {
                                timeElapsed = 0.0f;
                                isShortMove = true;

                                // Toggling between the buy and cancel options
                                if (confirmBuy.activeSelf)
                                {
                                    confirmBuy.SetActive(false);
                                    confirmCancel.SetActive(true);
                                }
                                else
                                {
                                    confirmBuy.SetActive(true);
                                    confirmCancel.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The rest that is held
                        if (timeElapsed >= shortTimeLapseMove * 1.05f)
                        {
                            // Normal movement in shop without the confirmation of exit
                            if (!confirming)
                            {
                                timeElapsed = 0.0f;

                                // Every item in the "pool of episodes" is move one item to the left with the tween
                                for (int i = 0; i < items.Length; i++)
                                {
                                    int idx = i - selectedItem + 1;

                                    if (idx < 0)
                                        idx = idx + items.Length;

                                    if (idx > (items.Length - 1))
                                        idx = idx - items.Length;

                                    bool isWrappingItem = false;

                                    if (idx == 0)
                                        isWrappingItem = true;

                                    if (isWrappingItem)
                                    {
                                        items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                                    }

                                    items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.OutCirc);

                                    items[i].GetComponent<ShopItem_CS>().setNotSelected();
                                }

                                // The selected item is now the episode on the left
                                selectedItem -= 1;

                                // If we reach the end the selected becomes the last item on the list
                                if (selectedItem < 0)
                                {
                                    selectedItem = items.Length - 1;
                                }

                                // Playing the 'select' sound
                                SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                                // Changing the selected item
                                previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
                                previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

                                // Setting this item as the current selected one
                                items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

                                // Changing animation if is selected
                                dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
                            }
                            else
                            {
                                timeElapsed = 0.0f;

                                // Toggling between the buy and cancel options
                                if (confirmBuy.activeSelf)
                                {
                                    confirmBuy.SetActive(false);
                                    confirmCancel.SetActive(true);
                                }
                                else
                                {
                                    confirmBuy.SetActive(true);
                                    confirmCancel.SetActive(false);
                                }
                            }
                        }
                    }

                }
                else
                {
                    timeSinceLastInput += Time.deltaTime;
                }
            }
        }
        else if (moveVector.x > 0.2f && shopActive)
        {
            if (!buttonPressed && timeSinceLastInput >= stopInputTime * 1.05f)
            {
                // Normal movement in shop without the confirmation of exit
                if (!confirming)
                {
                    timeSinceLastInput = 0;
                    buttonPressed = true;

                    // Every item in the "pool of episodes" is move one item to the right with the tween
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Stepping right shifts every slot down by one. Only the item that wraps
                        // to the last slot gets the OnComplete callback, so EndRightMove runs once
                        // per step.
                        int idx = i - selectedItem - 1;

                        if (idx < 0)
                            idx = idx + items.Length;

                        if (idx > (items.Length - 1))
                            idx = idx - items.Length;

                        bool isWrappingItem = false;

                        if (idx == (items.Length - 1))
                            isWrappingItem = true;

                        if (isWrappingItem)
                        {
                            // The wrapping item slides off to the parking spot first. EndRightMove
                            // then moves it to its resting place.
                            items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, stopInputTime).SetEase(Ease.OutCirc).OnComplete(EndRightMove);
                        }
                        else
                        {
                            items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, stopInputTime).SetEase(Ease.OutCirc);
                        }

                        items[i].GetComponent<ShopItem_CS>().setNotSelected();
                    }

                    // The selected item is now the episode on the right
                    selectedItem += 1;

                    // If we reach the end the selected becomes the first item on the list
                    if (selectedItem >= items.Length)
                    {
                        selectedItem = 0;
                    }

                    // Playing the 'select' sound
                    SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                    // Changing the selected item
                    previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
                    previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

                    // Setting this item as the current selected one
                    items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

                    // Changing animation if is selected
                    dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
                }
                else
                {
                    timeSinceLastInput = 0.0f;
                    buttonPressed = true;

                    // Toggling between the buy and cancel options
                    if (confirmBuy.activeSelf)
                    {
                        confirmBuy.SetActive(false);
                        confirmCancel.SetActive(true);
                    }
                    else
                    {
                        confirmBuy.SetActive(true);
                        confirmCancel.SetActive(false);
                    }
                }
            }
            else
            {
                // The button is being held, we start incrementing the time and moving every so often (Same as above)

                if (buttonPressed)
                {
                    timeElapsed += Time.deltaTime;

                    if (!isShortMove)
                    {
                        if (timeElapsed > timeLapseMove * 1.05f)
                        {
                            // Normal movement in shop without the confirmation of exit
                            if (!confirming)
                            {
                                isShortMove = true;
                                timeElapsed = 0.0f;

                                // Every item in the "pool of episodes" is move one item to the right with the tween
                                for (int i = 0; i < items.Length; i++)
                                {
                                    int idx = i - selectedItem - 1;

                                    if (idx < 0)
                                        idx = idx + items.Length;

                                    if (idx > (items.Length - 1))
                                        idx = idx - items.Length;

                                    bool isWrappingItem = false;

                                    if (idx == (items.Length - 1))
                                        isWrappingItem = true;

                                    if (isWrappingItem)
                                    {
                                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, shortTimeLapseMove).SetEase(Ease.OutCirc).OnComplete(EndRightMove);
                                    }
                                    else
                                    {
                                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.OutCirc);
                                    }

                                    items[i].GetComponent<ShopItem_CS>().setNotSelected();

                                    Debug.Log("idx " + i + " going to " + idx);
                                }

                                // The selected item is now the episode on the right
                                selectedItem += 1;

                                // If we reach the end the selected becomes the first item on the list
                                if (selectedItem >= items.Length)
                                {
                                    selectedItem = 0;
                                }

                                // Playing the 'select' sound
                                SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                                // Changing the selected item
                                previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
                                previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

                                // Setting this item as the current selected one
                                items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

                                // Changing animation if is selected
                                dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
                            }
                            else
                            {
                                timeElapsed = 0.0f;
                                isShortMove = true;

                                // Toggling between the buy and cancel options
                                if (confirmBuy.activeSelf)
                                {
                                    confirmBuy.SetActive(false);
                                    confirmCancel.SetActive(true);
                                }
                                else
                                {
                                    confirmBuy.SetActive(true);
                                    confirmCancel.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (timeElapsed >= shortTimeLapseMove * 1.05f)
                        {
                            // Normal movement in shop without the confirmation of exit
                            if (!confirming)
                            {
                                timeElapsed = 0.0f;

                                // Every item in the "pool of episodes" is move one item to the right with the tween
                                for (int i = 0; i < items.Length; i++)
                                {
                                    int idx = i - selectedItem - 1;

                                    if (idx < 0)
                                        idx = idx + items.Length;

                                    if (idx > (items.Length - 1))
                                        idx = idx - items.Length;

                                    bool isWrappingItem = false;

                                    if (idx == (items.Length - 1))
                                        isWrappingItem = true;

                                    if (isWrappingItem)
                                    {
                                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, shortTimeLapseMove).SetEase(Ease.OutCirc).OnComplete(EndRightMove);
                                    }
                                    else
                                    {
                                        items[i].GetComponent<RectTransform>().DOAnchorPos(targets[idx].anchoredPosition, shortTimeLapseMove).SetEase(Ease.OutCirc);
                                    }

                                    items[i].GetComponent<ShopItem_CS>().setNotSelected();

                                    Debug.Log("idx " + i + " going to " + idx);
                                }

                                // The selected item is now the episode on the right
                                selectedItem += 1;

                                // If we reach the end the selected becomes the first item on the list
                                if (selectedItem >= items.Length)
                                {
                                    selectedItem = 0;
                                }

                                // Playing the 'select' sound
                                SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                                // Changing the selected item
                                previewTitle.text = items[selectedItem].GetComponent<ShopItem_CS>().title;
                                previewDescription.text = items[selectedItem].GetComponent<ShopItem_CS>().description;

                                // Setting this item as the current selected one
                                items[selectedItem].GetComponent<ShopItem_CS>().setSelected();

                                // Changing animation if is selected
                                dude.SetInteger("power", items[selectedItem].GetComponent<ShopItem_CS>().animNum);
                            }
                            else
                            {
                                timeElapsed = 0.0f;

                                // Toggling between the buy and cancel options
                                if (confirmBuy.activeSelf)
                                {
                                    confirmBuy.SetActive(false);
                                    confirmCancel.SetActive(true);
                                }
                                else
                                {
                                    confirmBuy.SetActive(true);
                                    confirmCancel.SetActive(false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    timeSinceLastInput += Time.deltaTime;
                }
            }
        }
        else
        {
            // Stationary

            // Direction is not pressed, reseting all variables and the timer
            buttonPressed = false;
            isShortMove = false;
            timeSinceLastInput += Time.deltaTime;
            timeElapsed = 0.0f;
        }
    }

    /// <summary>
    /// Runs when the right-wrap tween completes. Using the current selection, the item in the last
    /// slot is the one that just wrapped, and it is snapped to targets[Length - 2]. If the
    /// selection changes again before the tween ends, this reads the newer selection.
    /// </summary>
    public void EndRightMove()
    {
        for (int i = 0; i < items.Length; i++)
        {
            int idx = i - selectedItem;

            if (idx < 0)
                idx = idx + items.Length;

            if (idx > (items.Length - 1))
                idx = idx - items.Length;

            bool isWrappingItem = false;

            if (idx == (items.Length - 1))
                isWrappingItem = true;

            if (isWrappingItem)
            {
                items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 2].GetComponent<RectTransform>().anchoredPosition;
            }
        }
    }

    /// <summary>
    /// Lets other menu code know whether a buy/cancel prompt is open.
    /// </summary>
    public bool getConfirming()
    {
        return confirming;
    }
}
