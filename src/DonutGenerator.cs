/*
 * Spawns donut collectibles ahead of the player car, alternating between stretches of road with
 * and without donuts, and clears them once passed. The Start coroutine waits for PlayingGame and
 * calls Restart. Then each frame it compares a point offsetDistance ahead of the car with the next
 * segment boundary and the next donut position. Update culls donuts that were passed or destroyed,
 * and keeps the player car's siren on exactly while any donut is tracked during play.
 */
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DonutGenerator : SingletonMonoBehaviour<DonutGenerator>
{
    [SerializeField]
    private Collectible donutPrefab;

    [SerializeField]
    private ObscuredFloat offsetDistance = 200;
    [SerializeField]
    private ObscuredVector2 collectibleSegment = new Vector2(500, 500);
    [SerializeField]
    private ObscuredVector2 freeSegment = new Vector2(1000, 1300);
    [SerializeField]
    private ObscuredVector2 distBetweenDonuts = new Vector2(50, 50);
    [SerializeField]
    private ObscuredFloat distDestroy = 20;

    private List<Collectible> donuts = new List<Collectible>();

    private float nextSegmentPoint;
    private float nextDonutPoint;

    private float carDistance
    {
        get
        {
            // With no player car the distance counts as 0.
            return GamePlay.playerCar ? GamePlay.playerCar.transform.position.z : 0;
        }
    }

    public bool working { get; protected set; }

    private int GetLaneRoadIdx()
    {
        return Random.Range(0, Road.LaneCount);
    }

    void Restart()
    {
        // The first stretch is always free, because working starts false and the first crossing
        // turns it true.
        nextSegmentPoint = carDistance + MathUtils.GetRandomRange(freeSegment);
        nextDonutPoint = nextSegmentPoint;
        working = false;
        foreach(Collectible donut in donuts)
        {
            Destroy(donut.gameObject);
        }
        donuts.Clear();
    }

    IEnumerator Start()
    {
        while(true)
        {
            while(GamePlay.state != GamePlay.State.PlayingGame)
            {
                yield return null;
            }

            Restart();

            while(GamePlay.state == GamePlay.State.PlayingGame)
            {
                float interestingPoint = carDistance + offsetDistance;

                if(interestingPoint >= nextSegmentPoint)
                {
                    // Crossing a boundary flips the stretch kind and moves the boundary on by one
                    // length of the new kind. With the boundary at 1100 and the car at 900 (offset
                    // 200), working turns true, the boundary moves to 1600 for a 500 stretch, and
                    // the first donut spawns this same frame.
                    working = !working;
                    nextSegmentPoint += MathUtils.GetRandomRange(working ? collectibleSegment : freeSegment);
                    nextDonutPoint = interestingPoint;
                }

                // At most one donut per frame. Spacing is drawn from distBetweenDonuts, so with 50
                // the next donut is at 1150.
                if (working && interestingPoint >= nextDonutPoint)
                {
                    nextDonutPoint += MathUtils.GetRandomRange(distBetweenDonuts);

                    float x = Road.instance.GetLaneOffset(GetLaneRoadIdx());
                    Collectible donut = Instantiate(donutPrefab);
                    donut.transform.parent = transform;
                    // The donut is placed at the look-ahead point, offsetDistance in front of the
                    // car.
                    donut.PlaceOnGround(x, interestingPoint);
                    donuts.Add(donut);
                }

                yield return null;
            }
        }
    }

    void Update()
    {
        // i advances only when nothing was removed, because RemoveAt shifts the next item into
        // slot i.
        for(int i = 0; i < donuts.Count; )
        {
            // The comparison with null is also true for donuts destroyed elsewhere, through
            // Unity's equality for destroyed objects.
            if (donuts[i] == null)
            {
                donuts.RemoveAt(i);
                continue;
            }

            // For example, with the car at 1000 and distDestroy 20, a donut at z 979 is destroyed.
            if(donuts[i].transform.position.z < carDistance - distDestroy)
            {
                Destroy(donuts[i].gameObject);
                donuts.RemoveAt(i);
                continue;
            }

            ++i;
        }

        if (GamePlay.playerCar)
        {
            if(GamePlay.state == GamePlay.State.PlayingGame)
            {
                bool state = donuts.Count > 0;
                // The siren is written only when its state changes.
                if(GamePlay.playerCar.siren != state)
                {
                    GamePlay.playerCar.siren = state;
                }
            }else
            {
                if(GamePlay.playerCar.siren)
                {
                    GamePlay.playerCar.siren = false;
                }
            }
        }
    }
}
