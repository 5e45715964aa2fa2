using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
    private bool moveUp;
    private GameObject upcomingObject;

    /// <summary>
    /// Stay fires on every physics step while inside, so the target is kept up to date.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name == "UpComing")
        {
            upcomingObject = other.gameObject;
            moveUp = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "UpComing")
        {
            upcomingObject = null;
            moveUp = false;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (moveUp)
            if (upcomingObject)
            {
                // The object rises at 10 units per second while its local Y is below 8.
                if (upcomingObject.transform.localPosition.y >= 8f)
                    return;
                upcomingObject.transform.Translate(Vector3.up * 10 * Time.deltaTime);
            }
    }
}
