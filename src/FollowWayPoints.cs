/*
 * Moves an object along WayPoints.paht_objs at speed, turning smoothly toward the current point
 * and moving on when within reachDistance. At the end of the path, non-animals loop back to the
 * first point and animals stop and play "idle". A traffic object hit by the Player stops and gets
 * a temporary Rigidbody, then resumes after 5 seconds.
 */
using UnityEngine;

public class FollowWayPoints : MonoBehaviour
{
    public WayPoints pathToFollow;
    public int currentWayPointID;
    public float speed;
    public float rotationSpeed = 5.0f;
    private float reachDistance = 1f;

    public bool animal;
    public bool traffic;
    bool once;

    private Vector3 last_position;
    private Vector3 current_position;
    // Start is called before the first frame update
    void Start()
    {
        last_position = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Once an animal has stopped, the index stays at Count, and this return ends all further
        // movement.
        if (currentWayPointID >= pathToFollow.paht_objs.Count)
            return;
        // The distance is measured before the move, so arrival is judged from where the object
        // stood at the start of the frame.
        float distance = Vector3.Distance(pathToFollow.paht_objs[currentWayPointID].position, transform.position);
        transform.position = Vector3.MoveTowards(transform.position, pathToFollow.paht_objs[currentWayPointID].position, Time.deltaTime * speed);
        var rotation = Quaternion.LookRotation(pathToFollow.paht_objs[currentWayPointID].position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);

        if (distance <= reachDistance)
        {
            currentWayPointID += 1;
        }
        if (currentWayPointID>=pathToFollow.paht_objs.Count)
        {
            
           
            if (animal)
            {
                if (!once)
                {
                    speed = 0;
                    gameObject.GetComponent<Animation>().Play("idle");
                }
                else
                {
                    currentWayPointID = 0;
                }
            }
            else
            {
                currentWayPointID = 0;
            }
               
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // The added Rigidbody of mass 1 makes the stopped object react to physics; GoAgain later
        // sets speed to 9 and removes the Rigidbody.
        if(other.gameObject.tag=="Player"&& traffic)
        {
            speed = 0;
            gameObject.AddComponent<Rigidbody>();
            Rigidbody rbody = gameObject.GetComponent<Rigidbody>();
            rbody.mass = 1;
            rbody.interpolation = RigidbodyInterpolation.Interpolate;
            Invoke("GoAgain", 5);
        }
    }

    void GoAgain()
    {
        speed = 9;
        Destroy(gameObject.GetComponent<Rigidbody>());
    }

    private void OnTriggerEnter(Collider other)
    {
        print("Trigger with: " + other.name);
        if (other.gameObject.name=="GameOver")
        {
            Destroy(gameObject);
        }
    }
}
