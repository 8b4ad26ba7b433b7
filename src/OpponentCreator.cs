using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// creates and manages opponents,
/// there is up to 8 lines to put opponent car,
/// if lines are full continues creating 
/// when an opponent hitted by player returns to pool,
/// this is happened by AI SC
/// </summary>
public class OpponentCreator : MonoBehaviour
{
    public static OpponentCreator instace;

    public bool isBiDirectionRoad;
    [Header("OppCreator Property")]
    public Transform playerPos;

    public bool blockInstantLeftHandSide;
    [Range(0f, 2f)]
    public float leftSideDensity = 1f;
    [Range(0f, 2f)]
    public float rightSideDensity = 1f;

    [HideInInspector]
    public int maxOpponentNo = 10;
    private int maxLeftOpponentNo = 12;
    private int maxRightOpponentNo = 12;

    public float maxDistanceFromPlayer = 100;
    private float distance;
    private int distanceBeforeNextOppInstantiate = 5;
    private float minOppDistanceForInstantiate = 5f;
    private float minDistance = 50;
    private int loadedIndex = 0;
    private float lastInstantDistance;
    private float lastLeftInstanceDistance;
    private float changeTrafficStateDistance = 1000;

    [Space(10)]
    public GameObject[] opponentCars;
    private List<int> instantLine;
    private List<int> index;

    public static ArrayList leftOpponents;
    public static ArrayList rightOpponents;

    public int leftOppArraySize;
    public int rightOppArraySize;

    private float distanceFromLastCar;
    private Transform lastCarTransform;


    private int skip;
    private CarDriveTrain playerDrivetrain;
    private int lastInitLine;

    /// <summary>
    /// Create default opponent lines
    /// </summary>
    private void CreateLineModel() {
        index = new List<int>();
        instantLine = new List<int>();

        for (int i = 0; i < 8; i++) {
            index.Add(i);
            instantLine.Add(i);
        }
        // Shuffles lanes 0 to 7 so that each value i/2 (0 to 3) goes to two random slots, giving
        // each of the four lanes two spawns per round.
        for (int i = 0; index.Count > 0;) {
            int no = UnityEngine.Random.Range(0, index.Count);
            no = index[no];
            instantLine[no] = i / 2;
            index.Remove(no);
            i += 1;
        }
    }

    /// <summary>
    /// initialize variables
    /// when is in career mode: initialize densities for controller from active career
    /// when is in free ride mode: initialize densities for controller from finish game ui
    /// </summary>
    void Start()
    {
        instace = this;

        if (playerPos == null)
        {
            playerPos = GameObject.FindGameObjectWithTag("PlayerPosition").transform;
        }

        if (StaticValues.gameMode != StaticValues.GameMode.freeRide) {
            SharedMenuData.freeRideTraphicSpeed = 1;
        }

        if (StaticValues.gameMode == StaticValues.GameMode.career) {
            leftSideDensity = SharedMenuData.activeCareer.leftSideDensity;
            rightSideDensity = SharedMenuData.activeCareer.rightSideDensity;
        } else if(StaticValues.gameMode == StaticValues.GameMode.freeRide) {
            leftSideDensity = rightSideDensity = SharedMenuData.freeRideTraphicDensity;
        }

        CreateLineModel();
        foreach (GameObject oppCar in opponentCars)
        {
            // set no parent load opponent objects for memory pooling
            oppCar.transform.parent = null;
        }

        if (StaticValues.gameModeDirection == StaticValues.GameModeDirection.twoWay) {
            isBiDirectionRoad = true ;
        }
        if (isBiDirectionRoad) {
            // On a two-way road the oncoming side limit follows its density, so a density of 1
            // allows 5 cars and 0.21 allows 1.
            maxLeftOpponentNo = (int) (5 * leftSideDensity);
        }
        leftOpponents = new ArrayList();
        rightOpponents = new ArrayList();
        if (StaticValues.gameMode == StaticValues.GameMode.endless) {
            StartCoroutine(ChangeTrafficState());
        }
    }

