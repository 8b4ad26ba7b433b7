/*
 * Builds up one run's score and driving statistics from the player car's position and speed, once
 * per call to UpdatePlayerScore. Start sets the static instance and waits for SceneLoader to
 * provide the drive train. It then passes this object to every MissionBase on the Mission object.
 * Each scored frame converts speed once and runs the near-miss streak check and the high-speed,
 * opposite-line, brake, nitro, horn and time-trial trackers. It then stores the z position that
 * those trackers measure against on the next frame. These trackers share one pattern: a current
 * run grows while its condition holds, and when the condition lapses the run is added to a total,
 * compared with a maximum and reset to zero.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class PlayerScore : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Start, so it stays null until that coroutine has begun.
    /// </summary>
    public static PlayerScore instance;

    public bool gameEnded = false;
    /// <summary>
    /// The obscured types from the anti-cheat library keep these values encoded in memory, while
    /// they still read and write like float and int.
    /// </summary>
    public ObscuredFloat score = 0;
    public ObscuredInt nearMissCount = 0;
    public ObscuredInt comboCount = 0;
    public ObscuredFloat totalDistance = 0;

    public int leftNearMissCount = 0;
    public int rightNearMissCount = 0;
    /// <summary>
    /// Counts the near misses in the current streak after its first one.
    /// CheckContinuousNearMissValue folds it into the max and total fields below when the streak
    /// ends.
    /// </summary>
    public int continuousNearMissCount = 0;
    public int maxContinuousNearMissCount = 0;
    public int totalContinuousNearMissCount = 0;
    public int doubleNearMissCount = 0;
    /// <summary>
    /// Holds 1 after a left near miss, -1 after a right one and 0 only before the first;
    /// CheckDoubleNearMiss compares the next miss against it.
    /// </summary>
    public int nearMissDirection = 0;
    /// <summary>
    /// Time value passed in with the latest near miss. Both the streak window and the double window
    /// are measured from it.
    /// </summary>
    public float lastNearMissTime = 0;
    /// <summary>
    /// The z position at the end of the last scored frame. Every distance and score step treats
    /// current z minus this value as that frame's travel, so the first scored frame counts the
    /// whole z from 0.
    /// </summary>
    public float lastPlayerPos = 0;

    public float totalPlayTime = 0;

    //High Speed Params:
    [Space(5), Header("High Speed Params:")]
    public ObscuredFloat highSpeedTime = 0;
    /// <summary>
    /// The current high-speed run, as z travel divided by 1000; the total and max fields beside it
    /// change only when a run ends.
    /// </summary>
    public float highSpeedDistance = 0;
    public float maxHighSpeedValue = 0;
    public float totalHighSpeedDistance = 0;
    public float maxHighSpeedDistance = 0;
    public float totalHighSpeedTime = 0;
    public float maxHighSpeedTime = 0;
    public bool isBiDirectionalRoad = false;

    public float totalOppositeLineDistance = 0;
    public float maxOppositeLineDistance = 0;
    public float totalOppositeLineTime = 0;
    public float maxOppositeLineTime = 0;
    public float maxHighSpeedInOppositeLine = 0;

    //Opposite Line Params:
    [Space(5), Header("Opposite Line Params:")]
    public ObscuredFloat oppositeLineDistance = 0;
    public ObscuredFloat oppositeLineTime = 0;
    private bool isBraking = false;
    
    //Brake Params:
    [Space(5), Header("Brake Params:")]
    public float brakeDistance = 0;
    public float brakeTime = 0;
    public int brakeNumber = 0;
    public float totalBrakeDistance = 0;
    public float maxBrakeDistance = 0;
    public float totalBrakeTime = 0;
    public float maxBrakeTime = 0;
    
    //Nitro Params:
    [Space(5), Header("Nitro Params:")]
    public float nitroDistance = 0;
    public float nitroTime = 0;
    public int nitroNumber = 0;
    public float totalNitroDistance = 0;
    public float maxNitroDistance = 0;
    public float totalNitroTime = 0;
    public float maxNitroTime = 0;
    private bool isNitroing = false;
   
    //Horn Params:
    [Space(5), Header("Horn Params:")]
    public float hornDistance = 0;
    public float hornTime = 0;
    public int hornNumber = 0;
    public float totalHornDistance = 0;
    public float maxHornDistance = 0;
    public float totalHornTime = 0;
    public float maxHornTime = 0;
    private bool isHorning = false;

    //GamePlay Params:
    [HideInInspector] public float maxTimeTrailTime = 0;
    [Header("GamePlay Params:"),Space(5)]
    [HideInInspector] public float continuousNMTimeInterval = 4.0f;
    /// <summary>
    /// Shorter window within which a miss on the other side doubles the award.
    /// </summary>
    [HideInInspector] public float doubleTimeInterval = 0.2f;
    /// <summary>
    /// Time-trial countdown in seconds. Near misses add to it, crashes take 5 off, and
    /// CalculateTimeTrialParams ends the run when it reaches zero.
    /// </summary>
    public float timeTrailTime = 10;
    public float dailyBonusTime = 30;
    [HideInInspector] public float maxDailyBonusTime = 0;
    
    /// <summary>
    /// Score multiplier: 1 normally and 2 while a doubleScore power-up is active. It scales points,
    /// bonuses and the distance score.
    /// </summary>
    public ObscuredInt doubleScore_PowerUp = 1;

    public Transform playerPos;
    public CarDriveTrain driveTrain;
    public PlayerHornController hornController;

    private IngameMenu inGameMenuHandler;
    
    public BasePowerUp powerUp;

    IEnumerator Start()
    {
        // Assigned before the wait below, so the instance can be reached while the drive train is
        // still loading.
        instance = this;
        // Keeps the configured starting values of both countdowns before anything decrements them.
        maxTimeTrailTime = timeTrailTime;
        maxDailyBonusTime = dailyBonusTime;
        playerPos = GameObject.FindGameObjectWithTag("PlayerPosition").transform;
        if (StaticValues.gameModeDirection == StaticValues.GameModeDirection.twoWay)
        {
            isBiDirectionalRoad = true;
        }
        // Checks once per frame until SceneLoader exposes the player drive train; the loop has no
        // time limit.
        while (SceneLoader.instance.playerDriveTrain == null)
        {
            yield return null;
        }
        driveTrain = SceneLoader.instance.playerDriveTrain;
        hornController = driveTrain.GetComponent<PlayerHornController>();

        // Missions receive this object only after the drive train and horn controller are known.
        SetMissionPlayerScore();
    }

    public void SetMissionPlayerScore()
    {
        GameObject mission = GameObject.FindGameObjectWithTag("Mission");
        if (mission)
        {
            MissionBase[] missions = mission.GetComponents<MissionBase>();
            foreach (MissionBase m in missions)
            {
                m.SetPlayerScore(this);
            }
        }
    }

    public void SetIngameMenuHandler(IngameMenu menuHandler)
    {
        inGameMenuHandler = menuHandler;
    }

    public void UpdatePlayerScore()
    {
        // Covers calls that arrive before Start has finished waiting, by reading the drive train
        // from SceneLoader directly.
        if (driveTrain == null)
        {
            driveTrain = SceneLoader.instance.playerDriveTrain;
            hornController = driveTrain.GetComponent<PlayerHornController>();
        }

        // Overwritten on every call from the absolute z divided by 1000 rather than summed frame
        // by frame, so it also advances in free ride.
        totalDistance = playerPos.position.z / 1000;
        totalPlayTime += Time.deltaTime;

        // In free-ride mode only distance and play time advance; the trackers and lastPlayerPos
        // are left untouched.
        if (StaticValues.gameMode != StaticValues.GameMode.freeRide)
        {
            // Speed is GetSpeed scaled by 3.6. Every speed threshold in this class (30, 60, 100)
            // uses this scaled value.
            float speed = driveTrain.GetSpeed() * 3.6f;
            CheckContinuousNearMissValue(speed);
            CalculateHighSpeedParams(speed);
            CalculateOppositeLineParams(speed);
            CalculateBrakeParams(speed);
            CalculateNitroParams();
            CalculateHornParams();
            CalculateTimeTrialParams();
            // Stored last because each tracker above measures this frame's travel as current z
            // minus the previous value.
            lastPlayerPos = playerPos.position.z;
        }
    }

    void CalculateDailyBonusTime()
    {
        dailyBonusTime -= Time.deltaTime;
        if (dailyBonusTime <= 0 && inGameMenuHandler != null)
        {
            inGameMenuHandler.enabled = false;
            PlayerStrikeDetection.instance.EndTimeTrailTime(this);
        }
    }

    public void CommitUnsavedData()
    {
        // Passing speed 0 falls below every speed threshold. Open high-speed and opposite-line
        // runs, and an open brake run, are folded into their totals and maximums, and the distance
        // score adds nothing because its multiplier is 0.
        CalculateHighSpeedParams(0.0f);
                                           
        CalculateOppositeLineParams(0.0f); 
                                           
        CalculateBrakeParams(0.0f);        
                                         
        // Nitro and horn runs close here only if their own condition is already false, for example
        // once gameEnded is true.
        CalculateNitroParams();            
                                          
        CalculateHornParams();             
                                          
        // In time-trial mode this also takes one more Time.deltaTime off the countdown.
        CalculateTimeTrialParams();        
    }

    public void ApplyPowerUp(BasePowerUp powerUp)
    {
        this.powerUp = powerUp;
        // Only the doubleScore type changes scoring; any other type is just remembered in powerUp.
        switch(powerUp.powerUpType)
        {
            case BasePowerUp.PowerUpType.doubleScore:
                doubleScore_PowerUp = 2;
                break;
        }
    }

    public void DeactivePowerUp(BasePowerUp powerUp)
    {
        // Clears the stored power-up whichever one is passed in, but resets the multiplier only
        // for doubleScore.
        this.powerUp = null;
        switch (powerUp.powerUpType)
        {
            case BasePowerUp.PowerUpType.doubleScore:
                doubleScore_PowerUp = 1;
                break;
        }
    }

    public void CheckContinuousNearMissValue(float speed)
    {
        // Runs every scored frame. The streak ends once the window since the last near miss has
        // passed or speed drops under 100. The streak is then added to the total, raises the max
        // if larger, and streak and combo are zeroed. Later frames in the same state add 0.
        if (Time.time > (lastNearMissTime + continuousNMTimeInterval) || speed < 100)
        {
            if (continuousNearMissCount > maxContinuousNearMissCount)
            {
                maxContinuousNearMissCount = continuousNearMissCount;
            }
            totalContinuousNearMissCount += continuousNearMissCount;
            continuousNearMissCount = 0;
            comboCount = 0;
        }
    }

    public void AddNearMissScore(bool isLeftNearMiss, float nearMissTime)
    {
        float speed = driveTrain.GetSpeed() * 3.6f;
        // Near misses under 100 are ignored, as are modes with no case below, such as free ride.
        if (speed >= 100)
        {
            switch (StaticValues.gameMode)
            {
                case StaticValues.GameMode.endless:
                case StaticValues.GameMode.tutorial:
                    ExecuteScoreNearMiss(isLeftNearMiss, nearMissTime);
                    break;
                case StaticValues.GameMode.timeTrail:
                    ExecuteTimeNearMiss(isLeftNearMiss, nearMissTime, 0.5f);
                    break;
                case StaticValues.GameMode.dailyBonus:
                    ExecuteCashNearMiss(isLeftNearMiss, nearMissTime);
                    break;
                case StaticValues.GameMode.career:
                    ExecuteCareerNearMiss(isLeftNearMiss, nearMissTime);
                    break;
            }
        }
    }

    void ExecuteCareerNearMiss(bool isLeftNearMiss, float nearMissTime)
    {
        // Career near miss: points are computed as in ExecuteScoreNearMiss, but the scoreboard
        // shows the career's near-miss prize instead of points, and the miss is reported to the
        // active career.
        float prize = SharedMenuData.activeCareer.nearMissPrizeTime;
        float speed = driveTrain.GetSpeed() * 3.6f;

        int score = 100;
        int bonus = 0;
        int doubleNM = 1;

        // A miss continues the streak only if one was already counted and this one falls inside
        // continuousNMTimeInterval of the previous one. Otherwise the base 100 stands and there is
        // no bonus.
        if (nearMissCount > 0 && nearMissTime < lastNearMissTime + continuousNMTimeInterval)
        {
            doubleNM = CheckDoubleNearMiss(isLeftNearMiss, nearMissTime);
            continuousNearMissCount++;
            comboCount++;
            // Speed caps the combo: at 130 the cap is (130-100)/5+1 = 7, so combo 3 gives 300 and
            // combo 9 gives 700. At exactly 100 the cap is 1, so every miss gives 100.
            int comboScale = Mathf.Clamp(comboCount, 1, (int)((speed - 100) / 5) + 1);
            score = 100 * comboScale;
            if (doubleNM > 1)
            {
                // The bonus uses the score before the multiplier below is applied. For example,
                // 300 with a double near miss and the power-up gives 300*2*2 = 1200.
                bonus = score * doubleNM * doubleScore_PowerUp;
            }
        }
        // With the power-up, 300 becomes 600 here, so the total added below is 600 + 1200 = 1800.
        score *= doubleScore_PowerUp;
        SharedMenuData.activeCareer.AddNearMissTime();
        
        float lPrize = -1;
        float rPrize = -1;
        if (!isLeftNearMiss)
        {
            // For a right-side miss the second scoreboard argument carries the prize and the first
            // is -1, the same positions ExecuteScoreNearMiss uses.
            lPrize = prize;
            rightNearMissCount++;
            nearMissDirection = -1;
        }
        else
        {
            rPrize = prize;
            leftNearMissCount++;
            nearMissDirection = 1;
        }

        // The total is recomputed from the two side counters rather than incremented.
        nearMissCount = leftNearMissCount + rightNearMissCount;
        inGameMenuHandler.SetScoreBoard(rPrize, lPrize, 0, 0);

        this.score += (score + bonus);
        // A miss that opens a new streak leaves comboCount at 0, so it is raised to 1 here. The
        // next miss inside the window then counts as combo 2.
        if (comboCount == 0)
        {
            comboCount++;
        }
        // Updated last so that the window test and CheckDoubleNearMiss above compared against the
        // previous miss.
        lastNearMissTime = nearMissTime;
        SharedMenuData.gameSoundController.PlayNearMiss(playerPos.position);
    }

    void ExecuteTimeNearMiss(bool isLeftNearMiss, float nearMissTime, float prizeTime)
    {
        // Time-trial near miss. Besides points, it adds prizeTime seconds to the countdown,
        // doubled for a double near miss: 0.5 s or 1.0 s with the value AddNearMissScore passes.
        float speed = driveTrain.GetSpeed() * 3.6f;
        int score = 100;
        int bonus = 0;
        int doubleNM = 1;

        if (nearMissCount > 0 && nearMissTime < lastNearMissTime + continuousNMTimeInterval)
        {
            doubleNM = CheckDoubleNearMiss(isLeftNearMiss, nearMissTime);
            continuousNearMissCount++;
            comboCount++;
            int comboScale = Mathf.Clamp(comboCount, 1, (int)((speed - 100) / 5) + 1);
            score = 100 * comboScale;
            if (doubleNM > 1)
            {
                bonus = score * doubleNM * doubleScore_PowerUp;
            }
        }
        score *= doubleScore_PowerUp;

        float rPrize = -1;
        float lPrize = -1;
        if (!isLeftNearMiss)
        {
            rPrize = score;
            rightNearMissCount++;
            nearMissDirection = -1;
        }
        else
        {
            lPrize = score;
            leftNearMissCount++;
            nearMissDirection = 1;
        }

        timeTrailTime += prizeTime * doubleNM;

        nearMissCount = leftNearMissCount + rightNearMissCount;
        // The third argument is the time gained. The bonus is added to the score only after this
        // call, so the side value shown excludes it.
        inGameMenuHandler.SetScoreBoard(lPrize, rPrize, prizeTime * doubleNM, 0);

        score += bonus;
        this.score += (score);
        if (comboCount == 0)
        {
            comboCount++;
        }
        lastNearMissTime = nearMissTime;
        SharedMenuData.gameSoundController.PlayNearMiss(playerPos.position);
    }

    void ExecuteCashNearMiss(bool isLeftNearMiss, float nearMissTime)
    {
        // Daily-bonus near miss; it scores and reports exactly as ExecuteCareerNearMiss, including
        // the prize read from the active career.
        float prize = SharedMenuData.activeCareer.nearMissPrizeTime;
        float speed = driveTrain.GetSpeed() * 3.6f;

        int score = 100;
        int bonus = 0;
        int doubleNM = 1;

        if (nearMissCount > 0 && nearMissTime < lastNearMissTime + continuousNMTimeInterval)
        {
            doubleNM = CheckDoubleNearMiss(isLeftNearMiss, nearMissTime);
            continuousNearMissCount++;
            comboCount++;
            int comboScale = Mathf.Clamp(comboCount, 1, (int)((speed - 100) / 5) + 1);
            score = 100 * comboScale;
            if (doubleNM > 1)
            {
                bonus = score * doubleNM * doubleScore_PowerUp;
            }
        }
        score *= doubleScore_PowerUp;
        SharedMenuData.activeCareer.AddNearMissTime();
        
        float lPrize = -1;
        float rPrize = -1;
        if (!isLeftNearMiss)
        {
            lPrize = prize;
            rightNearMissCount++;
            nearMissDirection = -1;
        }
        else
        {
            rPrize = prize;
            leftNearMissCount++;
            nearMissDirection = 1;
        }

        nearMissCount = leftNearMissCount + rightNearMissCount;
        inGameMenuHandler.SetScoreBoard(rPrize, lPrize, 0, 0);

        this.score += (score + bonus);
        if (comboCount == 0)
        {
            comboCount++;
        }
        lastNearMissTime = nearMissTime;
        SharedMenuData.gameSoundController.PlayNearMiss(playerPos.position);
    }

    void ExecuteScoreNearMiss(bool isLeftNearMiss, float nearMissTime)
    {
        // Endless and tutorial near miss. The side value shown is this miss's points, and the
        // scoreboard also receives the bonus and the current multiplier.
        float speed = driveTrain.GetSpeed() * 3.6f;
        int score = 100;
        int bonus = 0;
        int doubleNM = 1;
        
        if (nearMissCount > 0 && nearMissTime < lastNearMissTime + continuousNMTimeInterval)
        {
            doubleNM = CheckDoubleNearMiss(isLeftNearMiss, nearMissTime);
            continuousNearMissCount++;
            comboCount++;
            // For example, the second miss of a streak at 120 has a cap of (120-100)/5+1 = 5 and
            // combo 2, so it scores 200.
            int comboScale = Mathf.Clamp(comboCount, 1, (int)((speed - 100) / 5) + 1);
            score = 100 * comboScale;
            if (doubleNM > 1)
            {
                bonus = score * doubleNM * doubleScore_PowerUp;
            }
        }
        score *= doubleScore_PowerUp;

        float rPrize = -1;
        float lPrize = -1;
        if (!isLeftNearMiss)
        {
            rPrize = score;
            rightNearMissCount++;
            nearMissDirection = -1;
        }
        else
        {
            lPrize = score;
            leftNearMissCount++;
            nearMissDirection = 1;
        }

        nearMissCount = leftNearMissCount + rightNearMissCount;
        inGameMenuHandler.SetScoreBoard(lPrize, rPrize, bonus, doubleScore_PowerUp);

        this.score += (score + bonus);
        if (comboCount == 0)
        {
            comboCount++;
        }
        lastNearMissTime = nearMissTime;
        SharedMenuData.gameSoundController.PlayNearMiss(playerPos.position);
    }

    public void ApplyCrashPenalty()
    {
        Debug.Log("Penalty Applied");
        if (StaticValues.gameMode == StaticValues.GameMode.timeTrail)
        {
            // A crash in time trial costs 5 seconds of countdown instead of points.
            inGameMenuHandler.SetScoreBoard(0, 0, -5, 0);
            timeTrailTime -= 5;
        }
        else
        {
            // Other modes lose a tenth of the current score: 2500 drops by 250 to 2250, and the
            // loss is shown as a negative value.
            float penaltyScore = score / 10;
            inGameMenuHandler.SetScoreBoard(0, 0, -penaltyScore, 0);

            score -= penaltyScore;
        }
    }

    /// <summary>
    /// The parameter is the isLeft flag and is compared against the stored nearMissDirection.
    /// A double needs two misses on opposite sides within doubleTimeInterval (0.2 s).
    /// </summary>
    int CheckDoubleNearMiss(bool isLeftNearMiss, float nearMissTime)
    {
        // For example, a left miss at 10.00 sets direction 1. A right miss at 10.15 gives
        // tempDirection -1, so this returns 2 and increments doubleNearMissCount. Callers must run
        // this before they overwrite nearMissDirection and lastNearMissTime.
        int doubleMP = 1;
        if (nearMissTime < lastNearMissTime + doubleTimeInterval)
        {
            int tempDirection = isLeftNearMiss == true ? 1 : -1;
            if (this.nearMissDirection != 0 && this.nearMissDirection != tempDirection)
            {
                doubleMP = 2;
                doubleNearMissCount++;
            }
        }
        return doubleMP;
    }

    /// <summary>
    /// Updates the top speed, then adds this frame's distance score and extends or closes the
    /// high-speed distance and time runs.
    /// </summary>
    public void CalculateHighSpeedParams(float speed)
    {
        if (speed > maxHighSpeedValue)
        {
            maxHighSpeedValue = speed;
        }
        SetHighSpeedScore(speed);
        SetHighSpeedDistance(speed);
        SetHighSpeedTime(speed);
    }

    void SetHighSpeedScore(float speed)
    {
        int mP = 0;
        // The first matching case wins: 3 on the opposite side of a two-way road at 60 or more, 2
        // at 100 or more, 1 at 60 or more, and 0 otherwise.
        if (isBiDirectionalRoad && CalculateOrginalLineNumber() < 1.26f && speed >= 60)
        {
            mP = 3;
        }
        else if (speed >= 100)
        {
            mP = 2;
        }
        else if (speed >= 60)
        {
            mP = 1;
        }
        // Scaled by mission number plus one and by the power-up multiplier, so mission 2 with the
        // power-up turns a base of 2 into 12.
        mP *= (int)(StaticValues.missionNumber + 1) * doubleScore_PowerUp;
        // Score grows with this frame's z travel: 40 units at 120 on the player's own side,
        // mission 0, no power-up, adds 40 * 2 = 80.
        score += (playerPos.position.z - lastPlayerPos) * mP;
    }

    void SetHighSpeedDistance(float speed)
    {
        // The run grows by z travel over 1000 while speed is 100 or more. The first slower frame
        // adds it to the total, updates the max and zeroes it.
        if (speed >= 100)
        {
            highSpeedDistance += (playerPos.position.z - lastPlayerPos) / 1000;
        }
        else
        {
            totalHighSpeedDistance += highSpeedDistance;
            if (highSpeedDistance > maxHighSpeedDistance)
            {
                maxHighSpeedDistance = highSpeedDistance;
            }
            highSpeedDistance = 0;
        }
    }

    void SetHighSpeedTime(float speed)
    {
        if (speed >= 100)
        {
            highSpeedTime += Time.deltaTime;
        }
        else
        {
            totalHighSpeedTime += highSpeedTime;
            if (highSpeedTime > maxHighSpeedTime)
            {
                maxHighSpeedTime = highSpeedTime;
            }
            highSpeedTime = 0;
        }
    }

    /// <summary>
    /// Returns only the current run, which is 0 whenever speed is under 100, not the accumulated
    /// total.
    /// </summary>
    public float GetHighSpeedTime()
    {
        return highSpeedTime;
    }

    void CalculateOppositeLineParams(float speed)
    {
        // Any lane value under 1.26 counts as the opposite side, but only on a two-way road.
        // Elsewhere speed 0 is passed so an open run is closed.
        if (isBiDirectionalRoad && CalculateOrginalLineNumber() < 1.26f)
        {
            if (speed > maxHighSpeedInOppositeLine)
            {
                maxHighSpeedInOppositeLine = speed;
            }
            SetOppositeLineDistance(speed);
            SetOppositeLineTime(speed);
        }
        else
        {
            SetOppositeLineDistance(0.0f);
            SetOppositeLineTime(0.0f);
        }
    }

    void SetOppositeLineDistance(float speed)
    {
        // The threshold here is 60, lower than the 100 used for high-speed runs.
        if (speed >= 60)
        {
            oppositeLineDistance += (playerPos.position.z - lastPlayerPos) / 1000;
        }
        else
        {
            totalOppositeLineDistance += oppositeLineDistance;
            if (oppositeLineDistance > maxOppositeLineDistance)
            {
                maxOppositeLineDistance = oppositeLineDistance;
            }
            oppositeLineDistance = 0;
        }
    }

    void SetOppositeLineTime(float speed)
    {
        if (speed >= 60)
        {
            oppositeLineTime += Time.deltaTime;
        }
        else
        {
            totalOppositeLineTime += oppositeLineTime;
            if (oppositeLineTime > maxOppositeLineTime)
            {
                maxOppositeLineTime = oppositeLineTime;
            }
            oppositeLineTime = 0;
        }
    }

    /// <summary>
    /// Returns the current opposite-line run in seconds; it resets to 0 when the run ends.
    /// </summary>
    public float GetOppositeLineTime()
    {
        return oppositeLineTime;
    }

    void CalculateBrakeParams(float speed)
    {
        // A braking run needs brakeFactor above 0 and speed over 30. isBraking makes the closing
        // branch run once per run, and brakeNumber counts completed runs.
        if (driveTrain.brakeFactor > 0 && speed > 30)
        {
            isBraking = true;
            brakeDistance += (playerPos.position.z - lastPlayerPos) / 1000;
            brakeTime += Time.deltaTime;
        }
        else if (isBraking)
        {
            totalBrakeDistance += brakeDistance;
            totalBrakeTime += brakeTime;

            if (brakeDistance > maxBrakeDistance)
            {
                maxBrakeDistance = brakeDistance;
            }
            brakeDistance = 0;

            if (brakeTime > maxBrakeTime)
            {
                maxBrakeTime = brakeTime;
            }
            brakeTime = 0;

            brakeNumber++;
            isBraking = false;
        }
    }

    void CalculateNitroParams()
    {
        // Same pattern for nitro, keyed on nitroFactor with no speed limit, and ended by
        // gameEnded.
        if (driveTrain.nitroFactor > 0 && gameEnded == false)
        {
            isNitroing = true;
            nitroDistance += (playerPos.position.z - lastPlayerPos) / 1000;
            nitroTime += Time.deltaTime;
        }
        else if (isNitroing)
        {
            totalNitroDistance += nitroDistance;
            totalNitroTime += nitroTime;

            if (nitroDistance > maxNitroDistance)
            {
                maxNitroDistance = nitroDistance;
            }
            nitroDistance = 0;

            if (nitroTime > maxNitroTime)
            {
                maxNitroTime = nitroTime;
            }
            nitroTime = 0;

            nitroNumber++;
            isNitroing = false;
        }
    }

    void CalculateHornParams()
    {
        // Horn runs need a horn controller reporting isActive; a missing controller counts as not
        // horning.
        if (hornController && hornController.isActive && gameEnded == false)
        {
            isHorning = true;
            hornDistance += (playerPos.position.z - lastPlayerPos) / 1000;
            hornTime += Time.deltaTime;
        }
        else if (isHorning)
        {
            totalHornDistance += hornDistance;

            if (hornDistance > maxHornDistance)
            {
                maxHornDistance = hornDistance;
            }
            hornDistance = 0;
            totalHornTime += hornTime;

            if (hornTime > maxHornTime)
            {
                maxHornTime = hornTime;
            }
            hornTime = 0;

            hornNumber++;
            isHorning = false;
        }
    }

    void CalculateTimeTrialParams()
    {
        if (StaticValues.gameMode == StaticValues.GameMode.timeTrail)
        {
            timeTrailTime -= Time.deltaTime;
            // At or below zero, and only with a menu handler set, the menu is disabled and
            // PlayerStrikeDetection ends the run.
            if (timeTrailTime <= 0 && inGameMenuHandler != null)
            {
                inGameMenuHandler.enabled = false;
                PlayerStrikeDetection.instance.EndTimeTrailTime(this);
            }
        }
    }

    public int CalculateLineNumber()
    {
        float playerX = playerPos.position.x;
        float lineNumber = 0;

        // Shifts x by 2.3 and divides by 3. Then, by band: under 0.22 is 0, 0.72 up to 1.26 is 1,
        // 1.88 up to 2.40 is 2, and 2.90 and up is 3.
        playerX -= 2.3f;
        lineNumber = playerX / 3;

        if (lineNumber < 0.22f)
        {
            return 0;
        }
        else if (lineNumber >= 0.72f && lineNumber < 1.26f)
        {
            return 1;
        }
        else if (lineNumber >= 1.88f && lineNumber < 2.40f)
        {
            return 2;
        }
        else if (lineNumber >= 2.90f)
        {
            return 3;
        }
        // Values between bands return 404; for example, x 4.0 gives 0.57.
        return 404;
    }

    public float CalculateOrginalLineNumber()
    {
        float playerX = playerPos.position.x;
        float lineNumber = 0;

        playerX -= 2.3f;
        // The same shifted and scaled x without banding: x 5.3 gives 1.0, which counts as the
        // opposite side against the 1.26 limit.
        lineNumber = playerX / 3;
        return lineNumber;
    }
}
