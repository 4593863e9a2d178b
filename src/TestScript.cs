using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class TestScript : MonoBehaviour
{
    ParticleSystem part;

    public float time;

    // Use this for initialization
    void Start()
    {
        part = GetComponent<ParticleSystem>();
        // A fixed seed makes every replay emit the same particles. The seed is only taken while the
        // system is stopped and its automatic seed is off.
        part.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        part.useAutoRandomSeed = false;
        part.randomSeed = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Restarts each frame and fast-forwards to time, so the frame always shows the state at
        // time.
        part.Simulate(time, true, true);
    }
}
