/*
 * Checkpoint trigger: when an object tagged Player enters, it plays a sound at the checkpoint,
 * activates the linked next checkpoint if one is set, and destroys itself.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    Communicator stats;
    public GameObject nextCheckPoint;
    public AudioClip CheckPointSound;

    // Use this for initialization
    void Start()
    {
        stats = Communicator.GetInstance();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            AudioSource.PlayClipAtPoint(CheckPointSound, transform.position);

            if (nextCheckPoint != null)
            {
                nextCheckPoint.gameObject.SetActive(true);
            }

            // Destroying it means each checkpoint fires once.
            Destroy(gameObject);
        }
    }
}
