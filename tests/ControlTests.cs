// Jobs 5, 6, 7, 10, 12 and 13: the race's own controls, driven by typed commands.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ControlTests
{
    /// <summary>
    /// Collects the names of "car"-tagged objects whose Outline is enabled. Comparing the result
    /// with a one-name array requires exactly one car to be highlighted.
    /// </summary>
    static string[] Outlined() =>
        GameObject.FindGameObjectsWithTag("car").Where(c => c.GetComponent<Outline>().enabled).Select(c => c.name).ToArray();

    [Fact]
    public void TheBestCarIsOutlinedAndItsOutputsAndWeightsAreShown()
    {
        Play.Race();
        // Car 10 is moved onto checkpoint 1 and then car 20 onto checkpoint 2. The outline must
        // follow, ending on car 20.
        var first = Play.Lead(10, 1);
        Assert.Equal(new[] { first.car.name }, Outlined());
        var best = Play.Lead(20, 2).car;
        Assert.Equal(new[] { best.name }, Outlined());
        // Each slider must show that car's v divided by motorForce, and h divided by steerForce,
        // to four decimal places.
        Assert.Equal(best.v / best.motorForce, GameObject.Find("EngineSlider").GetComponent<Slider>().value, 4);
        Assert.Equal(best.h / best.steerForce, GameObject.Find("SteeringSlider").GetComponent<Slider>().value, 4);
        Assert.Equal("Activation Function: tanh", Play.Text("ActivationFunction"));

        // Tab opens the weights panel. The loop covers three layers with 4, 3 and 2 labels,
        // Neuron1.0 through Neuron3.1, and checks only each neuron's first weight. Each label must
        // start with a colour tag picked by sign, followed by at most six characters of the
        // weight's string. For example, -0.123456 is expected as the red tag then "-0.123".
        Host.Run("press Tab");
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 4 - i; j++)
            {
                float weight = best.brain.weights[i][j][0];
                string shown = weight.ToString();
                string start = (weight >= 0 ? "<color=#00ffffff>" : "<color=#ff8e8eff>") + shown.Substring(0, System.Math.Min(6, shown.Length));
                Assert.StartsWith(start, Play.Text("Neuron" + (i + 1) + "." + j));
            }
        // A second Tab closes the panel, so the Find must give null.
        Host.Run("press Tab");
        Assert.Null(GameObject.Find("WeightsPanel"));
    }

    [Fact]
    public void CameraButtonsRideTheCarsAndStepThroughTheTrackCameras()
    {
        Play.Race();
        var best = Play.Lead(10, 1);
        // Each camera paired with the tag it must keep whenever it is not the main camera.
        var own = new[] { ("CarCam", "car_cam"), ("OverheadCam", "overhead_cam"), ("TrackCam1", "secondary_cams"), ("TrackCam2", "secondary_cams") };
        string Main()
        {
            // Exactly one object may hold MainCamera. The name is returned together with its
            // parent's name so the tests can tell which car the CarCam rides.
            var main = Assert.Single(GameObject.FindGameObjectsWithTag("MainCamera"));
            Assert.All(own.Where(c => c.Item1 != main.name), c => Assert.Equal(c.Item2, GameObject.Find(c.Item1).tag));
            return main.name + (main.transform.parent == null ? "" : " on " + main.transform.parent.name);
        }
        Assert.Equal("OverheadCam", Main());

        // The first press puts CarCam on the leading car at that car's CamPos. The next press
        // moves it to the car after it in race order, and Refocus brings it back to the leader.
        Host.Run("press SwitchCarCam");
        Assert.Equal("CarCam on " + best.car.name, Main());
        Assert.Equal(best.car.transform.Find("CamPos").localPosition, GameObject.Find("CarCam").transform.localPosition);
        Host.Run("press SwitchCarCam");
        Assert.Equal("CarCam on " + TrackManager.GetNextCar(best.carIndex).car.name, Main());
        Host.Run("press Refocus");
        Assert.Equal("CarCam on " + best.car.name, Main());

        // Each press, after ten frames, steps through three views in turn: TrackCam1, TrackCam2,
        // OverheadCam, then TrackCam1 again.
        foreach (var cam in new[] { "TrackCam1", "TrackCam2", "OverheadCam", "TrackCam1" })
        {
            Host.Run("wait 10");
            Host.Run("press SwitchTrackCam");
            Assert.Equal(cam, Main());
        }
        Host.Run("press Refocus");
        Assert.Equal("OverheadCam", Main());
    }

    [Fact]
    public void PauseFreezesTheRaceAndQuitLeadsBackToTheMenuOrOut()
    {
        Play.Race();
        Host.Run("wait 20");
        Host.Run("press Pause");
        // Positions are recorded while paused; timeScale is 0.
        var frozen = Play.Cars().Select(c => c.car.transform.position).ToList();
        Assert.NotNull(GameObject.Find("PauseMenu(Clone)"));
        Assert.Equal(0, Time.timeScale);

        Host.Run("click Quit");
        // Fifty frames pass at timeScale 0. The cars must not move, and the generation must stay
        // at 0 while the quit dialog is open.
        Host.Run("wait 50");
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));
        Assert.NotNull(GameObject.Find("QuitDialog(Clone)"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(frozen, Play.Cars().Select(c => c.car.transform.position));
        Assert.Equal("Generation: 0", Play.Text("Generation"));

        Host.Run("click ReturnToCalling");
        Host.Run("wait 1");
        Assert.NotNull(GameObject.Find("PauseMenu(Clone)"));
        Assert.Null(GameObject.Find("QuitDialog(Clone)"));
        Host.Run("click Resume");
        Host.Run("wait 10");
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));
        // After Resume and ten frames, at least one car must have moved.
        Assert.NotEqual(frozen, Play.Cars().Select(c => c.car.transform.position));

        Host.Run("press Pause");
        Host.Run("click Quit");
        Host.Run("click QuitToMain");
        Host.Run("wait 1");
        // The scene change lands one frame later. The fresh race must again outline its leader and
        // begin the camera cycle at TrackCam1.
        Assert.Equal(Scenes.MAIN_MENU, SceneManager.loadedScene);
        Host.Run("click ChangeScene " + Scenes.RACE);
        Host.Run("wait 1");
        var fresh = Play.Lead(3, 1);
        Assert.Equal(new[] { fresh.car.name }, Outlined());
        Host.Run("wait 10");
        Host.Run("press SwitchTrackCam");
        Assert.Equal("TrackCam1", GameObject.FindGameObjectWithTag("MainCamera").name);

        // hasQuit is static and outlives earlier tests, so it is cleared first.
        Application.hasQuit = false;
        Host.Run("press Pause");
        Host.Run("click Quit");
        Host.Run("click QuitProgram");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void ThePlayersCarDrivesSteersBrakesAndStopsAtAWall()
    {
        Play.Race();
        var player = GameObject.Find("Player");
        Vector3 start = player.transform.position;
        // Full throttle for 20 frames must carry the player more than one unit along +z. Space
        // then zeroes the velocity within the same command.
        Host.Run("axis Vertical 1");
        Host.Run("wait 20");
        Assert.True(player.transform.position.z > start.z + 1);
        Host.Run("press Space");
        Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
        Host.Run("axis Horizontal 1");
        Host.Run("wait 10");
        // Ten frames of right steering must turn the nose towards +x. After that the player steers
        // left, then drives straight for 300 frames.
        Assert.True(player.transform.forward.x > 0.1f);
        Host.Run("axis Horizontal -1");
        Host.Run("wait 10");
        Host.Run("axis Horizontal 0");
        Host.Run("wait 300");
        Host.Run("axis Vertical 0");

        // The run must end with movement switched off and the car between z 27 and 29.
        Assert.False(player.GetComponent<PlayerMovement>().enabled);
        Assert.InRange(player.transform.position.z, 27, 29);
    }

    [Fact]
    public void CarsShowTheirNamesAndCheckpointMarkersToggle()
    {
        Play.Race();
        // Every car's NameLabel child shows that car's name.
        foreach (var car in GameObject.FindGameObjectsWithTag("car"))
            Assert.Equal(car.name, car.transform.Find("NameLabel").GetComponent<TextMesh>().text);

        // Checkpoint renderers start hidden, and each ToggleDisplay click flips all of them.
        var markers = Play.Checkpoints().Select(c => c.GetComponent<Renderer>()).ToList();
        Assert.All(markers, m => Assert.False(m.enabled));
        Host.Run("click ToggleDisplay");
        Assert.All(markers, m => Assert.True(m.enabled));
        Host.Run("click ToggleDisplay");
        Assert.All(markers, m => Assert.False(m.enabled));
    }
}
