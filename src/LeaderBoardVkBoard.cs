/*
 * Loads the VK user list and then the app leaderboard, in that order, and pushes the results into
 * the user-stats row and the names list. Loading restarts LoadingAsync and flips the two
 * switch-button animators. Callers poll IsLoading and Error. Error stays null on success;
 * otherwise it holds the message of the first loader that failed, and that failure ends the run.
 */
using System.Collections;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class LeaderBoardVkBoard : MonoBehaviour
{
    private const string AnimatorButtonOnKey = "ButtonOn";

    private VkUsersLoader usersLoader;
    private VkAppLeaderboardLoader appLeaderboardLoader;

    [SerializeField]
    private LeaderBoardListNames usersList;

    [SerializeField]
    private LeaderBoardUserStats userStats;

    [SerializeField]
    private VkLeaderBoardType leaderBoardType;

    [SerializeField]
    private Animator animatorLeaderboardFriendsSwitchButton;

    [SerializeField]
    private Animator animatorLeaderboardGlobalSwitchButton;

    private bool _isLoading;
    private string _error;
    private Coroutine _loadingAsyncRoutine;

    public bool IsLoading { get { return _isLoading; } }
    public string Error { get { return _error; } }

    public IEnumerator LoadingAsync(bool isGlobal)
    {
        // Both views stay hidden for the whole load and are reactivated only in SetToUi.
        _isLoading = true;
        _error = null;
        userStats.gameObject.SetActive(false);
        usersList.gameObject.SetActive(false);

        //Load vk users
        usersLoader = new VkUsersLoader();
        yield return usersLoader.Load(null);

        // A user-load error stops the run before the leaderboard is requested.
        if (!string.IsNullOrEmpty(usersLoader.Error))
        {
            _error = usersLoader.Error;
            _isLoading = false;
            yield break;
        }

        //Load leaderboard
        appLeaderboardLoader = new VkAppLeaderboardLoader();
        yield return appLeaderboardLoader.Load(leaderBoardType, isGlobal);

        if (!string.IsNullOrEmpty(appLeaderboardLoader.Error))
        {
            _error = appLeaderboardLoader.Error;
            _isLoading = false;
            yield break;
        }

        // Missing data makes SetToUi log and return without setting _error, so the run then ends
        // with no error and both views still hidden.
        yield return SetToUi();

        _isLoading = false;
    }

    public IEnumerator SetToUi()
    {
        if (usersLoader.VkUserList == null || usersLoader.VkUserList.Count == 0)
        {
            Debug.LogError("vk user not loaded!");
            yield break;
        }
        if (appLeaderboardLoader.UserWithLevelList == null)
        {
            Debug.LogError("vk leaderboard not loaded!");
            yield break;
        }

        // The first entry of VkUserList is the user shown in the stats row.
        var currentUser = usersLoader.VkUserList[0];
        var currentUserStats = appLeaderboardLoader.UserWithLevelList.FirstOrDefault(user => user.Id == currentUser.id);
        if (currentUserStats != null)
        {
            // Place is the list index plus one, so an entry at index 2 shows place 3. A user
            // absent from the board gets Count + 1 with score 0, e.g. place 41 when Count is 40.
            var currentUserPlace = appLeaderboardLoader.UserWithLevelList.IndexOf(currentUserStats);
            this.userStats.SetStat(string.Format("{0} {1}", currentUser.first_name, currentUser.last_name), currentUserPlace + 1, currentUserStats.Score);
        }
        else
        {
            this.userStats.SetStat(string.Format("{0} {1}", currentUser.first_name, currentUser.last_name), appLeaderboardLoader.Count + 1, 0);
        }
        this.userStats.gameObject.SetActive(true);
        usersList.gameObject.SetActive(true);
        usersList.SetUsers(appLeaderboardLoader.UserWithLevelList);
    }

    public void Loading(bool isGlobal)
    {
        // Set before the coroutine starts, so a caller checking IsLoading right after this call
        // sees true.
        _isLoading = true;
        try
        {
            if (_loadingAsyncRoutine != null)
                StopCoroutine(_loadingAsyncRoutine);
        }
        catch (System.Exception)
        {
        }

        _loadingAsyncRoutine = StartCoroutine(LoadingAsync(isGlobal));

        // Each switch button's bool is on when the other board is the one shown: a global load
        // sets friends on and global off.
        animatorLeaderboardGlobalSwitchButton.SetBool(AnimatorButtonOnKey, !isGlobal);
        animatorLeaderboardFriendsSwitchButton.SetBool(AnimatorButtonOnKey, isGlobal);
    }

}
