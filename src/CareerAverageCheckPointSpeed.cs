/*
 * Runs a timed mission in which the player must cover neededDistance and average at least
 * desiredAverageSpeed. Update subtracts each frame's change in the player's total distance from
 * remainDistance. At most every 0.2 seconds it folds the drive train speed into a running mean.
 * Once remainDistance reaches zero, that mean, in km/h, decides failure, completion, or bonus
 * completion when enough time remains. Checkpoints are spaced evenly along the route, and each one
 * passed adds checkPointTime to remainTime.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CareerAverageCheckPointSpeed : CareerBase {

	[Header("▼ Mission Property")]
    public ObscuredFloat neededDistance;
	public ObscuredFloat desiredAverageSpeed;
    [HideInInspector]
    public ObscuredFloat remainDistance;

	[Header("▼ CheckPoint Property")]
    public ObscuredInt checkPointNumber;
	public ObscuredFloat checkPointTime;
	private ObscuredFloat averageSpeed = 0;
	private ObscuredFloat lastDistance = 0;
	private ObscuredFloat lastCheckTime = 0;
	/// <summary>
	/// Starting at 1 makes the first sample become the mean directly: (0 * 0 + s) / 1 = s.
	/// </summary>
	private ObscuredInt averageSpeedCounter = 1;

	void Start () {
		base.Start();
		careerName += "_AverageCheckPointSpeed";

		progressType = CareerProgressType.progressBar_text;
		careerDescription = "با حداقل میانگین سرعت XKmh به خط پایان برس";
		careerDescription = careerDescription.Replace("X", desiredAverageSpeed.ToString());

		LoadCareerData();
	}

	protected override void LoadCareerData()
	{		
		base.LoadCareerData();
		lastCheckTime=Time.time;
		remainDistance=neededDistance;

	}
	public override void ReloadData() {
		base.ReloadData();
		lastCheckTime = Time.time;
		remainDistance = neededDistance;
		// Distance is subtracted as a delta from lastDistance, so it must go back to zero here or
		// a reload would subtract nothing for the distance already driven.
		lastDistance = 0;

		averageSpeed = 0;
		averageSpeedCounter = 1;
	}
	public override void ExecutePlayerScoreFound() {

		CareerManager.instance.CreateCheckPoint(true, (float)neededDistance * 1000);

		// Example: neededDistance 3 and checkPointNumber 2 give a spacing of 1, so checkpoints sit
		// at 1000 and 2000 and the finish at 3000.
		float Dis_BetweenCheckPoint = (float)neededDistance / ((int)checkPointNumber + 1);
		for (int i = 0; i < checkPointNumber; i++) {
			CareerManager.instance.CreateCheckPoint(false, (i + 1) * Dis_BetweenCheckPoint * 1000);
		}
			

	}

	public override void ExecuteCheckPointTask ()
	{
		base.ExecuteCheckPointTask();
		remainTime += checkPointTime;
		// Keeps maxCareerTime at least as large as remainTime after a checkpoint bonus.
		if (remainTime > maxCareerTime) {
			maxCareerTime = remainTime;
		}
		IngameMenu.instance.ShowCheckPointAddedTime (checkPointTime);

	}



	// Update is called once per frame
	public override void Update () {
		base.Update();
		if (this.playerScore == null || timeUp)
			return;
		if (this.careerState != CareerState.notCompleted)
		{
			if (!careerSaved)
			{
				SetCareerCompleted();
			}
			return;
		}

		
		if (remainDistance <= 0)
		{

			// This local shadows the field and holds the km/h value from GetAverageSpeed.
			float averageSpeed = GetAverageSpeed();
			if (averageSpeed >= desiredAverageSpeed)
			{
				if (remainTime >= bonusTime) {
					this.careerState = CareerState.completedWithBonus;
				} else {
					this.careerState = CareerState.completed;
				}
			}
			else
			{
				this.careerState = CareerState.failed;
			}
		}
		else
		{
			remainDistance -= (playerScore.totalDistance - lastDistance);
			lastDistance = playerScore.totalDistance;
			if (Time.time - lastCheckTime > 0.2f){
				lastCheckTime = Time.time;
				if(playerScore != null && playerScore.driveTrain != null)
				{
					// Incremental mean: with a counter of 3, a mean of 10 and a new speed of 16,
					// the result is (10 * 2 + 16) / 3 = 12, and the counter becomes 4.
					this.averageSpeed = (this.averageSpeed * (averageSpeedCounter-1) + playerScore.driveTrain.GetSpeed()) / (averageSpeedCounter++);
				}
			}

		}
	}

	public float GetAverageSpeed()
	{
		return averageSpeed * 3.6f; // m/s in kmh
	}

	public override float GetNeededValue()
	{
		return neededDistance * 1000;
	}

	public override float GetRemainValue()
	{
		return remainDistance * 1000;
	}

	public override int GetCheckPointNumber()
	{
		return checkPointNumber;
	}
}
