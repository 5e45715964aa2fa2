/*
 * Plays through the per-level scripts for the milk tanker, milk carrier, trailer, farmer and level
 * controllers, setting the level and task count with Level and reading the progress bar text.
 * Tanker, Carrier and Farmer build players wired to the shared GM and PB. Most handovers follow
 * one timed pattern: entering a Destination brakes the vehicle through Rigidbody drag, the blink
 * screen shows, and about 1.5 s later control, camera anchor and story text pass to the next
 * player while the old one is destroyed. Percentages are completed tasks over taskToDo, truncated:
 * 2 of 3 shows 66%.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class LevelTests : SceneTest
{
    /// <summary>
    /// Tank starts active and trailer, cage and wood start inactive, so each level test can see
    /// which of them the tanker turns on: trailer and wood on level 4, cage on level 6.
    /// </summary>
    MilkTanker Tanker()
    {
        var tanker = Vehicle("Milk tanker").AddComponent<MilkTanker>();
        tanker.GM = GM;
        tanker.PB = PB;
        tanker.tank = Obj("Tank", tanker.gameObject);
        tanker.trailer = Obj("Trailer", tanker.gameObject, false);
        tanker.cage = Obj("Cage", tanker.gameObject, false);
        tanker.wood = Obj("Wood", tanker.gameObject, false);
        return tanker;
    }

    /// <summary>
    /// Driver must be the first child, because the level 3 test expects GetChild(0) to be hidden at
    /// the handover.
    /// </summary>
    MillkCarrier Carrier()
    {
        var carrier = Vehicle("Milk carrier").AddComponent<MillkCarrier>();
        carrier.GM = GM;
        carrier.PB = PB;
        Obj("Driver", carrier.gameObject);
        return carrier;
    }

    /// <summary>
    /// Wires the references the Character tests use; controls and milk start inactive, the carry
    /// point sits 1 up and 1 ahead, and the hand poses are left/right pairs at x -1 and 1.
    /// </summary>
    Character Farmer()
    {
        var farmer = Obj("Farmer");
        farmer.AddComponent<Rigidbody>();
        farmer.AddComponent<ThirdPersonUserControl>();
        var character = farmer.AddComponent<Character>();
        character.controls = Obj("Walk controls", active: false);
        character.baltiMilk = Obj("Milk", active: false);
        character.hideObject = Obj("Cows' markers");
        character.pickObejctParent = Obj("Forage stack");
        character.foragePosition = Obj("Carry point", farmer).transform;
        character.foragePosition.localPosition = new Vector3(0, 1, 1);
        (character.leftHandPoint, character.rightHandPoint) = (Obj("Left hand", farmer), Obj("Right hand", farmer));
        (character.leftInit, character.rightInit, character.leftFinal, character.rightFinal, character.leftHold, character.rightHold) =
            (Point(-1, 1, 0), Point(1, 1, 0), Point(-1, 0, 1), Point(1, 0, 1), Point(-1, 1, 1), Point(1, 1, 1));
        return character;
    }

    [Fact]
    public void ProgressFillsTheBarAndTheLastTaskCompletesTheLevel()
    {
        // With two tasks, each Progress(100) is half the bar: 50% after the first, and the
        // completion panel opens between 1.9 and 2.1 s after the second.
        Level(1, taskToDo: 2);
        Host.Run(0.02f);
        Assert.Equal("0%", PB.progressCount.text);
        PB.Progress(100);
        Host.Run(4);
        Assert.Equal("50%", PB.progressCount.text);
        Assert.False(GM.levelCompletePanel.activeSelf);
        PB.Progress(100);
        Host.Run(1.9f);
        Assert.False(GM.levelCompletePanel.activeSelf);
        Host.Run(0.2f);
        Assert.Equal("100%", PB.progressCount.text);
        AssertPaused(GM.levelCompletePanel);
        // Closing the panel and restoring time must stick: 2.5 s later the panel has not reopened.
        GM.levelCompletePanel.SetActive(false);
        Time.timeScale = 1;
        Host.Run(2.5f);
        Assert.False(GM.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void TheLastLevelShowsTheCreditsInsteadOfLevelComplete()
    {
        // The last level swaps the completion panel for the credits and hides both control sets.
        Level(10);
        Host.Run(0.02f);
        PB.Progress(100);
        Host.Run(5);
        Assert.True(PB.zalrefenCredits.activeSelf);
        Assert.False(PB.allControls.activeSelf);
        Assert.False(PB.craneConstrols.activeSelf);
        Assert.False(GM.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void VehiclesAndTheFarmerEnteringGameOverEndTheGame()
    {
        Level(1);
        var players = new[] { Tanker().gameObject, Carrier().gameObject, Vehicle("Trailer"), Farmer().gameObject };
        // This entry is a plain vehicle until Trailer is added, so it tests the Trailer component.
        players[2].AddComponent<Trailer>();
        var gameOver = Solid("GameOver");
        Host.Run(0.02f);
        // Time, audio and the panel are reset before each player so that every AssertPaused check
        // stands on its own entry.
        foreach (var player in players)
        {
            (Time.timeScale, AudioListener.pause) = (1, false);
            GM.gameOverPanel.SetActive(false);
            Enter(player, gameOver);
            AssertPaused(GM.gameOverPanel);
        }
    }

    [Fact]
    public void TankerAtTheDestinationStopsAndCountsProgress()
    {
        Level(1, taskToDo: 2);
        var tanker = Tanker();
        var destination = Solid("Dairy farm", "Destination");
        Hud.Show();
        Host.Run(0.02f);
        // After 2.1 s the tanker is braked with drag 100, the destination is destroyed, the HUD is
        // hidden and 1 of 2 tasks is counted.
        Enter(tanker.gameObject, destination);
        Host.Run(2.1f);
        Assert.Equal(100, tanker.GetComponent<Rigidbody>().drag);
        Assert.True(destination == null);
        Assert.False(Hud.isShown);
        Assert.Equal("50%", PB.progressCount.text);
    }

    [Fact]
    public void TankerOnLevel4CarriesWoodAndHandsOverToTheMobileCrane()
    {
        Level(4, taskToDo: 2);
        var tanker = Tanker();
        var crane = MobileCrane();
        tanker.mobileCran = crane.gameObject;
        tanker.activeObjects = Obj("Wood walls", active: false);
        tanker.hideObjects = Obj("Road markers");
        var destination = Solid("Site", "Destination");
        // On level 4 the tanker starts as a flatbed: trailer and wood are shown, the tank is
        // hidden and the crane controls are off.
        Host.Run(0.02f);
        Assert.False(tanker.tank.activeSelf);
        Assert.True(tanker.trailer.activeSelf && tanker.wood.activeSelf);
        Assert.False(crane.operatingControls.activeSelf);

        // The blink screen is up one frame after arrival; 1.5 s later the crane is drivable, the
        // walls are shown, the route markers are destroyed rather than hidden, the story is
        // updated and the tanker is gone.
        Enter(tanker.gameObject, destination);
        Host.Run(0.02f);
        Assert.True(GM.blinkScreen.activeSelf);
        Host.Run(1.5f);
        Assert.True(crane.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(tanker.activeObjects.activeSelf);
        Assert.True(tanker.hideObjects == null);
        Assert.True(crane.operatingControls.activeSelf);
        AssertStory("Pick wood walls and place on highlighted area");
        Assert.True(tanker == null);
    }

    [Fact]
    public void TankerOnLevel6CarriesTheCageAndHandsOverToTheAnimals()
    {
        Level(6, taskToDo: 4);
        var tanker = Tanker();
        tanker.activeForSix = Obj("Animals", active: false);
        tanker.camTarget = Obj("Animals' camera target");
        Add<SixthLevel>("SixthLevel");
        var destination = Solid("Farm", "Destination");
        Host.Run(0.02f);
        Assert.True(tanker.cage.activeSelf);
        Assert.False(tanker.tank.activeSelf);

        // 1.6 s after arrival the animals are shown, the camera follows their target and the
        // tanker is destroyed.
        Enter(tanker.gameObject, destination);
        Host.Run(1.6f);
        Assert.True(tanker.activeForSix.activeSelf);
        Assert.Equal(tanker.camTarget.transform, Camera.Anchor);
        Assert.True(tanker == null);
        // Progress counts twice more: 25% (1 of 4) by about 11.4 s into the test and 50% by about
        // 13.6 s.
        Host.Run(9.8f);
        Assert.Equal("25%", PB.progressCount.text);
        Host.Run(2.2f);
        Assert.Equal("50%", PB.progressCount.text);
    }

    [Fact]
    public void CarrierOnLevel3HandsOverToTheParkedTanker()
    {
        Level(3, taskToDo: 2);
        var tanker = Tanker();
        var carrier = Carrier();
        carrier.milkTanker = tanker.gameObject;
        carrier.hud = Hud;
        carrier.activeObjects = Obj("Factory route", active: false);
        carrier.hideObjects = Obj("Farm route");
        var destination = Solid("Tanker", "Destination");
        // The carrier is the driven vehicle at the start, while the tanker is held by drag 200.
        carrier.GetComponent<RCC_CarControllerV3>().canControl = true;
        Host.Run(0.02f);
        Assert.Equal(200, tanker.GetComponent<Rigidbody>().drag);

        // Arrival brakes the carrier with drag 100 and destroys the destination within one frame;
        // after 1.5 s the tanker is released to drag 0 and driven, the carrier and its driver are
        // shut off, the route markers swap and the HUD returns.
        Enter(carrier.gameObject, destination);
        Host.Run(0.02f);
        Assert.Equal(100, carrier.GetComponent<Rigidbody>().drag);
        Assert.True(destination == null);
        Assert.True(GM.blinkScreen.activeSelf);
        Host.Run(1.5f);
        Assert.True(tanker.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.Equal(0, tanker.GetComponent<Rigidbody>().drag);
        Assert.False(carrier.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(carrier.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(carrier.activeObjects.activeSelf);
        Assert.False(carrier.hideObjects.activeSelf);
        Assert.True(Hud.isShown);
        AssertStory("Drive to the Milk factory");
        // 1 of 2 tasks shows 0.6 s after the handover.
        Host.Run(0.6f);
        Assert.Equal("50%", PB.progressCount.text);
    }

    [Fact]
    public void CarrierOnLevel9LeavesABarrelAndACharacterAtEachStop()
    {
        Level(9, taskToDo: 3);
        var carrier = Carrier();
        // Each stop has the HUD marker as child 0 and a hidden character as child 1; only the
        // first stop starts active.
        carrier.positions = new GameObject[2];
        carrier.milkBarrel = new[] { Obj("Barrel 1", carrier.gameObject), Obj("Barrel 2", carrier.gameObject) };
        for (var i = 0; i < 2; i++)
        {
            carrier.positions[i] = Solid("Stop", "Destination");
            Add<bl_Hud>("Marker", carrier.positions[i]).Show();
            Obj("Character", carrier.positions[i], active: false);
        }
        carrier.positions[1].SetActive(false);
        var drag = carrier.GetComponent<Rigidbody>();
        var characters = new GameObject[2];
        Host.Run(0.02f);

        for (var i = 0; i < 2; i++)
        {
            var stop = carrier.positions[i];
            var character = characters[i] = stop.transform.GetChild(1).gameObject;
            stop.SetActive(true);
            // At each stop drag goes to 100 and the marker is hidden at once; after 1.6 s barrel i
            // and the stop are hidden, the next stop is shown only after the first, and the
            // character appears; 5 s later drag drops to 0.1.
            Enter(carrier.gameObject, stop);
            Assert.Equal(100, drag.drag);
            Assert.False(stop.transform.GetChild(0).GetComponent<bl_Hud>().isShown);
            Host.Run(1.6f);
            Assert.False(carrier.milkBarrel[i].activeSelf);
            Assert.False(stop.activeSelf);
            Assert.Equal(i == 0, carrier.positions[1].activeSelf);
            Assert.True(character.activeInHierarchy);
            Assert.Equal(100, drag.drag);
            Host.Run(5);
            Assert.Equal(0.1f, drag.drag);
            AssertStory("Drive to the next point");
            Assert.True(character);
        }
        // The second stop is reached within 10 s of leaving the first: each character still goes
        // 10 s after its own stop.
        Host.Run(4);
        // The stops were entered at about 0.02 s and 6.6 s; at 17.2 s only the first character is
        // gone, and by 23.2 s both are.
        Assert.True(characters[0] == null);
        Assert.True(characters[1]);
        Host.Run(6);
        Assert.True(characters[1] == null);
        Assert.Equal("66%", PB.progressCount.text);
    }

    [Fact]
    public void FarmerMilksTheCowsAndComesBack()
    {
        Level(2, taskToDo: 4);
        var farmer = Farmer();
        var second = Add<SecondLevel>("SecondLevel");
        second.character = farmer.gameObject;
        second.hideObject = Obj("Milking camera");
        second.hideObject1 = Obj("Milking controls");
        second.activeObjects = Obj("Walk markers", active: false);
        second.newPos = new[] { Add<bl_Hud>("Cow 1"), Add<bl_Hud>("Cow 2"), Add<bl_Hud>("Final") };
        second.finalPos = Solid("Dairy");
        // The dairy's collider starts disabled; the loop expects it to be enabled only after the
        // second cow.
        second.finalPos.GetComponent<BoxCollider>().enabled = false;
        Host.Run(0.02f);
        Assert.True(farmer.controls.activeSelf);

        for (var i = 0; i < 2; i++)
        {
            var cow = Solid("Cow", "Cow");
            var milking = Obj("Milking", cow, active: false);
            var marker = Add<bl_Hud>("Marker", cow);
            marker.Show();
            // Touching a cow removes its collider and hides its marker by the next frame; 1.5 s
            // later the farmer is hidden while milking, and 5 s after that he returns with the
            // walk markers and the next marker shown.
            Enter(farmer.gameObject, cow);
            Host.Run(0.02f);
            Assert.Null(cow.GetComponent<BoxCollider>());
            Assert.False(marker.isShown || marker.gameObject.activeSelf);
            Host.Run(1.5f);
            Assert.True(milking.activeSelf && farmer.baltiMilk.activeSelf);
            Assert.False(farmer.gameObject.activeSelf);
            Host.Run(5);
            Assert.True(farmer.gameObject.activeSelf);
            Assert.True(second.activeObjects.activeSelf);
            Assert.True(second.newPos[i + 1].isShown);
            Assert.Equal(i == 1, second.finalPos.GetComponent<BoxCollider>().enabled);
        }
        // 2 cows out of 4 tasks show as 50%.
        Host.Run(2);
        Assert.Equal("50%", PB.progressCount.text);
    }

    [Fact]
    public void FarmerStacksFiveBalesThenHandsOverToTheTrailer()
    {
        Level(7, taskToDo: 6);
        var farmer = Farmer();
        var walking = farmer.GetComponent<ThirdPersonUserControl>();
        var rigidbody = farmer.GetComponent<Rigidbody>();
        farmer.trailer = Vehicle("Trailer", active: false);
        farmer.trailerPos = Point(30, 0, 10, 45);
        farmer.driveControls = Obj("Drive controls", active: false);
        farmer.hideObject7 = Obj("Bale markers");
        farmer.activeObjects7 = Obj("Road markers", active: false);
        Host.Run(0.02f);

        for (var i = 1; i <= 5; i++)
        {
            var bale = Solid("Bale", "PickAble");
            // Grabbing a bale brakes the farmer and stops walking; a second bump in the meantime
            // leaves the next bale tagged PickAble while the first loses its tag, so only one bale
            // is carried at a time.
            Bump(farmer.gameObject, bale);
            Assert.Equal(100, rigidbody.drag);
            Assert.False(walking.enabled);
            var next = Solid("Bale", "PickAble");
            Bump(farmer.gameObject, next);
            Assert.Equal(("Untagged", "PickAble"), (bale.tag, next.tag));
            // After 2.4 s the bale is held by the farmer and walking resumes; dropping it at a
            // ForagePos destroys the point and moves the bale under the stack parent.
            Host.Run(2.4f);
            Assert.Equal(farmer.transform, bale.transform.parent);
            Assert.Equal(0, rigidbody.drag);
            Assert.True(walking.enabled);

            var point = Solid("ForagePos");
            Enter(farmer.gameObject, point);
            Host.Run(2.1f);
            Assert.True(point == null);
            Assert.Equal(farmer.pickObejctParent.transform, bale.transform.parent);
        }
        // The fifth bale raises the blink screen while the farmer still exists; 1.5 s later the
        // trailer sits at trailerPos under control, the HUD follows the main camera and the farmer
        // is destroyed.
        Assert.True(GM.blinkScreen.activeSelf);
        Assert.True(farmer);
        Host.Run(1.5f);
        At(farmer.trailerPos, farmer.trailer);
        Assert.True(farmer.trailer.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(farmer.driveControls.activeSelf && farmer.activeObjects7.activeSelf);
        Assert.True(farmer.hideObject7 == null);
        AssertStory("Drive to the Dairy farm");
        Assert.Equal(MainCamera.transform, HudManager.LocalPlayer);
        Assert.True(farmer == null);
        Host.Run(0.5f);
        // 5 of 6 tasks truncate to 83%.
        Assert.Equal("83%", PB.progressCount.text);
    }

    [Fact]
    public void FarmerLeavesAForagePointAloneWithNothingCarriedAndCountsBarrelsAndCars()
    {
        Level(7, taskToDo: 4);
        var farmer = Farmer();
        var point = Solid("ForagePos");
        Host.Run(0.02f);
        // A ForagePos reached with nothing carried is left in place and counts nothing.
        Enter(farmer.gameObject, point);
        Host.Run(2.1f);
        Assert.True(point);
        Assert.Equal("0%", PB.progressCount.text);

        // Bumping a Barrel or a Car hides its Sign child and each counts a task, so 2 of 4 shows
        // as 50% after 2.1 s.
        foreach (var name in new[] { "Barrel", "Car" })
        {
            var hit = Solid(name);
            var sign = Obj("Sign", hit);
            Bump(farmer.gameObject, hit);
            Assert.False(sign.activeSelf);
        }
        Host.Run(2.1f);
        Assert.Equal("50%", PB.progressCount.text);
    }

    [Fact]
    public void TrailerAtTheDestinationCountsOnLevel7AndHandsOverToTheMobileCraneOnLevel8()
    {
        Level(7, taskToDo: 2);
        var trailer = Vehicle("Trailer").AddComponent<Trailer>();
        var destination = Solid("Dairy farm", "Destination");
        Host.Run(0.02f);
        Enter(trailer.gameObject, destination);
        Host.Run(2.1f);
        // On level 7 the trailer is held with drag 200 at the destination and counts 1 of 2 tasks.
        Assert.Equal(200, trailer.GetComponent<Rigidbody>().drag);
        Assert.True(destination == null);
        Assert.Equal("50%", PB.progressCount.text);

        // The level 8 half is built again after Host.Reset.
        Host.Reset();
        Level(8);
        trailer = Vehicle("Trailer").AddComponent<Trailer>();
        trailer.GetComponent<RCC_CarControllerV3>().canControl = true;
        trailer.mobileCrane = Vehicle("Mobile crane");
        // The crane starts kinematic; the handover is expected to move kinematic from the crane to
        // the trailer, put the trailer at level8NewPosition and unparent the pillars.
        trailer.mobileCrane.GetComponent<Rigidbody>().isKinematic = true;
        trailer.level8NewPosition = Point(-20, 0, 5, 270).gameObject;
        trailer.mobileCranControls = Obj("Crane controls", active: false);
        trailer.pillars = Obj("Pillars", trailer.gameObject);
        Host.Run(0.02f);
        Enter(trailer.gameObject, Solid("Site", "Destination"));
        Host.Run(0.02f);
        Assert.True(GM.blinkScreen.activeSelf);
        Host.Run(1.5f);
        Assert.True(trailer.mobileCrane.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(trailer.mobileCrane.GetComponent<Rigidbody>().isKinematic);
        Assert.False(trailer.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(trailer.GetComponent<Rigidbody>().isKinematic);
        At(trailer.level8NewPosition.transform, trailer.gameObject);
        Assert.True(trailer.mobileCranControls.activeSelf);
        Assert.Equal(trailer.mobileCrane.transform, Camera.Anchor);
        Assert.Null(trailer.pillars.transform.parent);
        AssertStory("Pick pillar structure and place on highlighted area");
    }

    [Fact]
    public void Level8ShowsTheMilkPipeThenHandsOverToTheTanker()
    {
        Level(8);
        var eight = Add<EightLevel>("EightLevel");
        eight.milkPipe = Obj("Milk pipe", active: false);
        eight.milkTanker = Vehicle("Milk tanker");
        // The pipe shows by 9.9 s and the blink screen appears between 9.9 and 10.1 s; 1.5 s later
        // the pipe is hidden and the tanker is drivable.
        Host.Run(9.9f);
        Assert.True(eight.milkPipe.activeSelf);
        Assert.False(GM.blinkScreen.activeSelf);
        Host.Run(0.2f);
        Assert.True(GM.blinkScreen.activeSelf);
        Host.Run(1.5f);
        Assert.False(eight.milkPipe.activeSelf);
        Assert.True(eight.milkTanker.GetComponent<RCC_CarControllerV3>().canControl);
        AssertStory("Drive Milk Tanker to teh milk factory");
    }

    [Fact]
    public void Level6WaitsThenHandsOverToThePlayer()
    {
        Level(6, taskToDo: 2);
        var sixth = Add<SixthLevel>("SixthLevel");
        sixth.player = Vehicle("Tractor", active: false);
        sixth.position = Point(12, 0, -6, 90);
        sixth.driveControls = Obj("Drive controls", active: false);
        sixth.hideObjects = Obj("Animals");
        // The handover starts between 19.9 and 20.1 s; 1.5 s later the tractor is active at
        // position with drive controls and the camera, the animals are destroyed, and 1 of 2 tasks
        // is counted 2.1 s after that.
        Host.Run(19.9f);
        Assert.False(GM.blinkScreen.activeSelf);
        Host.Run(0.2f);
        Assert.True(GM.blinkScreen.activeSelf);
        Host.Run(1.5f);
        Assert.True(sixth.player.activeSelf);
        At(sixth.position, sixth.player);
        Assert.True(sixth.player.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(sixth.driveControls.activeSelf);
        Assert.Equal(sixth.player.transform, Camera.Anchor);
        Assert.True(sixth.hideObjects == null);
        AssertStory("Drive to the dairy farm");
        Host.Run(2.1f);
        Assert.Equal("50%", PB.progressCount.text);
    }
}
