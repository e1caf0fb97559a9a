using UnityEngine;

/// <summary>
/// One quest at a time: drive questKm kilometres over any number of runs, each finished run adding
/// its score in metres. The reward is claimable once the distance is reached; claiming starts the
/// timer and moves on to the next quest, which counts runs only after the timer has run out. The
/// quest number and metres are kept in the store under keyPrefix + "Index" and + "Metres".
/// </summary>
public class PlayerQuestController : PlayerTimerGift<PlayerQuestController>
{
    /// <summary>
    /// Distance of each quest in turn; the last one repeats.
    /// </summary>
    [SerializeField]
    private int[] _questKm = { 1, 2, 3, 5, 10 };

    private bool _wasPlaying;
    private int _runScore;

    private int questIndex
    {
        get { return CachedKeyValueStorage.GetInt(keyPrefix + "Index"); }
        set { CachedKeyValueStorage.SetInt(keyPrefix + "Index", value); }
    }

    private int metres
    {
        get { return CachedKeyValueStorage.GetInt(keyPrefix + "Metres"); }
        set { CachedKeyValueStorage.SetInt(keyPrefix + "Metres", value); }
    }

    public int questKm
    {
        get { return _questKm[Mathf.Min(questIndex, _questKm.Length - 1)]; }
    }

    private bool isComplete
    {
        get { return metres >= questKm * 1000; }
    }

    public override bool isEnableGift
    {
        get { return isTimerRunOut && isComplete; }
    }

    public override void OnStartTimer()
    {
        base.OnStartTimer();
        questIndex++;
        metres = 0;
        CachedKeyValueStorage.Flush();
    }

    /// <summary>
    /// A run's distance counts once GamePlay leaves PlayingGame (the crash), when its score stops
    /// growing; the best score seen counts, as a restart clears the score in the same frame.
    /// </summary>
    private void Update()
    {
        bool playing = GamePlay.state == GamePlay.State.PlayingGame;
        int score = GamePlay.score;
        if (playing)
        {
            _runScore = Mathf.Max(_runScore, score);
        }
        else if (_wasPlaying)
        {
            AddRun(Mathf.Max(_runScore, score));
            _runScore = 0;
        }
        _wasPlaying = playing;
        ShowWidget();
    }

    private void AddRun(int runMetres)
    {
        if (isTimerRunOut && !isComplete)
        {
            metres = Mathf.Min(metres + runMetres, questKm * 1000);
        }
    }

    /// <summary>
    /// Shown on screens with showQuestInfo: Progress ("Drive 5 km 3/5"), Complete while the reward
    /// is claimable, Timer until the next quest.
    /// </summary>
    private void ShowWidget()
    {
        ScreenController controller = ScreenController.instance;
        if (controller == null || controller.widgetQuest == null)
        {
            return;
        }
        WidgetQuest widget = controller.widgetQuest;
        if (controller.currentScreen == null || !controller.currentScreen.showQuestInfo)
        {
            widget.Hide();
        }
        else if (!isTimerRunOut)
        {
            widget.Show(WidgetQuestItem.State.Timer, ToStringTimer(), "Next quest in");
        }
        else
        {
            string progress = string.Format("{0}/{1}", metres / 1000, questKm);
            string description = string.Format("Drive {0} km", questKm);
            widget.Show(isComplete ? WidgetQuestItem.State.Complete : WidgetQuestItem.State.Progress, progress, description);
        }
    }
}
