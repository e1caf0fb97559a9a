/*
 * On collect, parents the donut under the player camera and flies it to the widget in camera
 * space. The original parent is remembered once. When the flight ends it restores the parent,
 * resets the animation, makes the body kinematic and returns the collectible to GameObjectPool.
 */
using UnityEngine;

public class CollectibleDonutAnimationController : MonoBehaviour
{
    [SerializeField]
    private DonutAnimation anim;

    [SerializeField]
    private Collectible collectibleDonuts;

    Transform cachedParent;

    void Awake()
    {
        collectibleDonuts.OnCollect += CollectibleDonuts_OnCollect;
        anim.OnFinish += Anim_OnFinish;
    }

    void Anim_OnFinish()
    {
        if (cachedParent != null)
        {
            transform.parent = cachedParent;
        }

        anim.ResetAnimation();
        // Set after ResetAnimation, which had made the body non-kinematic.
        anim.cachedRigidbody.isKinematic = true;

        GameObjectPool.Destroy(collectibleDonuts);
    }

    void CollectibleDonuts_OnCollect()
    {
        Camera cam = GamePlay.playerCamera.attachedCamera;

        if (cachedParent == null)
        {
            cachedParent = transform.parent;
        }

        transform.parent = cam.transform;

        anim.MoveToWidget(cam, false, true);
    }
}
