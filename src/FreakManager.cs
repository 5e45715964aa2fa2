/*
 * Copies six ControlFreak2 axes into the two cranes' state fields each frame; the int cast
 * truncates toward zero, so only a full deflection gives 1 or -1, and 0.7 becomes 0.
 */
using UnityEngine;

public class FreakManager : MonoBehaviour
{

    public CranController Crane;
    public MobileTowerCrane mobilerTowerCrane;
    // Update is called once per frame
    void Update()
    {
        Crane.StateRotatPart = (int)ControlFreak2.CF2Input.GetAxis("SCranRotateHor");
        Crane.StateScroll = (int)ControlFreak2.CF2Input.GetAxis("SCranRotateVer");
        mobilerTowerCrane.StateBody = (int)ControlFreak2.CF2Input.GetAxis("MobilerCranRH");
        mobilerTowerCrane.StateLBow= (int)ControlFreak2.CF2Input.GetAxis("MobilerCraneRV");
        mobilerTowerCrane.StateExtexShrink= (int)ControlFreak2.CF2Input.GetAxis("MobilerCraneLH");
        mobilerTowerCrane.DownUpStat= (int)ControlFreak2.CF2Input.GetAxis("MobilerCraneLV");
    }
}
