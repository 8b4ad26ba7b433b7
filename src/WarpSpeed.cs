/*
 * Speed-streak particle effect that follows the player's car. Each frame it stretches the
 * particles in proportion to the drivetrain speed. While the speed is above 30 it emits a burst of
 * emitNumber particles at most once every emitDelay seconds. It also moves itself to the player's
 * car position plus offset.
 */
using UnityEngine;

public class WarpSpeed : MonoBehaviour
{

    ParticleSystem particles;
    ParticleSystemRenderer rend;
    public float speedNormalizer = 10;

    public int emitNumber = 3;
    public float emitDelay = 0.05f;

    public Vector3 offset;

    Transform myTransform, playerTransform;

    CarDriveTrain drivetrain;

    private float lastEmitTime;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        rend = particles.GetComponent<ParticleSystemRenderer>();
        myTransform = transform;

        // The drivetrain may still be null here, so Update looks it up again until it exists.
        drivetrain = SceneLoader.instance.playerDriveTrain;

        playerTransform = SceneLoader.instance.playerCarPosition.transform;
    }

    void Update()
    {
        if (drivetrain == null)
        {
            drivetrain = SceneLoader.instance.playerDriveTrain;
            // Nothing to follow until the player's car is built.
            if (drivetrain == null) return;
        }

        // For example, a speed of 50 with speedNormalizer 10 gives a velocity scale of 5.
        rend.velocityScale = drivetrain.m_speed / speedNormalizer;

        // With emitDelay 0.05 this allows at most about 20 bursts per second, and fewer at low
        // frame rates.
        if (drivetrain.m_speed > 30 && lastEmitTime + emitDelay < Time.time)
        {
            particles.Emit(emitNumber);
            lastEmitTime = Time.time;
        }

        // The offset is added in world space, so it does not turn with the car.
        myTransform.position = new Vector3(playerTransform.position.x + offset.x, playerTransform.position.y + offset.y, playerTransform.position.z + offset.z);
    }
}
