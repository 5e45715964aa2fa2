/*
 * Drives the cranes and the hook through touch axes, pointer handlers and contacts, then checks
 * where the parts end up after counted physics steps. Each test calls Level, builds its objects
 * and runs one frame so that every Start sees them. The expected numbers are rates per 0.02 s step
 * and the limits each part stops at, with tolerances that allow for overshoot.
 */
using ControlFreak2;
using UnityEngine;
using Xunit;

public class CraneTests : SceneTest
{
    /// <summary>
    /// Builds the tower crane as a hierarchy. The rotating part sits under the crane, with the
    /// trolley at local (0, 20, 10) under it and the rope and hook point under the trolley. The
    /// base point sits 5 behind the rotating part, and the free hook and base must follow their
    /// points. Turning is limited to -20 to 20 degrees.
    /// </summary>
    CranController TowerCrane()
    {
        var crane = Add<CranController>("Tower crane");
        crane.rotatPart = Obj("Rotating part", crane.gameObject).transform;
        crane.scrollPart = Obj("Trolley", crane.rotatPart.gameObject).transform;
        crane.scrollPart.localPosition = new Vector3(0, 20, 10);
        (crane.minRotatePart, crane.maxRotatePart) = (-20, 20);
        crane.controls = Obj("Crane controls", active: false);
        crane.rope = Obj("Rope", crane.scrollPart.gameObject);
        crane.rope.transform.localScale = new Vector3(1, 9, 1);
        crane.hook = Obj("Hook");
        crane.hookPosition = Obj("Hook point", crane.scrollPart.gameObject).transform;
        crane.hookPosition.localPosition = new Vector3(0, -9, 0);
        crane.audioSource = crane.gameObject.AddComponent<AudioSource>();
        crane.base1 = Obj("Base");
        crane.basePoint = Obj("Base point", crane.rotatPart.gameObject).transform;
        crane.basePoint.localPosition = new Vector3(0, 0, -5);
        return crane;
    }

    FreakManager Controls(CranController crane, MobileTowerCrane mobileCrane)
    {
        var controls = Add<FreakManager>("FreakManager");
        (controls.Crane, controls.mobilerTowerCrane) = (crane, mobileCrane);
        return controls;
    }

    /// <summary>
    /// Maps a 0 to 360 readback into -180 to 180, so 339.8 reads as -20.2 and left-hand limits can
    /// be compared.
    /// </summary>
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    /// <summary>Holds the touch control for the given number of physics steps: FreakManager hands
    /// it on in Update, so each state change reaches the crane one step late.</summary>
    static void Hold(string axis, float value, int steps)
    {
        CF2Input.SetAxis(axis, value);
        Host.Run(0.02f * steps);
        CF2Input.SetAxis(axis, 0);
        Host.Run(0.02f);
    }

    [Fact]
    public void TowerCraneTurnsRunsTheTrolleyAndWindsTheRopeWithinItsLimits()
    {
        Level(5);
        var crane = TowerCrane();
        Controls(crane, MobileCrane());
        Host.Run(0.02f);
        Assert.True(crane.controls.activeSelf);

        // Ten steps of input turn the arm 4 degrees, or 0.4 per step. The next 100 steps would add
        // 40 degrees but stop at the 20 limit, and 200 steps back stop at -20.
        Hold("SCranRotateHor", 1, 10);
        Near(4, Signed(crane.rotatPart.localEulerAngles.y));
        Hold("SCranRotateHor", 1, 100);
        Near(20.2f, crane.rotatPart.localEulerAngles.y, 0.21f);
        Hold("SCranRotateHor", -1, 200);
        Near(-20.2f, Signed(crane.rotatPart.localEulerAngles.y), 0.21f);
        Near(crane.basePoint.position, crane.base1.transform.position);

        // The trolley runs 0.1 per step, from 10 to 11 in ten steps, and is held between about
        // 3.95 and 55.91.
        Hold("SCranRotateVer", 1, 10);
        Near(11, crane.scrollPart.localPosition.z);
        Hold("SCranRotateVer", 1, 600);
        Near(55.91f, crane.scrollPart.localPosition.z, 0.051f);
        Hold("SCranRotateVer", -1, 600);
        Near(3.95f, crane.scrollPart.localPosition.z, 0.051f);
        // A deflection of 0.9 moves nothing: the trolley stays at its inner limit although the
        // input points outward.
        Hold("SCranRotateVer", 0.9f, 10);
        Hold("SCranRotateHor", -0.9f, 10);
        Near(3.95f, crane.scrollPart.localPosition.z, 0.051f);
        Near(-20.2f, Signed(crane.rotatPart.localEulerAngles.y), 0.21f);
        Near(crane.hookPosition.position, crane.hook.transform.position);

        // Holding Down shrinks the rope's scale from 9 to 8.5 in 0.2 s, or 2.5 per second, with
        // the sound on. Another 4 s would pass zero, but the scale stops near 0.075.
        crane.DownPointerDown();
        Host.Run(0.2f);
        Near(8.5f, crane.rope.transform.localScale.y);
        Assert.True(crane.audioSource.enabled);
        Host.Run(4);
        Near(0.075f, crane.rope.transform.localScale.y, 0.026f);
        crane.DownPointerUp();
        Host.Run(0.02f);
        Assert.False(crane.audioSource.enabled);
        // Holding Up for 6 s would add 15, but the scale stops near 10.64.
        crane.UpPointerDown();
        Host.Run(6);
        Near(10.64f, crane.rope.transform.localScale.y, 0.026f);
        crane.UpPointerUp();
        crane.DownPointerDown();
        // With stop set, neither a held Down nor a full turn input moves anything for a second.
        crane.stop = true;
        CF2Input.SetAxis("SCranRotateHor", 1);
        Host.Run(1);
        Near(10.64f, crane.rope.transform.localScale.y, 0.026f);
        Near(-20.2f, Signed(crane.rotatPart.localEulerAngles.y), 0.21f);
    }

