/*
 * Fills the end-of-round screen: the score and best score, up to three stacked info labels, and
 * one universal button bound to the highest-priority ResultScreenButton that is enabled. Awake
 * indexes the buttons by type and records the three label slot positions. Update then runs every
 * frame, placing the active labels into those slots in order and refreshing the universal button
 * and the position animator. OnEnable calls Update at once, so the first frame shown is already
 * laid out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ResultScreen : IScreen
{
    [SerializeField]
    private UILabel scoreTxt;
    [SerializeField]
    private FormatLabel topScoreTxt;

    [Space(10)]
    [SerializeField]
    private Animator labelsAnimator;
    [SerializeField]
    private GameObject freeGiftTimerGroup;
    [SerializeField]
    private GameObject collectDotunsGroup;
    [SerializeField]
    private GameObject earnDotunsGroup;

    [Space(10)]
    [SerializeField]
    private Animator positonResultAnimator;
    [SerializeField]
    private UIButton universalBtn;
    [SerializeField]
    private UIButton restartBtn;
    [SerializeField]
    private List<ResultScreenButton> buttons = new List<ResultScreenButton>();
    private Dictionary<ResultScreenButton.ButtonType, ResultScreenButton> buttonsDict = new Dictionary<ResultScreenButton.ButtonType, ResultScreenButton>();
    private List<Vector3> localLabelPositions = new List<Vector3>();


    void Awake()
    {
        restartBtn.onClick.Add(new EventDelegate(delegate ()
        {
            // The restart waits 0.3 seconds before switching to MainAndRestart, which restarts
            // play and shows the main screen.
            StartCoroutine(WaitAndRestart());
        }));
        universalBtn.onClick.Add(new EventDelegate(UniversalButtonClick));
        foreach (var item in buttons)
        {
            // Dictionary.Add throws if two listed buttons share a type, so each type may appear
            // only once in the list.
            buttonsDict.Add(item.type, item);
        }

        // Slot order is the order of the labels in the scene, and the first active label always
        // takes the first slot.
        localLabelPositions.Add(freeGiftTimerGroup.transform.localPosition);
        localLabelPositions.Add(collectDotunsGroup.transform.localPosition);
        localLabelPositions.Add(earnDotunsGroup.transform.localPosition);
    }

    IEnumerator WaitAndRestart()
    {
        yield return new WaitForSeconds(0.3f);
        ScreenButton.SetScreen(ScreenType.MainAndRestart);
    }

    void OnEnable()
    {
        int score = GamePlay.score;
        bool isRecord = GamePlay.isBestResult;
        if (isRecord)
        {
            sound.PlaySound(SoundEffect.MenuNewBestAppear);
            sound.PlaySound(SoundEffect.MenuClickShare);
        }
        scoreTxt.text = score.ToString();
        topScoreTxt.text = PlayerProfile.instance.TopScore.ToString();
        Update();
    }

    private ResultScreenButton GetCurrentUniversalButton()
    {
        // Types are walked in enum order from None up to Last, so a lower value wins. For example,
        // with EarnVideo disabled and FreeGiftEnable enabled, FreeGiftEnable is returned. The
        // result is null when no button is enabled.
        for (ResultScreenButton.ButtonType buttonType = ResultScreenButton.ButtonType.None; buttonType < ResultScreenButton.ButtonType.Last; buttonType++)
        {
            if (buttonsDict.ContainsKey(buttonType))
            {
                var button = buttonsDict[buttonType];
                if (button.isEnable) return button;
            }
        }
        return null;
    }

    private void UniversalButtonUpdate()
    {
        var current = GetCurrentUniversalButton();

        var newActive = current != null;
        universalBtn.gameObject.SetActive(newActive);

        if (newActive != positonResultAnimator.GetBool("ButtonOn"))
        {
            positonResultAnimator.SetBool("ButtonOn", newActive);
            // Advancing the animator by 100 seconds in one call lets it reach the new ButtonOn
            // state at once instead of over the next frames.
            positonResultAnimator.Update(100);
        }

        foreach (var item in buttons)
        {
            var isCurrent = item == current;
            item.SetActive(isCurrent);
        }
    }

    private void UniversalButtonClick()
    {
        var current = GetCurrentUniversalButton();
        if (current) current.NotificationOnClick();
    }

    private void Update()
    {
        // This counts the active labels and is also the index of the next free slot. For example,
        // with the free gift timer hidden and the other two labels shown, the donut label moves to
        // slot 0 and the video label to slot 1, giving labelsNum 2.
        int itemIndex = 0;

        bool isFreeGiftTimerActive = PlayerFreeGift.instance && !PlayerFreeGift.instance.isEnableGift;
        freeGiftTimerGroup.SetActive(isFreeGiftTimerActive);
        if (isFreeGiftTimerActive)
        {
            freeGiftTimerGroup.transform.localPosition = localLabelPositions[itemIndex];
            itemIndex++;
            freeGiftTimerGroup.GetComponentInChildren<FormatLabel>().text = PlayerFreeGift.instance.ToStringTimer();
        }

        bool isCollectDotunsActive = PlayerPrize.donutsNeededForPrize > 0;
        collectDotunsGroup.SetActive(isCollectDotunsActive);
        if (isCollectDotunsActive)
        {
            collectDotunsGroup.transform.localPosition = localLabelPositions[itemIndex];
            itemIndex++;
            collectDotunsGroup.GetComponentInChildren<FormatLabel>().text = PlayerPrize.donutsNeededForPrize.ToString();
        }

        bool isEarnDotunsActive = PlayerRewardVideo.instance && !PlayerRewardVideo.instance.isEnableGift;
        earnDotunsGroup.SetActive(isEarnDotunsActive);
        if (isEarnDotunsActive)
        {
            earnDotunsGroup.transform.localPosition = localLabelPositions[itemIndex];
            itemIndex++;
            earnDotunsGroup.GetComponentInChildren<FormatLabel>().text = PlayerRewardVideo.instance.ToStringTimer();
        }

        labelsAnimator.SetInteger("labelsNum", itemIndex);

        UniversalButtonUpdate();
    }
}
