/*
 * Runs a boosted race until the camera passes z = 200, then checks that the world follows it. Road
 * colliders, the road and landscape meshes, scene tiles and lamp posts must sit around the camera,
 * and the car body's renderer must be fed a current model-view matrix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        [Fact]
        public void J11_WorldFollowsTheCameraAndRenderingIsFed()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                play.Durable();
                play.Do("swipe up");
                Assert.True(VfxAcceleration.instance.emissionEnabled);
                play.Do("wait 12");
                float cameraZ = Camera.main.transform.position.z;
                Assert.True(cameraZ > 200);

                var roadColliders = Road.instance.GetComponentsInChildren<Transform>().Where(t => t.name == "bottom").Select(t => t.position.z).ToList();
                Assert.Equal(2, roadColliders.Count);
                // Exactly two road pieces named bottom must exist, each at positive z and within
                // 400 behind the car.
                Assert.All(roadColliders, z => Assert.True(z > car.transform.position.z - 400 && z > 0));

                Assert.True(RoadRenderer.instance.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 0);
                Assert.True(LandscapeRenderer.instance.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 0);

                var tiles = StaticSceneGenerator.instance.GetComponentsInChildren<MeshRenderer>().Where(r => r.enabled).ToList();
                Assert.NotEmpty(tiles);
                // Enabled tiles must not have fallen more than 70 units behind the camera.
                Assert.All(tiles, r => Assert.True(r.transform.position.z + 60 > cameraZ - 10));

                var lamps = GameObjectPool.instance.GetComponentsInChildren<MeshRenderer>().Where(r => r.name.StartsWith("LampPost")).ToList();
                Assert.Contains(lamps, l => l.transform.position.z > cameraZ);

                var body = car.GetComponentInChildren<CarRenderer>().transform;
                Camera.main.Render();
                // Reflection reads the renderer's private block and its values dictionary, keyed
                // by Snid.inst.l2v0; Render is called first so the block holds this frame's
                // values.
                var block = typeof(Renderer).GetField("block", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(body.GetComponent<MeshRenderer>());
                var values = (Dictionary<int, object>)block.GetType().GetField("values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(block);
                var expected = Camera.main.worldToCameraMatrix * body.localToWorldMatrix;
                var matrix = (Matrix4x4)values[Snid.inst.l2v0];
                // Only the translation columns m03, m13 and m23 are compared, between the stored
                // matrix and world-to-camera times local-to-world, within 0.01.
                Assert.True(Vector3.Distance(new Vector3(expected.m03, expected.m13, expected.m23), new Vector3(matrix.m03, matrix.m13, matrix.m23)) < 0.01f);
                Assert.Contains(Object.FindObjectsOfType<SelsarioFlare>(), f => f.transform.IsChildOf(car.transform));
            }
        }
    }
}