    [Fact]
    public void MobileCraneTurnsExtendsAndWindsTheRopeWithinItsLimits()
    {
        Level(8);
        var crane = MobileCrane();
        Controls(TowerCrane(), crane);
        Host.Run(0.02f);
        Assert.True(crane.operatingControls.activeSelf);

        // The body turns 0.4 degrees per step. Its sound is off one frame after release and on
        // again within 0.1 s of a new hold.
        Hold("MobilerCranRH", 1, 10);
        Near(4, crane.body.localEulerAngles.y);
        Host.Run(0.02f);
        Assert.False(crane.audioSource.enabled);
        CF2Input.SetAxis("MobilerCranRH", -1);
        Host.Run(0.1f);
        Assert.True(crane.audioSource.enabled);
        Hold("MobilerCranRH", -1, 200);
        Near(-30.2f, Signed(crane.body.localEulerAngles.y), 0.21f);
        // The boom turns 0.3 per step and stops near 40 and -10.
        Hold("MobilerCraneRV", 1, 10);
        Near(3, crane.lBow.localEulerAngles.z);
        Hold("MobilerCraneRV", 1, 200);
        Near(40.15f, crane.lBow.localEulerAngles.z, 0.16f);
        Hold("MobilerCraneRV", -1, 200);
        Near(-10.15f, Signed(crane.lBow.localEulerAngles.z), 0.16f);

        // The two extending parts always move together, reaching about -0.1 after twenty steps out
        // and about 0.01 after twenty back.
        Hold("MobilerCraneLH", -1, 20);
        Near(-0.1f, crane.extendPart1.transform.localPosition.x, 0.0192f);
        Near(crane.extendPart1.transform.localPosition.x, crane.extendPart2.transform.localPosition.x, 0.0001f);
        Hold("MobilerCraneLH", 1, 20);
        Near(0.01f, crane.extendPart1.transform.localPosition.x, 0.0101f);
        Near(crane.extendPart1.transform.localPosition.x, crane.extendPart2.transform.localPosition.x, 0.0001f);

        // Ten +1 steps shorten the rope's scale by 0.001, or 0.0001 per step, and ten -1 steps
        // restore 0.006611429. Longer holds stop near 0.00883 and 0.00556.
        Hold("MobilerCraneLV", 1, 10);
        Near(0.005611429f, crane.rope.transform.localScale.y, 0.00001f);
        Hold("MobilerCraneLV", -1, 10);
        Near(0.006611429f, crane.rope.transform.localScale.y, 0.00001f);
        Hold("MobilerCraneLV", -1, 100);
        Near(0.00883f, crane.rope.transform.localScale.y, 0.00005f);
        Hold("MobilerCraneLV", 1, 100);
        Near(0.00556f, crane.rope.transform.localScale.y, 0.0001f);

        Near(crane.followPoint.position, crane.hook.transform.position);
        Near(crane.followPoint.eulerAngles.y, crane.hook.transform.eulerAngles.y);
        crane.stop = true;
        Hold("MobilerCranRH", 1, 10);
        Near(-30.2f, Signed(crane.body.localEulerAngles.y), 0.21f);
    }

    [Fact]
    public void MobileCraneHidesItsControlsOnLevel4AndEndsTheGameAtADestroyer()
    {
        // Each pass resets the pause, the audio and the panel first, so the second contact must
        // end the game on its own.
        Level(4);
        var crane = MobileCrane();
        Host.Run(0.02f);
        Assert.False(crane.operatingControls.activeSelf);
        foreach (var name in new[] { "Destroyer", "GameOver" })
        {
            (Time.timeScale, AudioListener.pause) = (1, false);
            GM.gameOverPanel.SetActive(false);
            Enter(crane.gameObject, Solid(name));
            AssertPaused(GM.gameOverPanel);
        }
    }

