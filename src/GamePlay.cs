using UnityEngine;

/// <summary>
/// Runs the game: the car cruises behind the menu (Prepare), a tap starts the run, the score is the
/// distance driven, and the run ends once the crashed car has stopped.
/// </summary>
public class GamePlay : SingletonMonoBehaviour<GamePlay>
{
    public enum State
    {
        Prepare,
        PlayingGame,
        PlayingTrafficAccidentEffect,
        /// <summary>
        /// Read by Traffic; GamePlay itself never enters it (the brake penalty only spawns a car).
        /// </summary>
        Penalty
    }

    public static State state { get; private set; }
    /// <summary>
    /// Null while no car is chosen.
    /// </summary>
    public static PlayerCar playerCar { get; private set; }
    public static PlayerCamera playerCamera { get; private set; }
    /// <summary>
    /// Seconds played in this run, pauses excluded.
    /// </summary>
    public static float progress { get; private set; }
    /// <summary>
    /// Whole metres driven since the tap to play.
    /// </summary>
    public static int score { get; private set; }
    public static bool isBestResult { get; private set; }
    public static bool isPaused { get; set; }

    /// <summary>
    /// Scales car velocities: 0 holds every car still while paused.
    /// </summary>
    public static float speedFactor
    {
        get { return isPaused ? 0f : 1f; }
    }

    public int brakesPenaltyOnCount = 3;
    public float brakesPenaltyTimeout = 2.0f;

    /// <summary>
    /// Given to TrafficGenerator at the tap; its Reset zeroes the density, so nothing spawns behind
    /// the menu.
    /// </summary>
    [SerializeField] private float _trafficDensity = 1.0f;
    [SerializeField] private float _laneSwitchProbability = 0.25f;
    /// <summary>
    /// Grace given to a new car. Its timer only runs while playing, so it shields the car
    /// cruising behind the menu (where slalom blocks still spawn) and the first seconds of the run.
    /// </summary>
    [SerializeField] private float _startInvulnerability = 3.0f;

    private float _startDistance;
    private bool _runEnded;
    private bool _donutStretch;

    void Awake()
    {
        // Statics outlive a scene, so a new one starts without the old run.
        playerCar = null;
        ClearRun();
    }

    void Start()
    {
        Restart();
    }

    /// <summary>
    /// A new run in Prepare with the selected car and the world reset around it.
    /// </summary>
    public void Restart()
    {
        ClearRun();
        // First, so pooled lights, sparks and pickups leave the old cars before those go.
        if (GameObjectPool.instance != null)
        {
            GameObjectPool.instance.DeactivateAll();
        }
        if (playerCar != null)
        {
            playerCar.siren = false;
            DestroyImmediate(playerCar.gameObject);
        }
        if (SoundManager.instance != null)
        {
            SoundManager.instance.Reset();
        }

        string carName = PlayerProfile.instance.SelectedCar;
        playerCar = string.IsNullOrEmpty(carName) ? null : PlayerCarLibrary.instance.CreateCar(carName);
        if (playerCar != null)
        {
            playerCar.SetInvulnarability(_startInvulnerability);
        }

        // Before the generators, which stream around the camera.
        playerCamera = FindObjectOfType<PlayerCamera>();
        if (playerCamera != null)
        {
            playerCamera.Reset();
        }

        if (Road.instance != null) Road.instance.Reset();
        if (TrafficGenerator.instance != null) TrafficGenerator.instance.Reset();
        if (OpponentGenerator.instance != null) OpponentGenerator.instance.Reset();
        if (LampPostGenerator.instance != null) LampPostGenerator.instance.Reset();
        if (StaticSceneGenerator.instance != null) StaticSceneGenerator.instance.Reset();
    }

    public void NotifyUserTapToPlay()
    {
        if (state != State.Prepare || playerCar == null)
        {
            return;
        }
        state = State.PlayingGame;
        _startDistance = playerCar.transform.position.z;
        TrafficGenerator.instance.TrafficDensity = _trafficDensity;
        TrafficGenerator.instance.LaneSwitchProbability = _laneSwitchProbability;
        ScreenController.instance.SelectScreen<GameplayScreen>();
    }

    void Update()
    {
        if (state == State.PlayingGame && !isPaused && playerCar != null)
        {
            progress += Time.deltaTime;
            score = Mathf.Max(score, Mathf.FloorToInt(playerCar.transform.position.z - _startDistance));
        }

        // A donut stretch is announced once, when DonutGenerator starts it.
        bool donutStretch = DonutGenerator.instance != null && DonutGenerator.instance.working;
        if (donutStretch && !_donutStretch && state == State.PlayingGame)
        {
            PlaySfx(SoundEffect.GameDonutAppear);
        }
        _donutStretch = donutStretch;
    }

    /// <summary>
    /// Lane changes need nothing from the run; PlayerCar plays their sound.
    /// </summary>
    public void NotifyMoveSides()
    {
    }

    /// <summary>
    /// Hp, grace period and hit sounds are PlayerCar's; the run goes on until an accident.
    /// </summary>
    public void NotifyPlayerDamage()
    {
    }

    public void NotifyHitEnemy()
    {
        PlaySfx(SoundEffect.PlayerCarHitEnemy);
    }

    public void NotifyTrafficAccident()
    {
        if (state == State.PlayingGame)
        {
            state = State.PlayingTrafficAccidentEffect;
        }
    }

    /// <summary>
    /// Called every frame once the crashed car has stopped; only the first call ends the run.
    /// </summary>
    public void NotifyCarStopped()
    {
        if (state != State.PlayingTrafficAccidentEffect || _runEnded)
        {
            return;
        }
        _runEnded = true;

        isBestResult = score > PlayerProfile.instance.TopScore;
        if (isBestResult)
        {
            PlayerProfile.instance.TopScore = score;
        }
        StartCoroutine(VkHelper.TrySubmitScore(score));
        PlaySfx(SoundEffect.GameEnd);

        // BestScreen's next button leads on to the result screen.
        if (isBestResult)
        {
            ScreenController.instance.SelectScreen<BestScreen>();
        }
        else
        {
            ScreenController.instance.SelectScreen<ResultScreen>();
        }
    }

    private void ClearRun()
    {
        state = State.Prepare;
        isPaused = false;
        isBestResult = false;
        score = 0;
        progress = 0f;
        _runEnded = false;
    }

    private static void PlaySfx(SoundEffect effect)
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.PlaySfx2D(effect);
        }
    }
}
