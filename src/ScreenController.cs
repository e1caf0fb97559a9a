/*
 * Creates one hidden instance of each serialized screen prefab under this object when enabled,
 * keyed by prefab and by prefab name, then builds the widget bar and shows the initial screen.
 * Depending on the player profile and login state, it may then switch on to the slot machine or
 * login screen. Screens are chosen by prefab, name or component type, and each switch runs through
 * SelectScreenByLink. That method deactivates the old instance, activates the new one, sets each
 * widget from the screen's flags and records a back link. PopScreen follows those back links
 * without overwriting them.
 */
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class ScreenController : SingletonMonoBehaviour<ScreenController>
{
    [SerializeField]
    private IScreen _initialScreenPrefab;

    [SerializeField]
    private GameObject _widgetsPrefab;

    private WidgetDonut _widgetDonut;
    private WidgetScore _widgetScore;
    private WidgetBackButton _widgetBackButton;
    private WidgetQuest _widgetQuest;
    private WidgetPause _widgetPause;

    /// <summary>
    /// Holds the prefab of the shown screen, not its instance, and every lookup goes through
    /// _prefabToInstance; null means no screen has been shown yet.
    /// </summary>
    private IScreen _currentScreenPrefab;


    [SerializeField]
    private System.Collections.Generic.List<IScreen> _screens = new System.Collections.Generic.List<IScreen>();

    /// <summary>
    /// Filled in OnEnable: each serialized prefab maps to its own hidden clone, and each prefab
    /// name maps back to the prefab, so selecting by name or type ends at a prefab key.
    /// </summary>
    System.Collections.Generic.Dictionary<IScreen, IScreen> _prefabToInstance =
        new System.Collections.Generic.Dictionary<IScreen, IScreen>();
    System.Collections.Generic.Dictionary<string, IScreen> _nameToPrefab =
        new System.Collections.Generic.Dictionary<string, IScreen>();
    /// <summary>
    /// Maps a screen prefab to the prefab that was current when it was last opened with
    /// updateBackLink true; the initial screen maps to null.
    /// </summary>
    System.Collections.Generic.Dictionary<IScreen, IScreen> _backLinks =
        new System.Collections.Generic.Dictionary<IScreen, IScreen>();

    public IScreen currentScreen
    {
        get { return _currentScreenPrefab; }
    }

    /// <summary>
    /// Set on every real switch, pops included, so unlike the back links it remembers just the one
    /// screen shown before the current one.
    /// </summary>
    public IScreen prevScreen
    {
        get; private set;
    }

    public WidgetQuest widgetQuest
    {
        get { return _widgetQuest; }
    }

    public Vector3 widgetDonutScreenPosition
    {
        get
        {
            return _widgetDonut.ScreenPosition;
        }
    }

    public void SelectScreenByLink(IScreen screenPrefab, bool updateBackLink = true)
    {

        // Selecting the screen already shown does nothing, so widgets are not refreshed and its
        // back link keeps its older target; an unknown prefab throws KeyNotFoundException at the
        // instance lookup.
        if (_currentScreenPrefab != screenPrefab)
        {
            if (_currentScreenPrefab)
            {
                _prefabToInstance[_currentScreenPrefab].Deactivate();
            }
            prevScreen = _currentScreenPrefab;
            IScreen screen = _prefabToInstance[screenPrefab];

            screen.Activate();
            _widgetDonut.SetActive(screen.showWidgetGold);
            _widgetScore.SetActive(screen.showWidgetScore);
            _widgetBackButton.SetActive(screen.showBackButton);
            _widgetPause.SetActive(screen.showWidgetPause);

            // Written before _currentScreenPrefab changes so it records the screen being left;
            // PopScreen passes false, so going back does not overwrite the link it followed.
            if (updateBackLink)
            {
                _backLinks[screenPrefab] = _currentScreenPrefab;
            }
            _currentScreenPrefab = screenPrefab;
        }
    }

    public void SelectScreen(string screenName, bool updateBackLink = true)
    {
        SelectScreenByLink(_nameToPrefab[screenName], updateBackLink);
    }

    public void SelectScreen<T>(bool updateBackLink = true) where T : IScreen
    {
        // Searches the prefab keys and uses the T component on the prefab as the key, unlike
        // GetScreen, which searches the live instances.
        foreach (IScreen screen in _prefabToInstance.Keys)
        {
            T cast = screen.GetComponent<T>();

            if (cast)
            {
                SelectScreenByLink(cast, updateBackLink);
                return;
            }
        }
        Debug.LogError("Can't find screen for " + typeof(T));
    }

    /// <summary>
    /// Returns the T component on a screen instance, or null if no instance has one; instances
    /// exist only after OnEnable has run.
    /// </summary>
    public T GetScreen<T>() where T : Component
    {
        foreach (IScreen screen in _prefabToInstance.Values)
        {
            T cast = screen.GetComponent<T>();

            if (cast)
            {
                return cast;
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing where the back link is null, as on the initial screen. Throws
    /// KeyNotFoundException if the current screen was only ever reached with updateBackLink false.
    /// </summary>
    public void PopScreen()
    {
        IScreen backScreenPrefab = _backLinks[_currentScreenPrefab];
        if (backScreenPrefab)
        {
            instance.SelectScreenByLink(backScreenPrefab, false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // A duplicate prefab or two prefabs with the same name make Add throw here; names come
        // from the prefabs because clones get a (Clone) suffix.
        foreach (IScreen screenPrefab in _screens)
        {
            IScreen screenInstance = Instantiate(screenPrefab);
            screenInstance.gameObject.SetActive(false);
            screenInstance.transform.parent = transform;
            _prefabToInstance.Add(screenPrefab, screenInstance);
            _nameToPrefab.Add(screenPrefab.name, screenPrefab);
        }

        // initialize widgets
        GameObject widgets = Instantiate(_widgetsPrefab);
        widgets.transform.parent = transform;

        // Each widget starts hidden, and SelectScreenByLink turns each one on or off per screen,
        // except the quest widget, which is switched on below and not touched by screen changes.
        _widgetDonut = ExtractWidget<WidgetDonut>(widgets);
        _widgetScore = ExtractWidget<WidgetScore>(widgets);
        _widgetBackButton = ExtractWidget<WidgetBackButton>(widgets);
        _widgetQuest = ExtractWidget<WidgetQuest>(widgets);
        _widgetPause = ExtractWidget<WidgetPause>(widgets);
        _widgetQuest.gameObject.SetActive(true);

        // Must follow the widget setup, because SelectScreenByLink writes to each widget field.
        SelectScreenByLink(_initialScreenPrefab);

        // With no car selected, donuts are topped up to at least the prize price (500), e.g. 120
        // becomes 500 while 800 stays 800, before the slot machine opens.
        if (PlayerProfile.instance.SelectedCar == null)
        {
            int donuts = PlayerProfile.instance.Donuts;
            PlayerProfile.instance.ChangeDonuts(Mathf.Max(0, PlayerPrize.PrizePrice - donuts), true);
            SelectScreen<SlotMachineScreen>();

        }
        // Runs after the slot machine check, so with no car and no login the login screen is
        // shown, its back link is the slot machine screen, and that screen's back link is the
        // initial screen.
        if (!VkApi.VkApiInstance.IsUserLoggedIn)
        {
            SelectScreen<AccountLogInScreen>();
        }
    }

    /// <summary>
    /// GetComponentInChildren without includeInactive finds components on active objects only and
    /// returns null otherwise, which the check below allows.
    /// </summary>
    private static T ExtractWidget<T>(GameObject root) where T : MonoBehaviour
    {
        T widget = root.GetComponentInChildren<T>();

        if (widget != null)
        {
            widget.gameObject.SetActive(false);
        }

        return widget;
    }

    public void EnableBackButtonInput(bool state)
    {
        _widgetBackButton.enableInput = state;
    }

    public void HideBackButton()
    {
        _widgetBackButton.gameObject.SetActive(false);
    }

    public void ShowBackButton()
    {
        if (_widgetBackButton)
        {
            _widgetBackButton.gameObject.SetActive(true);
        }
    }
}
