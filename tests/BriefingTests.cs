/*
 * Checks that level 1's briefing places both vehicles at their start points within one frame and
 * makes the car drivable with its controls up. HideBriefening keeps the panel up at 0.4 s and has
 * it gone by 0.6 s. At that point the time scale is back to 1, the HUD is shown and the camera is
 * the HUD's local player.
 */
using UnityEngine;
using Xunit;

public class BriefingTests : SceneTest
{
    [Fact]
    public void BriefingPlacesTheVehiclesThenSlidesAwayAndShowsTheHud()
    {
        Level(1);
        var car = Vehicle("Car", active: false);
        var second = Vehicle("Second vehicle", active: false);
        Mission.player = car;
        Mission.driver = Obj("Driver", active: false);
        Mission.secondPlayer = second;
        Mission.playerPosition = Point(5, 0, 3, 90);
        Mission.secondPlayerPosition = Point(-4, 0, 8, 180);
        Mission.driveControls = Obj("Drive controls", active: false);
        Mission.hud = Hud;

        Host.Run(0.02f);
        At(Mission.playerPosition, car);
        Assert.True(car.GetComponent<RCC_CarControllerV3>().canControl);
        At(Mission.secondPlayerPosition, second);
        Assert.True(Mission.driveControls.activeSelf);
        AssertStory("Deliver the milk");

        // Time is paused before the tap, which shows that the slide-away still finishes and that
        // the time scale ends at 1.
        Time.timeScale = 0;
        Mission.HideBriefening();
        Host.Run(0.4f);
        Assert.True(Mission.missionPanel.activeSelf);
        Host.Run(0.2f);
        Assert.False(Mission.missionPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(MainCamera.transform, HudManager.LocalPlayer);
        Assert.True(Hud.isShown);
    }
}
