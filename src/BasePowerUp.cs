/*
 * Timed power-up base: ApplyPowerUp detaches the object, starts a countdown and runs the
 * subclass's ExecutePowerUpTask. Update then recomputes the remaining time each frame, and once it
 * reaches zero, PowerUp_TimeUp notifies PowerUpCreator.instance and destroys the object after a
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BasePowerUp : MonoBehaviour
{
    [HideInInspector]
    public string powerUpHeader;
    [HideInInspector]
    public string powerUpDescription;
    
    public enum PowerUpType { score, key,nitro, doubleScore };
    public PowerUpType powerUpType;
    public ObscuredFloat powerUpTime;
    [HideInInspector]
    public ObscuredFloat remainPowerUpTime;
    private ObscuredFloat startTime;
    protected bool isActive = false;

    public virtual void Start(){ }
   
    public virtual void Update(){
        if (isActive)
        {
            // The check comes before the recompute, so time-up fires on the frame after the
            // remaining time first drops to zero or below.
            if (remainPowerUpTime <= 0)
            {
                isActive = false;
                PowerUp_TimeUp();
            }
            else
                remainPowerUpTime = powerUpTime - (Time.time - startTime);
        }
	}    

    public void ApplyPowerUp()
    {
        // Unparenting stops later moves or destruction of the former parent from carrying this
        // object along.
        transform.parent = null;
        isActive = true;
        startTime = Time.time;
        remainPowerUpTime = powerUpTime;
        ExecutePowerUpTask();
    }

    public virtual void ExecutePowerUpTask(){}

    public virtual void PowerUp_TimeUp()
    {
        PowerUpCreator.instance.DeactivePowerUp();
        DestroyPowerUp();
    }

    protected void DestroyPowerUp()
    {
        StartCoroutine(DestroyPowerUpHandler());
    }

    IEnumerator DestroyPowerUpHandler()
    {
        yield return new WaitForSeconds(1.1f);

        Destroy(gameObject);
    }
}
