/*
 * Builds, in code, the objects a scene holds so that tests can drive the scene's components
 * without loading the scene. A test class derives from SceneTest; each instance first calls
 * Host.Reset, then Level and the other builders create GameObjects and assign them to the
 * components' public fields. Enter and Bump deliver physics messages by hand, and the Near, At and
 * Assert helpers check the outcome. Tests share static state such as Preferences.Instance,
 * Time.timeScale and AudioListener.pause, which is why the assembly turns off xUnit's parallel
 * runs.
 */
using com.ootii.Cameras;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the objects a scene holds and wires them as the scene does. Level builds what every level
/// holds: the game manager and its panels, the briefing, the progress bar, the HUD and the cameras.
/// </summary>
public abstract class SceneTest
{
    protected GameManager GM;
    protected MissionAI Mission;
    protected ProgressBar PB;
    protected bl_Hud Hud;
    protected bl_HudManager HudManager;
    protected CameraController Camera;
    protected GameObject MainCamera;

    protected SceneTest()
    {
        // Runs before any builder, so each test starts from Host.Reset rather than from objects
        // another test left behind.
        Host.Reset();
    }

    /// <summary>
    /// taskToDo is copied to MissionAI.taskToDo, and the level number is stored in Preferences
    /// before the first component is added.
    /// </summary>
    protected void Level(int level, int taskToDo = 1)
    {
        Preferences.Instance.Level = level;
        GM = Add<GameManager>("GameManager");
        // Panels start inactive, so a test can tell whether the code showed them; AssertPaused
        // checks activeSelf on one of them.
        GM.blinkScreen = Obj("Blink", active: false);
        GM.gameOverPanel = Obj("Game over panel", active: false);
        GM.levelCompletePanel = Obj("Level complete panel", active: false);
        Mission = Add<MissionAI>("MissionAI");
        Mission.taskToDo = taskToDo;
        Mission.missionPanel = Obj("Mission panel", active: false);
        Mission.panelChild = Obj("Panel", Mission.missionPanel);
        Mission.panelChild.transform.localPosition = new Vector3(0, 1601, 0);
        Mission.txtStory = Add<Text>("Story");
        Mission.levelStory = "Deliver the milk";
        PB = Add<ProgressBar>("ProgressBar");
        PB.progressBar = Obj("Bar", active: false);
        PB.progressCount = Add<Text>("Count");
        PB.fillImage = Add<Image>("Fill");
        PB.zalrefenCredits = Obj("Credits", active: false);
        PB.allControls = Obj("All controls");
        PB.craneConstrols = Obj("Crane controls");
        Hud = Add<bl_Hud>("HUD");
        HudManager = Add<bl_HudManager>("HUD manager");
        MainCamera = Obj("Main Camera");
        // Tagged so that lookups of the main camera by this tag find this object.
        MainCamera.tag = "MainCamera";
        Camera = Add<CameraController>("Camera rig");
    }

    /// <summary>
    /// The parent test uses Unity's bool conversion, so a null or destroyed parent leaves the
    /// object at the root. The tag must be one the project defines, and Untagged is Unity's
    /// built-in default.
    /// </summary>
    protected static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent ? parent.transform : null;
        obj.SetActive(active);
        return obj;
    }

    /// <summary>
    /// The object is always created active and untagged, and the component is added to it straight
    /// away.
    /// </summary>
    protected static T Add<T>(string name, GameObject parent = null) where T : Component, new() =>
        Obj(name, parent).AddComponent<T>();

    /// <summary>A drivable vehicle: a car controller and a rigidbody.</summary>
    protected static GameObject Vehicle(string name, bool active = true)
    {
        var vehicle = Obj(name, active: active);
        vehicle.AddComponent<RCC_CarControllerV3>();
        vehicle.AddComponent<Rigidbody>();
        return vehicle;
    }

    /// <summary>A mobile crane wired as its scene wires it: the parts turn about their own axes, and
    /// the extending parts, turned a quarter, slide along their parent's x.</summary>
    protected static MobileTowerCrane MobileCrane()
    {
        var crane = Vehicle("Mobile crane").AddComponent<MobileTowerCrane>();
        crane.body = Obj("Body", crane.gameObject).transform;
        crane.lBow = Obj("Boom", crane.body.gameObject).transform;
        (crane.minBody, crane.maxBody, crane.minLBow, crane.maxLBow) = (-30, 30, -10, 40);
        crane.audioSource = crane.gameObject.AddComponent<AudioSource>();
        crane.operatingControls = Obj("Operating controls");
        crane.extendPart1 = Obj("Extend 1", crane.lBow.gameObject);
        crane.extendPart2 = Obj("Extend 2", crane.lBow.gameObject);
        // Both extending parts are turned 270 degrees about y, as the summary above describes.
        crane.extendPart1.transform.localEulerAngles = crane.extendPart2.transform.localEulerAngles = new Vector3(0, 270, 0);
        crane.rope = Obj("Rope", crane.extendPart1);
        crane.rope.transform.localScale = new Vector3(1, 0.005611429f, 1);
        crane.hook = Obj("Hook");
        // Sits 5 below and 2 ahead of Extend 1 in its local space, so it moves with that part.
        crane.followPoint = Obj("Follow point", crane.extendPart1).transform;
        crane.followPoint.localPosition = new Vector3(0, -5, 2);
        return crane;
    }

    /// <summary>An object with a collider, that physics would report in a contact.</summary>
    protected static GameObject Solid(string name, string tag = "Untagged", GameObject parent = null)
    {
        var obj = Obj(name, parent, tag: tag);
        obj.AddComponent<BoxCollider>();
        return obj;
    }

    /// <summary>
    /// other needs a Collider, which Solid provides; without one, GetComponent returns null and
    /// that null is passed on.
    /// </summary>
    protected static void Enter(GameObject who, GameObject other) =>
        who.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    protected static void Bump(GameObject who, GameObject other) =>
        who.SendMessage("OnCollisionEnter", new Collision(other));

    /// <summary>
    /// turn is the yaw in degrees; pitch and roll stay 0.
    /// </summary>
    protected static Transform Point(float x, float y, float z, float turn = 0)
    {
        var point = new GameObject("Point").transform;
        point.position = new Vector3(x, y, z);
        point.eulerAngles = new Vector3(0, turn, 0);
        return point;
    }

    /// <summary>
    /// The range is inclusive: with the default tolerance, an expected value of 90 accepts 89.99
    /// through 90.01.
    /// </summary>
    protected static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>
    /// Strict check: the distance must be below 0.01.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");

    /// <summary>
    /// Compares position and yaw only; both yaw values are read back through eulerAngles, so they
    /// are normalized the same way.
    /// </summary>
    protected static void At(Transform expected, GameObject obj)
    {
        Near(expected.position, obj.transform.position);
        Near(expected.eulerAngles.y, obj.transform.eulerAngles.y);
    }

    /// <summary>
    /// A pause is shown by three signs: the panel is visible, timeScale is 0 and audio is paused.
    /// </summary>
    protected void AssertPaused(GameObject panel)
    {
        Assert.True(panel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
    }

    protected void AssertStory(string story)
    {
        Assert.Equal(story, Mission.txtStory.text);
        Assert.True(Mission.missionPanel.activeSelf);
    }
}
