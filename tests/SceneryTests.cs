/*
 * Checks scene-wide settings and building parts. It covers the quality settings applied to the
 * water, the camera's image effects and the engine quality level; the promo scene holding back the
 * start of the seasons; and StageDestroyed, which swaps a building part with its ruined sibling
 * and rebuilds it by filling construction sockets over time. Time is driven by EngineLoop.Run and
 * Step, and destroyed objects are gone only after a further step.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Water;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void QualitySettingsReachWaterCameraAndLevel()
    {
        var farm = Scenes.BuildFarm();
        var camera = Camera.main;
        Assert.Equal(WaterMode.Reflective, Object.FindObjectOfType<Water>().waterMode);
        Assert.Equal(AntialiasingMode.FXAA3Console, camera.GetComponent<Antialiasing>().mode);
        Assert.True(camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled);
        Assert.Equal(3, QualitySettings.GetQualityLevel());

        farm.Quality.Antialiasing = AntialiasingMode.None;
        farm.Quality.SSAO = false;
        farm.Quality.QualityLevel = 1;
        farm.Quality.WaterMode = WaterMode.None;
        farm.Quality.Refresh();
        // The Water object is destroyed rather than disabled, so it disappears only after this
        // frame. The == null check lets a destroyed object count as null.
        EngineLoop.Step();

        Assert.False(camera.GetComponent<Antialiasing>().enabled);
        Assert.False(camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(Object.FindObjectOfType<Water>() == null);

        farm.Quality.Antialiasing = AntialiasingMode.FXAA3Console;
        farm.Quality.Refresh();
        // Switching antialiasing back on takes effect at Refresh, without waiting for a frame.
        Assert.True(camera.GetComponent<Antialiasing>().enabled);
    }

    [Fact]
    public void ThePromoSceneHoldsTheSeasonsBackUntilItIsDestroyed()
    {
        var promo = Scenes.BuildPromo();
        EngineLoop.Step();
        // While the promo scene exists the seasons are not set up. Destroying it lets them start
        // on the next frame, with spring as the first season.
        Assert.False(SeasonsManager.Instance.IsInitialized);

        Object.Destroy(promo.gameObject);
        EngineLoop.Step();
        Assert.True(SeasonsManager.Instance.IsInitialized);
        Assert.Equal("Spring", SeasonsManager.Instance.Season);
    }

    /// <summary>
    /// A building with a wall and, when asked, its ruined sibling holding three sockets.
    /// </summary>
    private static StageDestroyed Wall(bool withRuin)
    {
        Scenes.BuildFarm();
        var building = Scenes.MakeBuilding<Building>("Shed", new Vector3(0, 0, -20), 10, true);
        building.gameObject.SetActive(true);
        var wall = Scenes.Make("Wall", building.transform);
        wall.AddComponent<MeshRenderer>();
        if (withRuin)
        {
            // The ruin is created inactive under the same parent and named after the wall with a
            // _destroyed ending, which is the name the tests find it by.
            var ruin = Scenes.Make("Wall_destroyed", building.transform, default(Vector3), false);
            ruin.AddComponent<MeshRenderer>();
            for (int i = 0; i < 3; i++)
            {
                Scenes.Make("Socket" + i, ruin.transform).AddComponent<ConstructionSocket>();
            }
        }
        // StageDestroyed is added last, once the wall's renderer and the ruin with its sockets
        // already exist.
        return wall.AddComponent<StageDestroyed>();
    }

    [Fact]
    public void ARuinedPartShowsItsRuinAndIsRebuiltSocketBySocket()
    {
        var wall = Wall(true);
        var ruin = wall.transform.parent.Find("Wall_destroyed");
        var sockets = ruin.GetComponentsInChildren<ConstructionSocket>(true);

        wall.SetStage(true);
        Assert.True(ruin.gameObject.activeSelf && !wall.GetComponent<MeshRenderer>().enabled);

        // With true, PrepareConstruction fills no socket within 0.6 time units.
        wall.PrepareConstruction(true);
        EngineLoop.Run(0.6f);
        Assert.All(sockets, socket => Assert.Null(socket.FilledWith));
        // With false, sockets fill from the last one backwards: after 0.6 time units socket 2
        // holds a piece and socket 1 does not.
        wall.PrepareConstruction(false);
        EngineLoop.Run(0.6f);
        Assert.NotNull(sockets[2].FilledWith);
        Assert.Null(sockets[1].FilledWith);
        // After 1.1 more time units every socket holds a piece parented to it, and the building is
        // marked for renovation.
        EngineLoop.Run(1.1f);
        Assert.All(sockets, socket => Assert.Same(socket.transform, socket.FilledWith.transform.parent));
        Assert.True(wall.GetComponentInParent<Building>().StartRenovation);

        // Ending the ruined stage shows the wall again at once. After 1.1 time units both the ruin
        // and the StageDestroyed component are destroyed.
        wall.SetStage(false, true);
        Assert.True(wall.GetComponent<MeshRenderer>().enabled);
        EngineLoop.Run(1.1f);
        Assert.True(ruin == null && wall.GetComponent<StageDestroyed>() == null);

        wall = Wall(true);
        wall.PrepareConstruction(false);
        // Ending the stage straight after starting reconstruction still shows the wall.
        wall.SetStage(false, true);
        Assert.True(wall.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void APartWithoutARuinIsLeftAsItIs()
    {
        var wall = Wall(false);
        // Without a ruin sibling, SetStage(true) leaves the wall's renderer on.
        wall.SetStage(true);
        Assert.True(wall.GetComponent<MeshRenderer>().enabled);

        wall = Wall(true);
        // DestroyDestroyedStage removes the ruin, and Find no longer sees it after one frame.
        wall.DestroyDestroyedStage();
        EngineLoop.Step();
        Assert.Null(wall.transform.parent.Find("Wall_destroyed"));
    }
}
