/*
 * Configures a spike on Start from its local z rotation. At 180 degrees its particles begin after
 * a random delay of 0 to 3 seconds. At 0 degrees its collider object is switched off.
 */
using UnityEngine;

public class SpikeParticleManager : MonoBehaviour
{
    public ParticleSystem particle;
    public GameObject collider;

    // Use this for initialization
    void Start()
    {
        particle.Stop();

        if(transform.localRotation.eulerAngles.z == 180)
        {
            // The random delay staggers the start of the effect across spikes.
            Invoke("particleStart", Random.Range(0f, 3f));
        }

        if (transform.localRotation.eulerAngles.z == 0)
        {
            collider.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void particleStart()
    {
        particle.Play();
    }
}
