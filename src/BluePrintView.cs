/*
 * Shows one blueprint's state on a card: the old or new picture, masks and new-part labels for
 * found parts, the grid overlay, and whichever of the claim, assemble or pay buttons applies. Set
 * binds a blueprint and wires its events and the buttons to it. Every state event re-runs update,
 * which rebuilds the whole card from the blueprint's flags. While assembling, a coroutine
 * refreshes the countdown, slider and grid fade every half second, then calls update when assembly
 * ends. OnEnable and OnDisable re-wire and drop the handlers, so the card refreshes when it is
 * shown again.
 */
using System.Collections;
using System.Linq;
using System.Text;
using DG.Tweening;
using Teldator.Config;
using ElleLin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Animator))]
public class BluePrintView : MonoBehaviour
{
    [SerializeField] private Image oldImage;
    [SerializeField] private Image newImage;
    [SerializeField] private Image[] maskImages;
    [SerializeField] private Image[] partImages;
    [SerializeField] private Transform[] newTexts;
    [SerializeField] private Image gridImage;
    [SerializeField] private DoozyUIAnimatedButton claimButton;
    [SerializeField] private DoozyUIAnimatedButton assembleButton;
    [SerializeField] private DoozyUIAnimatedButton payButton;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private Transform timer;
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI infoText;
    [SerializeField] private Sprite[] oldSprites;
    [SerializeField] private Sprite[] newSprites;
    [SerializeField] private BlueprintRewardAnimation rewardAnimation;

    private IEnumerator tickRoutine;
    private TimeFormattingService timeFormattingService;
    private PopupHandler popupHandler;
    private PopupCreationService popupCreationService;
    private ProducerBluePrintService producerBluePrintService;
    private CurrencyFormattingService currencyFormattingService;

    private BluePrint bluePrint;

    [Inject]
    public void Construct(TimeFormattingService timeFormattingService, PopupHandler popupHandler, PopupCreationService popupCreationService, ProducerBluePrintService producerBluePrintService, CurrencyFormattingService currencyFormattingService)
    {
        this.timeFormattingService = timeFormattingService;
        this.popupHandler = popupHandler;
        this.popupCreationService = popupCreationService;
        this.producerBluePrintService = producerBluePrintService;
        this.currencyFormattingService = currencyFormattingService;
    }

    private void playRewardAnimation(BluePrint bluePrint) => rewardAnimation.PlayForBluePrint(bluePrint);

    /// <summary>
    /// attachBluePrint and detachBluePrint add and remove the same set of handlers, and both ignore
    /// null so they can run before any blueprint is bound.
    /// </summary>
    private void attachBluePrint(BluePrint bluePrint)
    {
        if (bluePrint == null) return;
        bluePrint.OnClaim += update;
        bluePrint.OnClaim += playRewardAnimation;
        bluePrint.OnComplete += update;
        bluePrint.OnUnlock += update;
        bluePrint.OnAssemble += update;
        bluePrint.OnFinish += update;
    }
    private void detachBluePrint(BluePrint bluePrint)
    {
        if (bluePrint == null) return;
        bluePrint.OnClaim -= update;
        bluePrint.OnClaim -= playRewardAnimation;
        bluePrint.OnComplete -= update;
        bluePrint.OnUnlock -= update;
        bluePrint.OnAssemble -= update;
        bluePrint.OnFinish -= update;
    }

    public void Set(BluePrint bluePrint)
    {
        // Handlers move from the previous blueprint to the new one, so events from an unbound
        // blueprint no longer redraw this card.
        detachBluePrint(this.bluePrint);
        this.bluePrint = bluePrint;
        attachBluePrint(this.bluePrint);

        // Config.Sprite indexes both sprite arrays, so the arrays must be kept in matching order;
        // each part image also gets the old sprite.
        oldImage.sprite = oldSprites[bluePrint.Config.Sprite];
        newImage.sprite = newSprites[bluePrint.Config.Sprite];

        foreach (Image partImage in partImages)
        {
            partImage.sprite = oldSprites[bluePrint.Config.Sprite];
        }

        claimButton.OnClick += bluePrint.Claim;
        assembleButton.OnClick += bluePrint.Assemble;
        // The pay button opens a confirmation popup rather than finishing directly; that popup
        // runs Finish only after a successful purchase.
        payButton.OnClick += () => { finishBlueprintAssembly(bluePrint); };

        nameText.text = Localizer.Instance.Localize(bluePrint.Config.Id);

        update(bluePrint);
    }

    private void finishBlueprintAssembly(BluePrint bluePrint)
    {
        popupHandler.RequestDisplayPopup(popupCreationService.CreateFinishBlueprintAssemblyPopup(bluePrint, b => b.Finish()));
    }

