using UnityEngine;

public class TestFreeGiftScene : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // Gives FreeGiftScreen the player's gift model as soon as this scene starts.
        FreeGiftScreen.giftModel = PlayerFreeGift.instance;
 	}
}
