/*
 * Fills a recycled NGUI wrap list with leaderboard rows. SetUsers first hides every child row,
 * then stores the users. It sets the wrap's lower index bound from the user count and hooks
 * OnInitializeItem. It resets the row and scroll positions and shows the rows again. The wrap then
 * calls OnInitializeItem for each row it places, and that method picks the user for the row or
 * blanks it. Scrolling is turned on only when there are more users than ElementInList.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderBoardListNames : MonoBehaviour
{

    [SerializeField]
    private UIWrapContent usersListGrid;

    [SerializeField]
    private GameObject userPanelPrefab;

    [SerializeField]
    private UIScrollView scrollView;

    private IEnumerable<VkUserWithLevel> usersInfo;
    private GameObject topElement;
    private GameObject botElement;

    /// <summary>
    /// Scroll threshold: with 12 or fewer users the scroll view stays disabled.
    /// </summary>
    private int ElementInList = 12;

    public void SetUsers(IEnumerable<VkUserWithLevel> users)
    {
        HidePlayers();

        usersInfo = users;
        // Lets real indices run down to minus two past the user count. With 5 users minIndex is
        // -7: row 0 is a blank spacer, -1 to -5 show users, and -6 and -7 fall past the end and
        // are blanked.
        usersListGrid.minIndex = -2 - usersInfo.Count();

        usersListGrid.onInitializeItem = OnInitializeItem;
        usersListGrid.ResetChildPositions();
        usersListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        ShowPlayers();
        scrollView.enabled = users.Count() > ElementInList;
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (realIndex == 0)
        {
            go.GetComponent<LeaderBoardUserStats>().SetEmpty();
        }
        else
        {
            // Real indices count downward, so their absolute value minus one gives the user
            // position: -1 maps to user 0 and -3 to user 2, shown as place 3.
            int index = Mathf.Abs(realIndex) - 1;

            if (index >= usersInfo.Count())
            {
                go.GetComponent<LeaderBoardUserStats>().SetEmpty();
                return;
            }
            var user = usersInfo.ElementAt(index);
            go.GetComponent<LeaderBoardUserStats>().SetStat(string.Format("{0}. {1} {2}", index + 1, user.FirstName, user.LastName), index + 1, user.Score);
        }
    }

    private void OnDisable()
    {
        // Detaching the callback stops the wrap from filling rows from a stale user list while the
        // list is disabled.
        usersListGrid.onInitializeItem = null;
        HidePlayers();
    }

    private void HidePlayers()
    {
        for (int i = 0; i < usersListGrid.transform.childCount; i++)
        {
            var child = usersListGrid.transform.GetChild(i);
            // Alpha 0 hides a row without deactivating it, so the wrap can still reposition it.
            child.GetComponent<UIWidget>().alpha = 0;
        }
    }

    private void ShowPlayers()
    {
        for (int i = 0; i < usersListGrid.transform.childCount; i++)
        {
            var child = usersListGrid.transform.GetChild(i);
            if (child == topElement || child == botElement)
                continue;
            child.GetComponent<UIWidget>().alpha = 1;
        }
    }
}