    /// <summary>
    /// instantiates an opponent every distanceBeforeNextOppInstantiate calculated from player position
    /// </summary>
    void Update()
    {
        // No traffic is spawned until a car tagged PlayerCar exists and its drivetrain is cached.
        if (!playerDrivetrain) {
            GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
            if (playerCar) {
                playerDrivetrain = playerCar.GetComponent<CarDriveTrain>();
            }
            return;
        }

        if (lastCarTransform) {
            distanceFromLastCar = lastCarTransform.position.z - playerPos.position.z;
        } else {
            distanceFromLastCar = 0;
        }

        // Spawns at most one car per frame, each time the player moves more than 5 units past the
        // last spawn point.
        if (playerPos.position.z - lastInstantDistance > distanceBeforeNextOppInstantiate) {
            loadedIndex++;
            lastInstantDistance = playerPos.position.z;
            InstantiateOpponents(false);
        }

        leftOppArraySize = leftOpponents.Count;
        rightOppArraySize = rightOpponents.Count;
    }

    private void InstantiateDefaultOpponents() {
        float tempMinDistance = 20;
        int tempSpawnNo = (maxLeftOpponentNo + maxRightOpponentNo)/2;
        // Integer division: with both limits at 12, 12 cars are placed about 21 units apart,
        // starting 20 units ahead.
        float distanceEachOpp = 260 / tempSpawnNo;

        for (int j = 0; j < tempSpawnNo; j++)
        {
            loadedIndex++;
            InstantiateOpponents(true, tempMinDistance);
            tempMinDistance += distanceEachOpp;
        }
    }

    /// <summary>
    /// instantiates an opponent
    /// </summary>
    void InstantiateOpponents(bool isDefault, float defaultDistance = 0)
    {
        // Builds a new shuffled round of lanes once every slot of the last round has been used.
        if (instantLine.Count <= 0) {
            CreateLineModel();
        }
        int line = instantLine[0];
        lastInitLine = line;

        // Lanes 0 and 1 are the left side, and on a two-way road also the oncoming side.
        if (line < 2)
        {
            if (!blockInstantLeftHandSide) {
                // On a two-way road left cars spawn at least 12 units of player travel apart; on a
                // one-way road there is no such gap.
                if ((isBiDirectionRoad && playerPos.position.z - lastLeftInstanceDistance > 12) || !isBiDirectionRoad) {
                    InstantiateSideOpponent(leftOpponents, maxLeftOpponentNo, line, isDefault, defaultDistance);
                    lastLeftInstanceDistance = playerPos.position.z;
                }
            } else {
                // A blocked left side gives up its slot, so the next lane's car still comes.
                instantLine.Remove(line);
            }
        }
        else
        {
            InstantiateSideOpponent(rightOpponents, maxRightOpponentNo, line, isDefault, defaultDistance);
        }
    }

    public void BlockLeftHandSide(GameObject hittedCar) {
        if (!blockInstantLeftHandSide && CalculateLineNumber(hittedCar) < 2 && isBiDirectionRoad) {
            StartCoroutine(BlockLeftHandSideHandler());
        }
    }

    IEnumerator BlockLeftHandSideHandler() {
        blockInstantLeftHandSide = true;
        yield return new WaitForSeconds(3);
        blockInstantLeftHandSide = false;
    }

    private void InstantiateSideOpponent(ArrayList opponents, int maxOpponent, int lineNumber, bool isDefault, float defaultDistance, int index = 0) {
        // when we call destroy variable changing time lefthand side of road is not instantiated
        if (opponents.Count < maxOpponent && GetActiveOpponenetNo() < maxOpponentNo)
        {
            int opponentRotation = 0;
            if (lineNumber < 2 && isBiDirectionRoad)
            {
                // Cars in the oncoming lanes are turned around to face the player.
                opponentRotation = 180;
            }
            if (isDefault) {
                distance = defaultDistance;
            } else {
                distance = maxDistanceFromPlayer;
            }
            float instancePos = playerPos.position.z + distance;

            // searching for unused opponents
            int selectedOppCarNo = 0;
            // Picks random pool entries until an inactive one is found; if every pooled car is
            // active this never ends, so the pool must be bigger than the side limits.
            do
            {
                selectedOppCarNo = UnityEngine.Random.Range(0, opponentCars.Length);
            }
            while (opponentCars[selectedOppCarNo].activeSelf);

            CreateOpponent(selectedOppCarNo, lineNumber, instancePos, opponentRotation);
        }
        else
        {
            // A full side gives up its slot, so the other side's cars still come.
            instantLine.Remove(lineNumber);
        }
    }

    public int GetActiveOpponenetNo() {
        return leftOpponents.Count + rightOpponents.Count;
    }