    /// <summary>
    /// Builds a hook with its pick point 2 below, both cranes from their own builders, and the
    /// hidden modules.
    /// </summary>
    Hook CraneHook()
    {
        var hook = Add<Hook>("Hook");
        hook.pickObjectPos = Obj("Pick point", hook.gameObject);
        hook.pickObjectPos.transform.localPosition = new Vector3(0, -2, 0);
        hook.towerCrane = TowerCrane();
        hook.mobileCrane = MobileCrane();
        hook.secondPlacingObjects = Obj("Modules", active: false);
        return hook;
    }

    [Fact]
    public void HookPicksALoadAndPlacesItOnAMarker()
    {
        Level(5, taskToDo: 4);
        var hook = CraneHook();
        hook.transform.position = new Vector3(3, 10, 3);
        Host.Run(0.02f);
        var load = Solid("Wall", "PickAble");
        load.transform.localScale = new Vector3(2, 2, 2);
        // Picking up a PickAble load untags it, hangs it on the hook with its collider off, and on
        // level 5 stops only the tower crane.
        Enter(hook.gameObject, load);
        Assert.Equal("Untagged", load.tag);
        Assert.Equal(hook.transform, load.transform.parent);
        Assert.False(load.GetComponent<BoxCollider>().enabled);
        Assert.True(hook.towerCrane.stop);
        Assert.False(hook.mobileCrane.stop);
        // A second load met while carrying keeps its tag and stays where it is.
        var second = Solid("Wall", "PickAble");
        Enter(hook.gameObject, second);
        Assert.Equal("PickAble", second.tag);
        Assert.Null(second.transform.parent);
        // By 0.6 s the load is at the pick point and the tower crane is still stopped; by 0.8 s
        // the crane is free.
        Host.Run(0.6f);
        Near(hook.pickObjectPos.transform.position, load.transform.position);
        Assert.True(hook.towerCrane.stop);
        Host.Run(0.2f);
        Assert.False(hook.towerCrane.stop);

        var marker = Solid("Position");
        var target = Obj("Target", marker).transform;
        target.position = new Vector3(10, 0, 5);
        target.eulerAngles = new Vector3(0, 90, 0);
        // A Position marker with a Target child releases the load at once. The free hook then
        // takes the second load, and by 0.6 s later the marker is gone and the first load sits on
        // the target with y scale 1 and its collider on.
        Enter(hook.gameObject, marker);
        Assert.Null(load.transform.parent);
        Host.Run(0.5f);
        Enter(hook.gameObject, second);
        Assert.Equal(hook.transform, second.transform.parent);
        Host.Run(0.6f);
        Assert.True(marker == null);
        At(target, load);
        Near(1, load.transform.localScale.y);
        Assert.True(load.GetComponent<BoxCollider>().enabled);
        Assert.False(second.GetComponent<BoxCollider>().enabled);
        var secondMarker = Solid("Position");
        var secondTarget = Obj("Target", secondMarker).transform;
        secondTarget.position = new Vector3(-10, 0, 5);
        Enter(hook.gameObject, secondMarker);
        Host.Run(1.1f);
        At(secondTarget, second);
        Assert.True(second.GetComponent<BoxCollider>().enabled);
        Host.Run(1);
        // With taskToDo at 4, the two placed loads read 50%.
        Assert.Equal("50%", PB.progressCount.text);

        // With nothing on the hook, a marker stays; a Destroy contact removes its object by the
        // next frame.
        var empty = Solid("Position");
        Obj("Target", empty);
        Enter(hook.gameObject, empty);
        Host.Run(0.02f);
        Assert.True(empty);
        var rubble = Solid("Destroy");
        Enter(hook.gameObject, rubble);
        Host.Run(0.02f);
        Assert.True(rubble == null);
        hook.SecondTaskAbjects();
        Assert.True(hook.secondPlacingObjects.activeSelf);
        AssertStory("Place modules now");
    }

    [Fact]
    public void HookStopsTheMobileCraneOnLevel4()
    {
        // On level 4, picking up a load stops the mobile crane instead, which is free again by 0.8
        // s.
        Level(4);
        var hook = CraneHook();
        Host.Run(0.02f);
        Enter(hook.gameObject, Solid("Wall", "PickAble"));
        Assert.True(hook.mobileCrane.stop);
        Assert.False(hook.towerCrane.stop);
        Host.Run(0.8f);
        Assert.False(hook.mobileCrane.stop);
    }
}
