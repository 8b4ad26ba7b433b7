using UnityEngine;

/// <summary>
/// Puts one power-up at a time on a random lane ahead of the player. When the player drives over
/// it, the power-up is applied and handed to the player's score; when its time is up it calls
/// DeactivePowerUp, and the next one is put down.
/// </summary>
public class PowerUpCreator : MonoBehaviour
{
    public static PowerUpCreator instance;

    public BasePowerUp[] powerUps;
    /// <summary>
    /// Metres ahead of the player where a power-up is put down.
    /// </summary>
    public float distanceFromPlayer = 300;

    private Transform playerPos;
    private BasePowerUp createdPowerUp;
    private BasePowerUp activePowerUp;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (powerUps.Length == 0 || activePowerUp != null)
        {
            return;
        }

        if (!playerPos)
        {
            GameObject p = GameObject.FindGameObjectWithTag("PlayerPosition");
            if (p)
            {
                playerPos = p.transform;
            }
            return;
        }

        if (createdPowerUp == null)
        {
            CreatePowerUp();
        }
        else if (playerPos.position.z >= createdPowerUp.transform.position.z)
        {
            // Lanes are 3 m wide, so the player takes it when passing within half a lane.
            if (Mathf.Abs(playerPos.position.x - createdPowerUp.transform.position.x) < 1.5f)
            {
                ApplyPowerUp(createdPowerUp);
            }
            else
            {
                Destroy(createdPowerUp.gameObject);
            }
            createdPowerUp = null;
        }
    }

    /// <summary>
    /// Lane centres are where OpponentCreator puts its cars: x = 2.3 + 3 * lane, 0.42 more for
    /// lanes 2 and 3.
    /// </summary>
    void CreatePowerUp()
    {
        int lane = Random.Range(0, 4);
        createdPowerUp = Instantiate(powerUps[Random.Range(0, powerUps.Length)]);
        createdPowerUp.transform.position = new Vector3(2.3f + 3 * lane + (lane > 1 ? 0.42f : 0), playerPos.position.y, playerPos.position.z + distanceFromPlayer);
    }

    void ApplyPowerUp(BasePowerUp powerUp)
    {
        activePowerUp = powerUp;
        powerUp.ApplyPowerUp();
        PlayerScore.instance.ApplyPowerUp(powerUp);
    }

    public void DeactivePowerUp()
    {
        PlayerScore.instance.DeactivePowerUp(activePowerUp);
        activePowerUp = null;
    }
}