    /// <summary>
    /// Instantiates opponent on correct positions
    /// </summary>
    /// <param name="selectedOppCarNo"></param>
    /// <param name="lineNumber"></param>
    /// <param name="instancePos"></param>
    /// <param name="opponentYRotation"></param>
    private void CreateOpponent(int selectedOppCarNo, int lineNumber, float instancePos, int opponentYRotation)
    {
        // opponent car number, next cars position in negative z, current car position, related to its lane, car has rotation
        GameObject tempOpp = opponentCars[selectedOppCarNo];
        // Skips the spawn while the last right-side car is still far ahead, e.g. more than 270
        // units at density 1, so cars do not stack at the spawn distance.
        if (isBiDirectionRoad && lineNumber > 1 && distanceFromLastCar > 240 + 60 * rightSideDensity / 2) {
            return;
        }
        if (!isBiDirectionRoad && distanceFromLastCar > 240 + 60 * rightSideDensity / 2) {
            return;
        }
        // Lane centre x is 2.3 + 3 × lane, with 0.42 extra for lanes 2 and 3; lane 3 is at 11.72.
        tempOpp.transform.position = new Vector3(2.3f + lineNumber * 3 + (lineNumber > 1 ? 0.42f : 0), 0, instancePos); ;
        tempOpp.transform.rotation = Quaternion.Euler(0, opponentYRotation, 0);

        if (lineNumber < 2)
        {
            leftOpponents.Add(tempOpp);
        }
        else
        {
            rightOpponents.Add(tempOpp);
        }

        // Removes the first matching entry, so the other slot for this lane stays for a later
        // spawn; when the spawn is skipped for the spacing the slot stays at the front.
        instantLine.Remove(lineNumber);

        tempOpp.SetActive(true);

        // Only right or same-direction cars set the spacing reference; oncoming cars are not used.
        if ((isBiDirectionRoad && lineNumber > 1) || !isBiDirectionRoad) {
            lastCarTransform = tempOpp.transform;
        }
    }

    private int CalculateLineNumber(GameObject car)
    {
        int lineNo = 0;
        if (car == null)
        {
            return -1;
        }
        float xPos = car.transform.position.x;
        xPos -= 2.3f;
        // Reverses the lane formula with integer truncation; x below 2.3 truncates toward zero and
        // gives lane 0.
        lineNo = (int)(xPos) / 3;
        return lineNo;
    }

    /// <summary>
    /// this getting an opponent and removing from opponent arraylist
    /// </summary>
    /// <param name="opponent"></param>
    public void DestroyOpponent(GameObject opponent)
    {
        foreach (GameObject opp in leftOpponents)
        {
            // Matches by name, so pooled cars need unique names or the wrong entry would be
            // removed.
            if (opp.name.Equals(opponent.name))
            {
                leftOpponents.Remove(opp);
                break;
            }
        }
		foreach (GameObject opp in rightOpponents)
        {
            if (opp.name.Equals(opponent.name))
            {
                rightOpponents.Remove(opp);
                break;
            }
        }
        opponent.SetActive(false);
    }

    public void ReloadOpponents() {
        foreach (GameObject oppCar in opponentCars)
        {
            oppCar.SetActive(false);
        }
        leftOpponents = new ArrayList();
        rightOpponents = new ArrayList();
    }

    IEnumerator ChangeTrafficState() {
        float lastTrafficStateChanged = 0;
        while (true) {
            // Every 1000 units of travel, with a check every 10 seconds, traffic speed and density
            // are rolled again; a high right density tends to roll low and a low one high.
            if (lastTrafficStateChanged + changeTrafficStateDistance < playerPos.position.z) {
                lastTrafficStateChanged = playerPos.position.z;
                SharedMenuData.freeRideTraphicSpeed = UnityEngine.Random.Range(0.5f, 1.8F);
                if (rightSideDensity > 1) {
                    rightSideDensity = UnityEngine.Random.Range(0.5f, 1.2F);
                } else {
                    rightSideDensity = UnityEngine.Random.Range(0.9F, 1.75F);
                }
                if (!isBiDirectionRoad) {
                    leftSideDensity = rightSideDensity;
                } else {
                    leftSideDensity = UnityEngine.Random.Range(0.21F, 2F);
                    // The oncoming limit is set again from the new left density, between 1 and 10
                    // cars.
                    maxLeftOpponentNo = (int)(5 * leftSideDensity);
                }
            }

            yield return new WaitForSeconds(10);
        }
    }
}
