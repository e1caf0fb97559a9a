/*
 * Runs the prize slot machine screen. Two button pairs share one handler each: "again" spends
 * donuts to open a car, and "next" selects the newest unlocked car and goes back. An opened car is
 * rendered into a texture through a slot machine car camera, its title is shown, and the animator
 * plays. Repaint then shows the again button or its lock, depending on whether enough donuts
 * remain.
 */
using UnityEngine;

public class SlotMachineScreen : IScreen
{
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private UIButton NextButton;

    [SerializeField] 
    private UIButton BackButton;

    [SerializeField]
    private UIButton AgainButton;

    [SerializeField]
    private UIButton AgainBigButton;

    [SerializeField]
    private UIButton NextBigButton;
    
    [SerializeField, Space(5)]
    private GameObject AgainLock;

    [SerializeField]
    private UILabel carNameTxt;

    [SerializeField]
    private UITexture carTexture;

	private bool _inited;
	
    private CarCameraUI carCameraUI
    {
        get { return CarCameraUIHolder.Get(CarCameraUI.ScreenType.SlotMachine); }
    }

    void Awake()
    {
        AgainButton.onClick.Add(new EventDelegate(OnAgainButtonClick));
        AgainBigButton.onClick.Add(new EventDelegate(OnAgainButtonClick));

        NextButton.onClick.Add(new EventDelegate(OnNextButtonClick));
        NextBigButton.onClick.Add(new EventDelegate(OnNextButtonClick));

        BackButton.onClick.Add(new EventDelegate(BackScreen));
    }

	/// <summary>
	/// OnEnable runs before Start on first activation, so _inited skips that first repaint and
	/// Start does it; later activations repaint in OnEnable.
	/// </summary>
	void Start()
	{
		_inited = true;
		Repaint();
	}
	
    private void OnNextButtonClick()
    {
        PlayerProfile.instance.SelectLastUnlockedCar(true);

        // A game still in its Prepare state is restarted so that it uses the newly selected car.
        if (GamePlay.state == GamePlay.State.Prepare)
        {
            GamePlay.instance.Restart();
        }

        BackScreen();
    }

    private void BackScreen()
    {
        ScreenController.instance.PopScreen();
    }

    private void OnAgainButtonClick()
    {
        // An empty name means no car was opened, and the screen is left unchanged.
        var carName = PlayerPrize.OpenCarForDonuts();

        if (!string.IsNullOrEmpty(carName))
        {
            carCameraUI.Enable();
            // The camera is enabled only for this render, which is sized to match the UITexture.
            carTexture.mainTexture = carCameraUI.RenderCarToTexture(carName, carTexture.width, carTexture.height);
           	carCameraUI.Disable();

            carNameTxt.text = PlayerCarLibrary.instance.GetTitle(carName);

            _animator.SetTrigger("action");
            Repaint();
        }
    }

    void OnEnable()
    {
		if (_inited)
		{
			Repaint();
		}
    }
	
    private void Repaint()
    {
        if (carCameraUI != null)
            carCameraUI.Disable();

        AgainButton.gameObject.SetActive(PlayerPrize.isEnoughDonuts);
        AgainLock.SetActive(!PlayerPrize.isEnoughDonuts);
    }

}
