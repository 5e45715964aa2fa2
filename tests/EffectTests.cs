/*
 * Drives the waypoint follower, object animator, texture scroller and upcoming-object detector in
 * small scenes, stepping time with Host.Run and asserting positions, speeds, materials and scales.
 * Path builds the three-point route that both FollowWayPoints tests share.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    /// <summary>
    /// The route is (0,10), (10,10), (10,0); the first test expects paht_objs to list all three
    /// once OnDrawGizmos has been sent.
    /// </summary>
    WayPoints Path()
    {
        var path = Add<WayPoints>("Path");
        foreach (var (x, z) in new[] { (0, 10), (10, 10), (10, 0) })
            Obj("Point", path.gameObject).transform.position = new Vector3(x, 0, z);
        path.gameObject.SendMessage("OnDrawGizmos");
        return path;
    }

    [Fact]
    public void TrafficFollowsThePathInALoopAndWaitsAfterThePlayerHitsIt()
    {
        var path = Path();
        Assert.Equal(3, path.paht_objs.Count);
        var car = Add<FollowWayPoints>("Car");
        (car.pathToFollow, car.speed, car.traffic) = (path, 10, true);
        // Speed 10 for 0.5 s is 5 units toward (0,0,10), so the car should be at (0,0,5) with yaw
        // 0.
        Host.Run(0.5f);
        Near(new Vector3(0, 0, 5), car.transform.position);
        Near(0, car.transform.eulerAngles.y, 1);
        var reached = new List<int> { 0 };
        // 150 frames of 0.02 s give 30 units, more than the 25 from (0,0,5) past the third point,
        // so the indices should wrap from 2 back to 0.
        for (var frame = 0; frame < 150; frame++)
        {
            Host.Run(0.02f);
            if (car.currentWayPointID != reached[^1])
                reached.Add(car.currentWayPointID);
        }
        Assert.Equal(new[] { 0, 1, 2, 0 }, reached.GetRange(0, 4));

        // Hitting the player stops the car under an interpolated Rigidbody of mass 1; it stays put
        // through 4.9 s, then by 5.1 s drives at speed 9 without the Rigidbody.
        Bump(car.gameObject, Obj("Player", tag: "Player"));
        Assert.Equal(0, car.speed);
        Assert.Equal(1, car.GetComponent<Rigidbody>().mass);
        Assert.Equal(RigidbodyInterpolation.Interpolate, car.GetComponent<Rigidbody>().interpolation);
        var stopped = car.transform.position;
        Host.Run(4.9f);
        Near(stopped, car.transform.position);
        Host.Run(0.2f);
        Assert.Equal(9, car.speed);
        Assert.Null(car.GetComponent<Rigidbody>());

        // Checked a frame later because Unity destroys objects at the end of the frame.
        Enter(car.gameObject, Solid("GameOver"));
        Host.Run(0.02f);
        Assert.True(car == null);
    }

    [Fact]
    public void AnAnimalStopsAtTheEndOfThePathAndIdles()
    {
        var animal = Add<FollowWayPoints>("Cow");
        animal.gameObject.AddComponent<Animation>();
        (animal.pathToFollow, animal.speed, animal.animal) = (Path(), 10, true);
        // The route from the origin is 30 units, done in 3 s at speed 10, so by 4 s the animal has
        // passed the last point and reports index 3.
        Host.Run(4);
        Assert.Equal(0, animal.speed);
        Assert.True(animal.GetComponent<Animation>().IsPlaying("idle"));
        Assert.Equal(3, animal.currentWayPointID);
        Assert.False(float.IsNaN(animal.transform.rotation.w));
    }

    [Fact]
    public void ObjectsBlinkPulseAndBob()
    {
        var blinking = Add<AnimatObjects>("Blinking marker");
        var renderer = blinking.gameObject.AddComponent<MeshRenderer>();
        (blinking.mat1, blinking.mat2) = (renderer.material, new Material());
        var area = Add<AnimatObjects>("Pointing area");
        (area.blinking, area.animatPointingArea, area.animateArea) = (false, true, Obj("Area", area.gameObject));
        var bob = Add<AnimatObjects>("Up and down");
        (bob.blinking, bob.animatUpDown, bob.animateObject) = (false, true, Obj("Arrow", bob.gameObject));

        var (lowest, highest, top) = (1f, 0f, 0f);
        for (var frame = 1; frame <= 75; frame++)
        {
            Host.Run(0.02f);
            // Frames 5, 15 and 25 (0.1, 0.3 and 0.5 s) fall mid-way between swaps and show mat1,
            // mat2, mat1, so the material swaps every 0.2 s.
            if (frame % 10 == 5)
                Assert.Same(frame % 20 == 5 ? blinking.mat1 : blinking.mat2, renderer.material);
            lowest = System.Math.Min(lowest, area.animateArea.transform.localScale.x);
            highest = System.Math.Max(highest, area.animateArea.transform.localScale.x);
            top = System.Math.Max(top, bob.animateObject.transform.localPosition.y);
        }
        // Over 1.5 s the area scale pulses between 0.8 and 1 and the arrow peaks at y 0.44; it is
        // back at 0 by 1.54 s.
        Near(0.8f, lowest);
        Near(1, highest);
        Near(0.44f, top);
        Host.Run(0.04f);
        Near(0, bob.animateObject.transform.localPosition.y);

        blinking.blinking = false;
        Host.Run(0.4f);
        Assert.Same(blinking.mat1, renderer.material);
        Host.Run(0.4f);
        Assert.Same(blinking.mat1, renderer.material);
    }

    [Fact]
    public void TextureScrollsWithTime()
    {
        var scroll = Add<MoveOfset>("Milk flow");
        scroll.gameObject.AddComponent<MeshRenderer>();
        Host.Run(2);
        // An offset of 1 after 2 s is 0.5 per second.
        Near(1, scroll.rend.material.GetTextureOffset("_MainTex").x);
    }

    [Fact]
    public void DetectorRaisesAnUpcomingObjectToHeight8WhileItIsInside()
    {
        var detector = Add<CollisionDetector>("Detector");
        var high = Solid("UpComing");
        high.transform.localPosition = new Vector3(0, 8, 0);
        var low = Solid("UpComing");
        low.transform.localPosition = new Vector3(0, 5, 0);
        // One OnTriggerStay keeps the object moving on later frames; from 5 it reaches 7 in 0.2 s,
        // while one already at 8 stays there.
        detector.gameObject.SendMessage("OnTriggerStay", high.GetComponent<Collider>());
        Host.Run(0.5f);
        Near(8, high.transform.localPosition.y);
        detector.gameObject.SendMessage("OnTriggerStay", low.GetComponent<Collider>());
        Host.Run(0.2f);
        Near(7, low.transform.localPosition.y);
        // Exit freezes it at 7; a new Stay resumes the climb, which is capped near 8.
        detector.gameObject.SendMessage("OnTriggerExit", low.GetComponent<Collider>());
        Host.Run(0.2f);
        Near(7, low.transform.localPosition.y);
        detector.gameObject.SendMessage("OnTriggerStay", low.GetComponent<Collider>());
        Host.Run(0.5f);
        Assert.InRange(low.transform.localPosition.y, 8, 8.2f);
    }
}
