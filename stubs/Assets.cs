// Stand-ins for the outside assets the scripts call, with the called members only: the car
// controller (RCC_CarControllerV3), the HUD markers (bl_Hud, bl_HudManager), the touch controls
// (ControlFreak2.CF2Input), the camera rig (com.ootii.Cameras.CameraController) and the third-person
// walking control (ThirdPersonUserControl). They hold what the scripts set; none drives, draws or
// reads a screen.
using System.Collections.Generic;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl;
}

public class bl_Hud : MonoBehaviour
{
    public bool isShown { get; private set; }
    public void Show() => isShown = true;
    public void Hide() => isShown = false;
}

public class bl_HudManager : MonoBehaviour
{
    public Transform LocalPlayer;
}

namespace ControlFreak2
{
    public static class CF2Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The host's touch controls set an axis, from -1 to 1.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0;
    }
}

namespace com.ootii.Cameras
{
    public class CameraController : MonoBehaviour
    {
        public Transform Anchor;
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonUserControl : MonoBehaviour { }
}
