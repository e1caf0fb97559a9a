/*
 * Shows a prompt to log in to VK and closes itself when the player picks "later" or when the VK
 * API reports a logged-in user. The buttons are wired once in Start, while the login and logout
 * subscription exists only between OnEnable and OnDisable.
 */
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class AccountLogInScreen : IScreen
{
		[SerializeField]
		private UIButton loginBtn;
		[SerializeField]
		private UIButton laterBtn;

		void Start ()
		{
				loginBtn.onClick.Add (new EventDelegate (OnButtonLoginClick));
				laterBtn.onClick.Add (new EventDelegate (OnButtonLaterClick));
		}

		void OnEnable ()
		{
				VkApi.VkApiInstance.LoggedIn += OnVkStatusChanged;
				VkApi.VkApiInstance.LoggedOut += OnVkStatusChanged;
		}

		void OnVkStatusChanged ()
		{
				// Both events come here, so a logout leaves the screen open and only a logged-in
				// state pops it.
				if (VkApi.VkApiInstance.IsUserLoggedIn) {
						NavigateFrom ();
				}
		}

		public void OnButtonLaterClick ()
		{
				VkHelper.IncAttemptLoginScreenShow ();

				NavigateFrom ();
		}

		public void OnButtonLoginClick ()
		{
				VkApi.VkApiInstance.Login ();
		}

		void NavigateFrom ()
		{
				ScreenController.instance.PopScreen ();
		}

		void OnDisable ()
		{
				VkApi.VkApiInstance.LoggedIn -= OnVkStatusChanged;
				VkApi.VkApiInstance.LoggedOut -= OnVkStatusChanged;
		}
}
