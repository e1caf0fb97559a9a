/*
 * Checks traffic spawning end to end and the spawn helpers on their own. A long sampled race
 * checks pooling, lane changes and recycling. Query builds a spawn grid of a given type and checks
 * that its points are in range, and the allocator tests pin how lanes and places are handed out
 * and how -1 signals exhaustion.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TrafficTests
    {
        [Fact]
        public void J7_TrafficSpawnsFromTheGridsSwitchesLanesAndIsRecycled()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                play.Durable();
                var seen = new HashSet<Traffic>();
                bool laneChanged = false;
                // 120 samples taken 0.5 apart gather every traffic car seen, so pool size and lane
                // changes are judged over a long stretch of play.
                for (int i = 0; i < 120; i++)
                {
                    foreach (var t in TrafficGenerator.instance.activeTrafficList)
                    {
                        seen.Add(t);
                        // x over the lane width gives a lane position; being more than 0.1 off a
                        // whole number while the controller is enabled counts as changing lanes.
                        // For example, x = 4.5 with width 3 gives 1.5, which is half a lane off.
                        float lanePos = t.transform.position.x / Road.instance.LaneWidth;
                        laneChanged |= System.Math.Abs(lanePos - System.Math.Round(lanePos)) > 0.1 && t.GetComponent<CarController>().enabled;
                    }
                    play.game.Do("wait 0.5");
                }
                // At most 12 distinct instances may appear, and at least one pooled car must be
                // found inactive, so cars are reused rather than created.
                Assert.True(seen.Count <= 12, "the pool never grows");
                Assert.True(laneChanged, "some traffic changes lanes");
                Assert.Contains(TrafficGenerator.instance.GetComponentsInChildren<Traffic>(true), t => !t.gameObject.activeSelf);
                Assert.All(TrafficGenerator.instance.activeTrafficList, t => Assert.True(t.transform.position.z > car.transform.position.z - 30));
                // A traffic car sent back twice is still handed out once.
                var generator = TrafficGenerator.instance;
                generator.DeactivateAll();
                // After everything is deactivated, one car is returned a second time; twenty
                // penalty spawns must still leave no duplicate in the active list.
                generator.DestroyTraffic(generator.GetComponentsInChildren<Traffic>(true)[0]);
                for (int i = 0; i < 20; i++) generator.SpawnPenaltyCar();
                Assert.Equal(generator.activeTrafficList.Count, generator.activeTrafficList.Distinct().Count());
            }
        }

        private static List<TrafficSpawnPoint> Query<T>(int count) where T : ITrafficSpawnGrid
        {
            var grid = new GameObject("grid").AddComponent<T>();
            var points = new List<TrafficSpawnPoint>();
            grid.QueryPositions(count, points);
            Assert.All(points, p => Assert.InRange(p.laneIndex, 0, 4));
            Assert.All(points, p => Assert.InRange(p.carPlace, 0, grid.GetCarPlaceCount() - 1));
            return points;
        }

        [Fact]
        public void SpawnGridsPlaceCarsByTheirPatterns()
        {
            using (var play = new Play().ToMain())
            {
                play.Run();
                var uniform = Query<UniformSpawnGrid>(3);
                Assert.Equal(3, uniform.Select(p => p.laneIndex).Distinct().Count());
                // Places rounded to the nearest 20, for example 22 to 20, must be 0, 20 and 40.
                Assert.Equal(new[] { 0, 20, 40 }, uniform.Select(p => (int)System.Math.Round(p.carPlace / 20.0) * 20));

                var slalom = Query<SlalomSpawnGrid>(0);
                // Asking for zero still yields one point, in the player's lane at place 0.
                Assert.Equal(new TrafficSpawnPoint(GamePlay.playerCar.CurrentLaneIndex, 0), slalom[0]);
                Assert.Single(slalom);
                Assert.Single(Query<SlalomSpawnGrid>(1));
                // The jitter can set a car level with the one before it, so this draw is fixed.
                Random.InitState(0);
                var slalomFull = Query<SlalomSpawnGrid>(100);
                // Every point after the first needs a point in an adjacent lane at a smaller
                // place, so the cars form a chain across lanes.
                Assert.True(slalomFull.Skip(1).All(p => slalomFull.Any(q => Mathf.Abs(q.laneIndex - p.laneIndex) == 1 && q.carPlace < p.carPlace)));

                var obstacle = Query<ObstacleSpawnGrid>(3);
                Assert.Single(obstacle.Select(p => p.carPlace).Distinct());
                var lanes = obstacle.Select(p => p.laneIndex).OrderBy(l => l).ToList();
                // The sorted lanes must be three consecutive indices, for example 1, 2, 3, all
                // sharing one place.
                Assert.Equal(Enumerable.Range(lanes[0], 3), lanes);
            }
        }

        [Fact]
        public void LaneAllocatorHandsOutDistinctLanesThenRunsOut()
        {
            var allocator = new LaneAllocator(3);
            // Initialised over -2 to 3, three allocations yield exactly 0, 1 and 2 in some order,
            // and the fourth yields -1.
            allocator.Init(-2, 3);
            var lanes = new[] { allocator.Allocate(), allocator.Allocate(), allocator.Allocate() };
            Assert.Equal(new[] { 0, 1, 2 }, lanes.OrderBy(l => l));
            Assert.Equal(-1, allocator.Allocate());
            allocator.Init(new List<int> { 4 });
            // A list that holds only lane 4 hands it out three times, then -1.
            Assert.Equal(new[] { 4, 4, 4, -1 }, new[] { allocator.Allocate(), allocator.Allocate(), allocator.Allocate(), allocator.Allocate() });
            allocator.Init(5, 8);
            Assert.Equal(-1, allocator.Allocate());
        }

        [Fact]
        public void GridAllocatorGivesEachPlaceOnceThenMinusOne()
        {
            var grid = new GridAllocator(3);
            grid.Clear();
            var places = Enumerable.Range(0, 3).Select(_ => grid.Allocate(2)).ToList();
            Assert.Equal(new[] { 0, 1, 2 }, places.OrderBy(p => p));
            Assert.Equal(-1, grid.Allocate(2));
            // Allocate(1, 1, 2) must return exactly 1 even after the grid has given out all three
            // places.
            Assert.InRange(grid.Allocate(1, 1, 2), 1, 1);
        }
    }
}