    private string getInfoText(BluePrint bluePrint)
    {
        StringBuilder message = new StringBuilder();
        int upgradeLevel = producerBluePrintService.GetVisualUpgradeLevel(bluePrint);
        float producerBoost = bluePrint.Config.ProducerBoost;
        message.AppendLine(string.Format(Localizer.Instance.Localize("blueprints.bonus"),upgradeLevel.ToString(), currencyFormattingService.FormatAsInt(producerBoost).FormattedNumberString));

        return message.ToString();
    }

    /// <summary>
    /// Adapter for events whose handlers also receive a part index; the index is ignored because
    /// the whole card is redrawn.
    /// </summary>
    private void update(BluePrint bluePrint, int part) => update(bluePrint);

    private void update(BluePrint bluePrint)
    {
        // Stops any running countdown first, so only one tick coroutine exists and a change away
        // from assembling halts it.
        StopAllCoroutines();
        tickRoutine = null;
        if (bluePrint == null) return;

        bool isEmpty = bluePrint.IsEmpty;
        bool isComplete = bluePrint.IsComplete;
        bool isAssembling = bluePrint.IsAssembling;
        bool isAssembled = bluePrint.IsAssembled;
        bool isClaimed = bluePrint.IsClaimed;

        // Example: complete, unclaimed and neither assembling nor assembled shows only the
        // assemble button. While assembling it shows the pay button and timer; once assembled, the
        // claim button; after claiming, the new image with no grid or masks.
        bool canAssemble = isComplete && !isAssembled && !isAssembling && !isClaimed;
        bool canClaim = isComplete && isAssembled && !isClaimed;
        bool showPayButton = isComplete && isAssembling && !isClaimed;
        bool showOldImage = !isComplete && !isAssembled && !isClaimed;
        bool showNewImage = isComplete && isAssembled && isClaimed;
        bool showGrid = !isAssembled && !isClaimed;
        bool showMask = !isClaimed;

        // All masks and labels are hidden first, then only found parts get a mask and, if marked
        // new, a label; part indices must fit both arrays.
        newTexts.ToList().ForEach(i => i.gameObject.SetActive(false));
        maskImages.ToList().ForEach(i => i.gameObject.SetActive(false));

        if (showMask)
        {
            bluePrint.FoundParts.ToList().ForEach(p =>
            {
                maskImages[p].gameObject.SetActive(true);
                newTexts[p].gameObject.SetActive(bluePrint.IsNewPart(p));
            });
        }

        oldImage.gameObject.SetActive(showOldImage);
        newImage.gameObject.SetActive(showNewImage);
        gridImage.gameObject.SetActive(showGrid);
        claimButton.gameObject.SetActive(canClaim);
        assembleButton.gameObject.SetActive(canAssemble);
        payButton.gameObject.SetActive(showPayButton);

        timer.gameObject.SetActive(showPayButton);

        if (showPayButton)
        {
            Debug.Log("Start Tick Coroutine " + bluePrint.Config.Id);
            tickRoutine = tickTimer(bluePrint);
            StartCoroutine(tickRoutine);
        }

        infoText.text = getInfoText(bluePrint);
    }

    private void OnEnable()
    {
        // Detaching before attaching avoids doubled handlers when Set already attached them while
        // the object was active.
        detachBluePrint(bluePrint);
        attachBluePrint(bluePrint);
        update(bluePrint);
    }

    private void OnDisable()
    {
        detachBluePrint(bluePrint);
    }

    private IEnumerator tickTimer(BluePrint bluePrint)
    {
        while (bluePrint.IsAssembling)
        {
            timerText.text = timeFormattingService.FormatTime(bluePrint.RemainingAssembleDuration, true);

            // Example: TimeToAssemble 600 with 150 seconds left gives progress 0.75, so the grid
            // alpha becomes 63 after the byte cast truncates 63.75.
            float progress = 1f - (float)bluePrint.RemainingAssembleDuration.TotalSeconds / bluePrint.Config.TimeToAssemble;
            slider.value = progress;

            Color32 color = gridImage.color;
            color.a = (byte)((1f - progress) * 255f);
            gridImage.color = color;

            yield return new WaitForSeconds(.5f);
        }
        // Redraws once assembly has ended, which hides the pay button and timer and can show the
        // claim button.
        update(bluePrint);
    }

    public void Turn()
    {
        Animator anim = GetComponent<Animator>();
        // Flips the ShowBack parameter on each call, toggling the animator between its two states.
        anim.SetBool("ShowBack", !anim.GetBool("ShowBack"));
    }
}
