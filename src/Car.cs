/*
 * Holds one car's stats, ownership and cosmetic choices, fills them from encrypted database rows
 * or from a comma-separated club string, and builds the car's scene objects for the garage or for
 * a race. Loading comes first: LoadCar or LoadClubMemberCar sets the base stats from the car row,
 * then SetUpgrades adds each upgrade level on top. This means stats are only right straight after
 * a fresh load. Building goes through MakeCarPrefab, which puts together a hidden template from
 * the body, tire and spoiler assets whose names come from company and name. The Instanciate
 * methods copy that template, recolor the copy and destroy the template, while the Change methods
 * edit the car shown in the menu and write the choice back through ExecDbQuery.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Car{
	public bool isTestCar = false;
	public int id;
	public string name;
	public string bodyKitName;
	/// <summary>
	/// Only GetCarPower reads this, as the baseline maxSpeed is measured against, so it is compared
	/// in the same units maxSpeed holds after loading divides by 3.6.
	/// </summary>
	private const float minCarsSpeed = 36.111f;
	/// <summary>
	/// Set equal to maxSpeed before any upgrade is added, so it keeps the car's unupgraded top
	/// speed.
	/// </summary>
	private float minSpeed;
	/// <summary>
	/// Loading divides the row's value by 3.6, and speed upgrades are divided the same way before
	/// being added, so base and upgrades stay in one unit.
	/// </summary>
	public float maxSpeed;
	/// <summary>
	/// Only GetCarPower uses this, as the baseline that minAccelerationTime is subtracted from.
	/// </summary>
	private const float minCarsAcceleration = 16f;
	public float accelaration;
	public float steering;
	public float maxBrake;
	public float brakeDistance;
    public float accelerationTime;
    /// <summary>
    /// Copied from accelerationTime before upgrades are added, so it keeps the base value;
    /// GetCarPower reads this rather than the upgraded accelerationTime.
    /// </summary>
    public float minAccelerationTime;
    private float maxAccelerationTime;
	public float carHeight;
	public float carWeight;
	public float wheelsY;
	public bool owned;
	public bool selected;
	public CostManager.Cost cost;
	public int colorId;
    public string intriorColorId;
	public float nitroTime;
	public string carClass;
	public int order;
	public float odoMeter;
	public int unlockKeyNumber;
	
	/// <summary>
	/// Set by SetUpgrades or parsed by LoadClubMemberCar; the four levels follow the same order as
	/// upgradeLevels below.
	/// </summary>
	public int speedUpgradeLevel;
    public int accelerationUpgradeLevel;
    public int steeringUpgradeLevel;
    public int brakeUpgradeLevel;
	
	//Car model
	public GameObject carPrefab;

	//Car company
	public string company = string.Empty;
	//Car Tire
	public string tireName = string.Empty;
	//Car Spoiler
	public string spoilerName = string.Empty;
	//Car Decal
	public string decalName = "none";
	//Window Color
	public int windowColorId = 14;
	//Number of gear
	public int numberOfGear = 5;
	//effection of nitro in this car
	public float nitroAffect = 1f;
	public string carPlate = "2nd Gear";
	//If the car is avilable
	public bool available = true;

	//Show if the car id unlocked asynchronously or by other means
	public bool unlocked = false;

    /// <summary>
    /// An array to store upgrade levels for each of the car statistics:
    /// index 0: maxSpeed
    /// index 1: accelaration
    /// index 2: steering
    /// index 3: maxBrake
    /// </summary>
    public int[] upgradeLevels = new int[4];

    /// <summary>
    /// Counts acceleration upgrades: SetUpgrades sets it to the loaded level and
    /// UpgradeAccelaration raises it by one, and GetCarPower adds five points per level.
    /// </summary>
    private float accelerationUpLevel;

    /// <summary>
    /// Cached on the first ChangeIntriorColor call, found under SharedMenuData.carsParent.
    /// </summary>
    public IntriorColorManager intriorColorManager;
	
	public Car(int id){
		this.id = id;
	}

	public enum CarQuality{
		low,
		high,
	}

	/// <summary>
	/// Builds a fresh template, instantiates one copy at the given pose, then recolors it and
	/// destroys the template, so each call rebuilds everything from the current field values.
	/// </summary>
	public GameObject InstanciateGarageCar(Vector3 pos,  Quaternion rot, CarQuality carQuality){
		MakeCarPrefab(carQuality);

		ResourceManager resourceManager = GameManager.resourceManager;

		GameObject car = Object.Instantiate(carPrefab, pos, rot);
		// ChangeCarHeight later finds the garage car under CarsParent by exactly this "company
		// name" string, so the two must stay in step.
		car.name = company + " " + name;

		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();

		foreach(Transform t in allTransforms){
            // Only the high-quality build hides an object, and only the first one found with this
            // tag, because of the break.
            if (carQuality == CarQuality.high && t.tag == "RaceCheragh")
            {
                t.gameObject.SetActive(false);
                break;
			}
		}

		RefreshColor(car);

		// The copy is already in the scene, so destroying the template here does not affect it;
		// carPrefab must be rebuilt by MakeCarPrefab before the next instantiate.
		DisablePrefab();

		return car;
	}

	/// <summary>
	/// Puts a high- or low-quality garage car at carCenter, parents it under carsParent, registers
	/// it as the menu's selected car and writes the plate text onto it.
	/// </summary>
	public void BuildCar(Transform carCenter, GameObject carsParent, CarQuality carQuality){
        GameObject car = InstanciateGarageCar(carCenter.position, carCenter.rotation, carQuality);
		car.transform.parent = carsParent.transform;
		SharedMenuData.SetSelectedCar(car);
		SharedMenuData.selectedCar.SetActive(true);
		
		SetPlate(car);
	}

	/// <summary>
	/// AddNeededComponents runs on the template before instantiation, so the physics and controller
	/// setup is carried into the race copy. It must follow MakeCarPrefab, because it works on
	/// carPrefab.
	/// </summary>
	public GameObject InstanciateRaceCar(GameObject playerPos, Vector3 position, Quaternion rotation){
        MakeCarPrefab(CarQuality.low);
		AddNeededComponents();

		GameObject car = Object.Instantiate(carPrefab, position, rotation);

		DisablePrefab();

		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();

		foreach(Transform t in allTransforms){
			// Race cars drop the first object tagged for the garage, the mirror of the tag hidden
			// in InstanciateGarageCar.
			if(t.tag == "GarageCheragh"){
				Object.Destroy(t.gameObject);
				break;
			}
		}
		
		// Parenting the player position marker to the car makes it move with the car.
		playerPos.transform.parent = car.transform;

		// The race flag gives the windows the higher race alpha in RefreshColor.
		RefreshColor(car, true);
        
		return car;
	}

    /// <summary>
    /// Only the first transform carrying the tag decides the result: it returns that renderer's
    /// first shared material, or null if that object has no MeshRenderer, even if later tagged
    /// objects do have one.
    /// </summary>
    public Material GetMaterial(GameObject root, string tag)
    {
        Transform[] allTransforms = root.GetComponentsInChildren<Transform>();
        foreach (Transform t in allTransforms)
        {
            if (t.tag == tag)
            {
                MeshRenderer mr = t.GetComponent<MeshRenderer>();
                if (mr)
                {
                    return (mr.sharedMaterials[0]);
                }
                else
                {
                    return null;
                }
            }
        }

        return null;
    }

	/// <summary>
	/// Repaints the renderer's first shared material in place, then looks up the decal color stored
	/// for this car id and decal name and applies the decal.
	/// </summary>
	private void SetMaterial(MeshRenderer mr, int colorId, float alpha, string decalName, string shaderName){
		Material mat = mr.sharedMaterials[0];
		
		//set color
		SetColor(mat, shaderName, colorId, alpha);
		
		//set decal
		int decalColorId = ExecDbQuery.GetDecalColorId(id, decalName);
        SetDecal(mat, decalName, decalColorId);
		
		
	}
	
	/// <summary>
	/// Reads the first row for colorId, decrypts columns 1 to 3 and scales them from 0–255 to 0–1;
	/// for example 255, 128, 0 gives 1, about 0.502, 0. The query must return at least one row.
	/// </summary>
	public void SetColor(Material m, string shaderName, int colorId, float alpha = 1){
		m.shader = Shader.Find(shaderName);
		
		ArrayList rowColorL = ExecDbQuery.SetCarColor(colorId);
		ArrayList rowColor = (ArrayList)rowColorL[0];
		
		float colorR = float.Parse(Security.Decrypt((string)rowColor[1])) / 255;
		float colorG = float.Parse(Security.Decrypt((string)rowColor[2])) / 255;
		float colorB = float.Parse(Security.Decrypt((string)rowColor[3])) / 255;
		
		float mathCap = 1;
		float roughness = 0.2f;
		
		// Shader names ending in "Transparent", as used for windows, get a reflection strength of
		// 0.5 instead of 0.2.
		if(shaderName.EndsWith("Transparent")){
			roughness = 0.50f;
		}
		
		m.SetColor("_Color", new Color(colorR, colorG, colorB, alpha));
		m.SetFloat("_MatCapLookupIntensity", mathCap);
		m.SetFloat("_ReflectionStrength", roughness);
	}

    /// <summary>
    /// The decal name must match an asset name in resourceManager.decals. "none" clears the texture
    /// and sets a fully transparent diffuse color, which hides the decal.
    /// </summary>
    public void SetDecal(Material m, string decalName, int colorId)
    {
        Texture2D decal = null;
        if (decalName != "none")
        {
            decal = GameManager.resourceManager.decals.Where(d => d.name == decalName).FirstOrDefault().GetAsset<Texture2D>();
        }
        
        m.SetTexture("_DiffuseMap", decal);
        if (decal == null)
        {
            m.SetColor("_DiffuseColor", new Color(0, 0, 0, 0));
        }
        else
        {
            SetDecalColor(m, colorId);
        }

    }

    private void SetDecalColor(Material m, int colorId)
    {
        // A colorId of -1 means no stored color, and it falls back to a fixed near-white.
        if (colorId == -1)
        {
            m.SetColor("_DiffuseColor", new Color(249f / 255f, 249f / 255f, 247f / 255f, 1));
        }
        else
        {
            ArrayList rowColorL = ExecDbQuery.GetColorById(colorId);
            ArrayList rowColor = (ArrayList)rowColorL[0];

            float colorR = float.Parse(Security.Decrypt((string)rowColor[1]));
            float colorG = float.Parse(Security.Decrypt((string)rowColor[2]));
            float colorB = float.Parse(Security.Decrypt((string)rowColor[3]));

            m.SetColor("_DiffuseColor", new Color(colorR / 255f, colorG / 255f, colorB / 255f, 1));
        }
    }

	/// <summary>
	/// Destroys the template built by MakeCarPrefab; Instantiate needs a new template afterwards.
	/// </summary>
	public void DisablePrefab(){
		Object.Destroy(carPrefab);
	}
	
	public int GetId(){
		return id;
	}
	
	/// <summary>
	/// LoadCar runs first because it overwrites windowColorId and intriorColorId; the daily bonus
	/// values are applied after it so they win.
	/// </summary>
	public void LoadDailyBunosCar(DailyBonusManager.DailyBonusCarData dailyBunosCarData){
		LoadCar(true);
		colorId = dailyBunosCarData.colorId;
		windowColorId = dailyBunosCarData.windowColorId;
        intriorColorId = dailyBunosCarData.intriorColorId.ToString();
	}
	
	/// <summary>
	/// Expects exactly 14 comma-separated fields in this order: id, color, window color, interior
	/// color, spoiler, decal, tire, plate, height, odometer, then speed, acceleration, steering and
	/// brake levels. It returns false on an empty string, a wrong count, an unparsable number or no
	/// database row.
	/// </summary>
	public bool LoadClubMemberCar(string carData){
		if(!string.IsNullOrEmpty(carData)){
			//Car Values
			string[] values = carData.Split(',');

			if(values == null || values.Length != 14)
				return false;
			
			// Each TryParse writes straight into a field, so a false return can leave earlier
			// fields changed, with the failing one set to zero.
			if(!int.TryParse(values[0], out id))
				return false;
			
			if(!int.TryParse(values[1], out colorId))
				return false;
			
			if(!int.TryParse(values[2], out windowColorId))
				return false;
			
			intriorColorId = values[3];
			
			spoilerName = values[4];
			
			decalName = values[5];
			
			tireName = values[6];
			
			carPlate = values[7];
			
			if(!float.TryParse(values[8], out carHeight))
				return false;
			
			if(!float.TryParse(values[9], out odoMeter))
				return false;
			
			if(!int.TryParse(values[10], out speedUpgradeLevel))
				return false;
			
			if(!int.TryParse(values[11], out accelerationUpgradeLevel))
				return false;
			
			if(!int.TryParse(values[12], out steeringUpgradeLevel))
				return false;
			
			if(!int.TryParse(values[13], out brakeUpgradeLevel))
				return false;
			
			// Only identity, class, order, weight and base stats come from the database row; the
			// cosmetic values parsed above are kept.
			ArrayList row = ExecDbQuery.LoadCar(id);

			if(row == null || row.Count < 1)
				return false;
			
			ArrayList subRow = (ArrayList)row[0];
			
			company = Security.Decrypt((string)subRow[3]);
			
			name = Security.Decrypt((string)subRow[4]);
			
			carWeight = float.Parse(Security.Decrypt((string)subRow[11]));
			
			//others 
			available = true;
			// A club member's car is always treated as owned and available but not selected.
			owned = true;
			selected = false;
			
			GameObject bodyPrefab = null;
			// With no resource manager, wheelsY and nitroAffect keep whatever they held before.
			if(GameManager.resourceManager)
            {
                bodyPrefab = GameManager.resourceManager.carBodies.Where(bodies => bodies.name == company + " " + name + " Body").FirstOrDefault().GetAsset<GameObject>();
				wheelsY = bodyPrefab.GetComponent<CarStatic>().wheelsY;
				nitroAffect = bodyPrefab.GetComponent<CarStatic>().nitroAffect;
			}
			
			//Convert to m/s
			maxSpeed = float.Parse(Security.Decrypt((string)subRow[12]))/3.6f;
			
			minSpeed = maxSpeed;
			
			accelaration = float.Parse(Security.Decrypt((string)subRow[13]));
			
			steering = float.Parse(Security.Decrypt((string)subRow[14]));
			
			maxBrake = float.Parse(Security.Decrypt((string)subRow[15]));
			
			accelerationTime =float.Parse(Security.Decrypt(subRow[22].ToString()));
            minAccelerationTime = accelerationTime;

            brakeDistance = float.Parse(Security.Decrypt(subRow[23].ToString()));
			
			carClass = Security.Decrypt((string)subRow[5]);

			order = int.Parse(Security.Decrypt((string)subRow[16]));
			
			// Levels come from the parsed string rather than the database (isPlayer false). The
			// array order must match the integer values of Upgrade.UpgradeType, because
			// SetUpgrades indexes it by type.
			SetUpgrades(this, new int[]{speedUpgradeLevel, accelerationUpgradeLevel, steeringUpgradeLevel, brakeUpgradeLevel}, false);

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Resets stats from the car row and, with withUpgrade, also reads the stored cosmetics and
	/// adds the player's upgrade levels. Calling it again restores base stats first, so upgrades
	/// are not counted twice.
	/// </summary>
	public void LoadCar(bool withUpgrade){
		ResourceManager resourceManager = GameManager.resourceManager;

		ArrayList row = ExecDbQuery.LoadCar(id);
		ArrayList subRow = (ArrayList)row[0];
		
		company = Security.Decrypt((string)subRow[3]);
		
		name = Security.Decrypt((string)subRow[4]);
		// Default tire and spoiler names come from the car name only when none is set; for example
		// "Acme X" gets "Acme X Tire1".
		if(tireName == string.Empty){
			tireName = company + " " + name + " Tire1";
		}
		if(spoilerName == string.Empty){
			spoilerName = company + " " + name + " Spoiler1";
		}
		// Reset to this default on every load; only the withUpgrade branch replaces it with the
		// stored window color.
		windowColorId = 14;


		if(withUpgrade){
			carPlate = Security.Decrypt((string)subRow[9]);
			tireName = Security.Decrypt((string)subRow[8]);
			spoilerName = Security.Decrypt((string)subRow[6]);
			carHeight = float.Parse(Security.Decrypt((string)subRow[10]));
			carWeight = float.Parse(Security.Decrypt((string)subRow[11]));
			windowColorId = int.Parse(subRow[2].ToString());
			available = bool.Parse(Security.Decrypt(subRow[20].ToString()).ToLower());
		}

		GameObject bodyPrefab = null;
		if(resourceManager)
        {
            bodyPrefab = resourceManager.carBodies.Where(bodies => bodies.name == company + " " + name + " Body").FirstOrDefault().GetAsset<GameObject>();
			wheelsY = bodyPrefab.GetComponent<CarStatic>().wheelsY;
			nitroAffect = bodyPrefab.GetComponent<CarStatic>().nitroAffect;
		}
		
		//Convert to m/s
		maxSpeed = float.Parse(Security.Decrypt((string)subRow[12]))/3.6f;
		
		// minSpeed and, below, minAccelerationTime are copied before SetUpgrades runs, so they
		// keep the unupgraded values.
		minSpeed = maxSpeed;
		
		accelaration = float.Parse(Security.Decrypt((string)subRow[13]));
		
		steering = float.Parse(Security.Decrypt((string)subRow[14]));
		
		maxBrake = float.Parse(Security.Decrypt((string)subRow[15]));
		
		accelerationTime =float.Parse(Security.Decrypt(subRow[22].ToString()));
        minAccelerationTime = accelerationTime;

        brakeDistance = float.Parse(Security.Decrypt(subRow[23].ToString()));
		
		owned = bool.Parse(Security.Decrypt(subRow[18].ToString()).ToLower());
		
		selected = bool.Parse(Security.Decrypt(subRow[19].ToString()).ToLower());

		decalName = Security.Decrypt((string)subRow[7]);
		
		// This column is cast directly to int without decryption, unlike the other columns.
		colorId = (int)subRow[1];
        intriorColorId = Security.Decrypt(subRow[26].ToString());
   
        carClass = Security.Decrypt((string)subRow[5]);

		order = int.Parse(Security.Decrypt((string)subRow[16]));
		
		odoMeter = float.Parse(Security.Decrypt(subRow[21].ToString()));
		
		unlockKeyNumber = int.Parse(Security.Decrypt(subRow[24].ToString()));
		
		unlocked = bool.Parse(Security.Decrypt(subRow[25].ToString()).ToLower());
		
		// The cost is looked up by the same "company name" string that GetCarName returns.
		cost = GameManager.costManager.GetCarCost(GetCarName());

		if(withUpgrade){
			// isPlayer is true here, so the levels come from the upgrade rows themselves and the
			// upgradeLevels array is not indexed.
			SetUpgrades(this, upgradeLevels, true);
		}
	}

    /// <summary>
    /// For each upgrade row of the car, reads the per-level amount and display amount and picks the
    /// level from column 3 (player) or from upgradesLevel by type. It then adds amount times level
    /// to the matching stat. Values add to the current stats, so it expects base stats from a fresh
    /// load.
    /// </summary>
    public void SetUpgrades(Car car, int[] upgradesLevel, bool isPlayer)
    {
        ArrayList row = ExecDbQuery.GetCarUpgrades(car.GetId());

        foreach (ArrayList l in row)
        {
            float amount = float.Parse(Security.Decrypt((string)l[4]));
            float displayAmount = float.Parse(Security.Decrypt(l[9].ToString()));
            float cost = int.Parse(Security.Decrypt((string)l[6]));

            Upgrade.UpgradeType upgradeType = (Upgrade.UpgradeType)int.Parse(Security.Decrypt((string)l[2]));
            
            int level = 0;
            if (isPlayer)
            {
                level = int.Parse(Security.Decrypt((string)l[3]));
            }
            else
            {
                level = upgradesLevel[(int)upgradeType];
            }
            

            switch (upgradeType)
            {
                case Upgrade.UpgradeType.maxSpeed:
                    speedUpgradeLevel = level;
                    // Each level adds amount divided by 3.6; for example amount 18 at level 2
                    // raises maxSpeed by 10.
                    for (int i = 0; i < level; ++i)
                    {
                        car.maxSpeed += (amount / 3.6f);
                    }
                    break;
                case Upgrade.UpgradeType.accelaration:
                    accelerationUpgradeLevel = level;
                    for (int i = 0; i < level; ++i)
                    {
                        car.accelaration += amount;
                        // accelerationTime and brakeDistance below get displayAmount per level,
                        // alongside the real stat.
                        car.accelerationTime += displayAmount;
                        accelerationUpLevel = level;
                    }
                    break;
                case Upgrade.UpgradeType.steering:
                    steeringUpgradeLevel = level;
                    for (int i = 0; i < level; ++i)
                    {
                        car.steering += amount;
                    }
                    break;
                case Upgrade.UpgradeType.maxBrake:
                    brakeUpgradeLevel = level;
                    for (int i = 0; i < level; ++i)
                    {
                        car.maxBrake += amount;
                        car.brakeDistance += displayAmount;
                    }
                    break;
            }
        }
    }
	
	/// <summary>
	/// Writes carPlate into every TextMesh tagged "Plate" under the car, not just the first.
	/// </summary>
	public void SetPlate(GameObject car, bool forceChangePlate = false){
		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in allTransforms){
			if(t.tag == "Plate"){
				t.GetComponent<TextMesh>().text = carPlate;
			}
		}
	}
	
	/// <summary>
	/// Creates a root named "company name", instantiates the matching body under it, and walks the
	/// body's tagged children to set the model height, fit a rim on each wheel and mount the
	/// spoiler. It then stores the root as carPrefab. The body must contain a "Wheels"-tagged
	/// child, because its position is set after the loop.
	/// </summary>
	public void MakeCarPrefab(CarQuality carQuality){
		ResourceManager resourceManager = GameManager.resourceManager;
		
		GameObject carRoot = new GameObject(company + " " + name);

		GameObject bodyPrefab = resourceManager.carBodies.Where(bodies => bodies.name == company + " " + name + " Body").FirstOrDefault().GetAsset<GameObject>();

		GameObject body = Object.Instantiate(bodyPrefab);

		// A helper hierarchy with LF, LR, RF and RR children; SetCarRim finds the child whose name
		// equals each wheel's tag and hangs the rim model there.
		GameObject visualWheel = CreateCarVisualWheel();
		
		body.transform.position = carRoot.transform.position;
		
		body.transform.parent = carRoot.transform;
		
		Transform[] allTransforms = body.GetComponentsInChildren<Transform>();
		
		Transform wheels = null;
		
		foreach(Transform t in allTransforms){
			switch(t.tag){
			// The visual wheel set is moved under the model and aligned with it, so rims follow
			// the height offset applied by SetCarModel.
			case "CarModel":
				SetCarModel(t);
				
				visualWheel.transform.parent = t;
				
				visualWheel.transform.position = t.position;
				
				visualWheel.transform.rotation = t.rotation;
				break;
			case "LF":
			case "LR":
				// Left wheels keep the rim's rotation, while right wheels below get 180 degrees
				// more so the rim faces outward on both sides.
				bodyPrefab = SetCarRim(tireName, t, visualWheel, 0);
				break;
			case "RR":
			case "RF":
				bodyPrefab = SetCarRim(tireName, t, visualWheel, 180);
				break;
			case "SpoilerPosition":
				bodyPrefab = SetCarSpoiler(spoilerName, t);
				break;
			case "Wheels":
				wheels = t;
				break;
			}
		}
		
		// Only the y offset comes from the body's CarStatic data; x and z are reset to zero.
		wheels.localPosition = new Vector3 (0, (wheelsY), 0);
		
		carPrefab = carRoot;
		
		// Hides the template from the editor hierarchy while it exists.
		carPrefab.hideFlags = HideFlags.HideInHierarchy;		
	}
	
	/// <summary>
	/// A larger carHeight lowers the model; for example 0.05 puts it at y = -0.05, the same rule
	/// ChangeCarHeight uses.
	/// </summary>
	private void SetCarModel(Transform t){
		t.localPosition = new Vector3 (t.localPosition.x, -carHeight, t.localPosition.z);
	}

	private GameObject CreateCarVisualWheel(){
		
		GameObject visualWheel = new GameObject("VisualWheel");
		
		visualWheel.tag = "visualWheel";
		
		GameObject LF= new GameObject("LF");
		
		LF.transform.parent = visualWheel.transform;
		
		LF.AddComponent<WheelPositionCurrction>();
		
		GameObject LR= new GameObject("LR");
		
		LR.transform.parent = visualWheel.transform;
		
		LR.AddComponent<WheelPositionCurrction>();
		
		GameObject RF= new GameObject("RF");
		
		RF.transform.parent = visualWheel.transform;
		
		RF.AddComponent<WheelPositionCurrction>();
		
		GameObject RR= new GameObject("RR");
		
		RR.transform.parent = visualWheel.transform;
		
		RR.AddComponent<WheelPositionCurrction>();
		
		return visualWheel;
	}
	
	/// <summary>
	/// Finds the visual wheel child named after the wheel's tag, removes any old "model" under it,
	/// moves it onto the wheel's transform, and puts a new copy of the named tire asset under a
	/// fresh "model" object. It returns the tire asset itself, not the copy.
	/// </summary>
	public GameObject SetCarRim(string rimName, Transform t, GameObject visualWheel, int rotation){
		
		Transform oldLF = visualWheel.transform.FindChild(t.tag);
		
		// The old rim model is removed only when one exists, so repeated calls replace the rim
		// instead of stacking rims.
		if(oldLF){
			Transform model = oldLF.FindChild("model");
			if(model){
				Object.Destroy(model.gameObject);
			}
		}
		
		
		GameObject xmlTire;

		GameObject emptyBody = new GameObject("model");
		
		oldLF.position = t.position;
		
		oldLF.rotation = t.rotation;
		
		emptyBody.transform.position = oldLF.position;
		
		emptyBody.transform.rotation = oldLF.rotation;
		
		emptyBody.transform.parent = oldLF;
		
		GameObject newTire = null;
		
		xmlTire = GameManager.resourceManager.tires.Where(tires => tires.name == rimName).FirstOrDefault().GetAsset<GameObject>();

		newTire = Object.Instantiate(xmlTire);

		newTire.transform.parent = emptyBody.transform;
		newTire.transform.localPosition = new Vector3(0, 0, 0);
		// The extra rotation is added to the y term, which is how the right-hand wheels get their
		// 180.
		newTire.transform.localRotation = Quaternion.Euler(newTire.transform.localRotation.x
		                                                   , newTire.transform.localRotation.y + rotation, newTire.transform.localRotation.z);

        return xmlTire;
	}
	
	/// <summary>
	/// Removes the first existing "Spoiler"-tagged object under the mount point, then puts a copy
	/// of the named spoiler asset at the mount with zero local rotation. It returns the asset, not
	/// the copy.
	/// </summary>
	public GameObject SetCarSpoiler(string spoilerName, Transform t){
		Transform[] allSpoiler = t.GetComponentsInChildren<Transform>();
		
		foreach(Transform tr in allSpoiler){
			if(tr.tag == "Spoiler"){
				Object.Destroy(tr.gameObject);
				break;
			}
		}
		
		GameObject xmlSpoiler = GameManager.resourceManager.spoilers.Where(Spoiler => Spoiler.name == spoilerName).FirstOrDefault().GetAsset<GameObject>();

		GameObject newSpoiler = Object.Instantiate(xmlSpoiler);

		newSpoiler.transform.position = t.position;
		
		newSpoiler.transform.parent = t;
		
		newSpoiler.transform.localRotation = Quaternion.Euler(0, 0, 0);

		return xmlSpoiler;
	}
	
	/// <summary>
	/// Gives the template a Rigidbody and player components, and moves drive train, sound,
	/// dashboard and dynamics components from its children to the root. Each one is copied through
	/// SceneLoader.CopyComponent, the child original is destroyed at once, and the root copy is
	/// enabled. The body must contain each of these components.
	/// </summary>
	public void AddNeededComponents(){
		Rigidbody rb = carPrefab.AddComponent<Rigidbody>();
		carPrefab.AddComponent<PlayerStrikeDetection>();
		carPrefab.AddComponent<PlayerHornController>();
		CarDriveTrain driveTrain = carPrefab.GetComponentInChildren<CarDriveTrain>();
		CarDriveTrain newDriveTrain = (CarDriveTrain)SceneLoader.CopyComponent(driveTrain, carPrefab);
		// The touch controller is left off for test cars.
		if(!isTestCar)
			carPrefab.AddComponent<TouchUserController>();

        Object.DestroyImmediate(driveTrain);
		
		CarSound carSound = carPrefab.GetComponentInChildren<CarSound>();
		CarSound newCarSound = (CarSound)SceneLoader.CopyComponent(carSound, carPrefab);
        Object.DestroyImmediate(carSound);
		newCarSound.enabled = true;
		
		DashboardHandController dhc = carPrefab.GetComponentInChildren<DashboardHandController>();
		DashboardHandController newDhc = (DashboardHandController)SceneLoader.CopyComponent(dhc, carPrefab);
        Object.DestroyImmediate(dhc);
		newDhc.enabled = true;
		
		CarDashboard cd = carPrefab.GetComponentInChildren<CarDashboard>();
		CarDashboard newcd = (CarDashboard)SceneLoader.CopyComponent(cd, carPrefab);
        Object.DestroyImmediate(cd);
		newcd.enabled = true;
		
		CarDynamic cdy = carPrefab.GetComponentInChildren<CarDynamic>();
		CarDynamic newCdy = (CarDynamic)SceneLoader.CopyComponent(cdy, carPrefab);
        Object.DestroyImmediate(cdy);
		newCdy.enabled = true;
		
		// Mass comes from the loaded carWeight, and all three rotation axes are frozen on the
		// body.
		rb.mass = carWeight;
		rb.constraints = RigidbodyConstraints.FreezeRotationX |
		    RigidbodyConstraints.FreezeRotationZ |RigidbodyConstraints.FreezeRotationY;
		
		rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

		newDriveTrain.enabled = true;
	}
	
	/// <summary>
	/// A temporary object holds Rim and Spoiler components that recolor by this car's tire and
	/// spoiler names, and it is destroyed at the end. Body meshes are then painted with colorId and
	/// the decal, and window meshes with windowColorId and no decal.
	/// </summary>
	public void RefreshColor(GameObject car, bool isRaceCar = false){
		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();
        ResourceManager resourceManager = GameManager.resourceManager;
		GameObject tmp = new GameObject();
		Rim rim = tmp.AddComponent<Rim>();
		rim.LoadRimByTireName(tireName);
		rim.RefreshRimColor(this);
		Spoiler spoiler = tmp.AddComponent<Spoiler>();
		spoiler.LoadSpoilerBySpoilerName(spoilerName);
		spoiler.RefreshSpoilerColor(this);


		foreach(Transform t in allTransforms){
			if(t.tag == "CarBody"){
                SetMaterial(t.GetComponent<MeshRenderer>(), colorId, 1f, decalName, "Beffio/Car Paint Opaque");
			}
			else if(t.tag == "Window"){
                // Windows use a higher alpha on race cars than in the garage.
                SetMaterial(t.GetComponent<MeshRenderer>(), windowColorId, isRaceCar? 0.76470588235f : 0.43137255f, "none", "Beffio/Car Paint Transparent");
			}
		}
		
		Object.Destroy(tmp);
	}
	
	/// <summary>
	/// The visual wheel set is looked up scene-wide by tag, not under the given car; if none is
	/// found nothing changes. Each tagged wheel then gets the named rim, with the same side
	/// rotation as MakeCarPrefab.
	/// </summary>
	public void RefreshRims(GameObject car, string tireName){
		GameObject body = car;
		ResourceManager resourceManager = GameManager.resourceManager;
		
		GameObject visualWheel = GameObject.FindGameObjectWithTag("visualWheel");
		
		if(visualWheel){
			Transform[] allTransforms = body.GetComponentsInChildren<Transform>();
			
			foreach(Transform child in allTransforms){
				switch(child.tag){
				case "LF":
				case "LR":
					GameObject tempBody = SetCarRim(tireName, child, visualWheel, 0);
					break;
				case "RR":
				case "RF":
					tempBody = SetCarRim(tireName, child, visualWheel, 180);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// If several children carry the mount tag, the last one found is used.
	/// </summary>
	public void RefreshSpoiler(GameObject car, string spoilerName){
		GameObject body = car;
		ResourceManager resourceManager = GameManager.resourceManager;
		
		Transform[] allTransforms = body.GetComponentsInChildren<Transform>();
		
		Transform position = null;
		
		foreach(Transform child in allTransforms){
			if(child.tag == "SpoilerPosition"){
				position = child;
			}
		}
		
		GameObject xmlSpoiler = SetCarSpoiler(spoilerName, position);
	}
	
	/// <summary>
	/// Repaints the first "CarBody" mesh of the menu's selected car, with alpha 1, and saves the
	/// color id for this car; nothing happens if no body is found.
	/// </summary>
	public void ChangeColor(ColorButton colorButton, string shaderName){
		GameObject car = SharedMenuData.selectedCar;
		
		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();
		
		GameObject body = null;
		
		foreach(Transform t in allTransforms){
			if(t.tag == "CarBody"){
				body = t.gameObject;
				break;
			}
		}
		
		if(body != null){
			MeshRenderer mr = body.GetComponent<MeshRenderer>();
			SetColor(mr.sharedMaterials[0], shaderName, colorButton.id);			
			ExecDbQuery.UpdateCarColor(colorButton.id, id);
		}
	}

    /// <summary>
    /// Gives every colorable decal except "none" the new color id. It tints the body only if the
    /// selected decal is colorable, otherwise it uses a fixed near-white. The id is then saved
    /// together with the "none" decal's id.
    /// </summary>
    public void ChangeDecalColor(ColorButton colorButton, string shaderName)
    {
        GameObject car = SharedMenuData.selectedCar;

        Transform[] allTransforms = car.GetComponentsInChildren<Transform>();

        GameObject body = null;

        foreach (Transform t in allTransforms)
        {
            if (t.tag == "CarBody")
            {
                body = t.gameObject;
                break;
            }
        }
        GameObject dm = GameObject.FindGameObjectWithTag("DecalManager");
        DecalManager decalManager = dm.GetComponent<DecalManager>();
        Decal[] decals = decalManager.decals;
        Decal noneDecal = null;
        Decal selectedDecal = null;
        foreach (Decal d in decals)
        {
            // If more than one decal is flagged as selected, the last one in the array is used.
            if (d.isSelectedIndex)
                selectedDecal = d;
            if (d.decalName == "none")
            {
                noneDecal = d;
            }
            else if (d.isColorable)
            {
                d.colorId = colorButton.id;
            }
        }
        if (body != null)
        {
            MeshRenderer mr = body.GetComponent<MeshRenderer>();
            Material mat = mr.sharedMaterials[0];
            mat.shader = Shader.Find(shaderName);

            if (selectedDecal.isColorable)
            {
                ArrayList rowColorL = ExecDbQuery.SetCarColor(colorButton.id);
                ArrayList rowColor = (ArrayList)rowColorL[0];

                float colorR = float.Parse(Security.Decrypt((string)rowColor[1])) / 255;
                float colorG = float.Parse(Security.Decrypt((string)rowColor[2])) / 255;
                float colorB = float.Parse(Security.Decrypt((string)rowColor[3])) / 255;

                mat.SetColor("_DiffuseColor", new Color(colorR, colorG, colorB, 1));
            }
            else
            {
                mat.SetColor("_DiffuseColor", new Color(0.996f, 0.996f, 0.988f, 1));
            }
            ExecDbQuery.UpdateDecalColor(colorButton.id, id, noneDecal.decalId);
        }
    }

	/// <summary>
	/// Repaints the first "Window" mesh with the fixed garage alpha and no decal, then saves the
	/// window color for this car.
	/// </summary>
	public void ChangeWindowColor(ColorButton colorButton, string shaderName){
		GameObject car = SharedMenuData.selectedCar;
		
		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();
		
		GameObject window = null;
		
		foreach(Transform t in allTransforms){
			if(t.tag == "Window"){
				window = t.gameObject;
				break;
			}
		}

        if (window != null)
        {
            MeshRenderer mw = window.GetComponent<MeshRenderer>();
            SetMaterial(mw, colorButton.id, 110f/255f, "none", shaderName);
			ExecDbQuery.UpdateWindowColor(colorButton.id, id);
		}
	}

    /// <summary>
    /// Does nothing while the selected rim is "Tire1". Otherwise it gives every rim except "Tire1"
    /// the new color, saves it with Tire1's rim id and refreshes all rims against this car.
    /// </summary>
    public void ChangeRimColor(ColorButton colorButton, string shaderName)
    {

        RimManager rm = GameObject.FindGameObjectWithTag("RimManager").GetComponent<RimManager>();
        Rim[] rims = rm.rims;
        Rim tire1 = null;
		Rim selectedRim = rm.GetSelectedRim();
		if(!selectedRim.rimName.Equals("Tire1")){
			foreach (Rim r in rims)
			{
				if (r.rimName == "Tire1")
				{
					tire1 = r;
				}
				else r.colorId = colorButton.id;
			}
			ExecDbQuery.UpdateRimColor(colorButton.id, id, tire1.rimId);
			foreach (Rim r in rims)
			{
				r.RefreshRimColor(this);
			}
		}
        
    }

    /// <summary>
    /// Works like ChangeRimColor but has no selected-spoiler check: every spoiler except "Spoiler1"
    /// takes the color, and "Spoiler1" supplies the id used when saving.
    /// </summary>
    public void ChangeSpoilerColor(ColorButton colorButton, string shaderName)
    {
        Spoiler[] spoilers = GameObject.FindGameObjectWithTag("SpoilerManager").GetComponent<SpoilerManager>().spoilers;
        Spoiler spoiler1 = null;
        foreach (Spoiler s in spoilers)
        {
            if (s.spoilerName == "Spoiler1")
            {
                spoiler1 = s;
            }
            else s.colorId = colorButton.id;
        }
        ExecDbQuery.UpdateSpoilerColor(colorButton.id, id, spoiler1.spoilerId);

        foreach (Spoiler s in spoilers)
        {
            s.RefreshSpoilerColor(this);
        }
    }
	
	/// <summary>
	/// Below 0.5 the first upgrade adds a fixed 3 whatever the amount; for example 0 becomes 3, and
	/// then 3 with amount 1 becomes 4.
	/// </summary>
	public void UpgradeNitro(float amount){
		//Don't let first level of upgrade too much nitro !!!!!
		if(nitroTime < .5f){
			nitroTime = nitroTime + 3f;
		}
		else{
			nitroTime = nitroTime + amount;
		}
	}
	
	/// <summary>
	/// The amount is divided by 3.6, the same unit change used when loading.
	/// </summary>
	public void UpgradeMaxSpeed(float amount){
		maxSpeed += amount / 3.6f;
	}
	
	public void UpgradeAccelaration(float amount, float displayAmount){
		accelaration += amount;
        accelerationTime += displayAmount;
        accelerationUpLevel ++;
	}
	
	public void UpgradeSteering(float amount){
		steering = steering + amount;
	}
	
	public void UpgradeMaxBrake(float amount, float displayAmount){
		maxBrake = maxBrake + amount;
		brakeDistance = brakeDistance + displayAmount;
	}

	public string GetCarName()
	{
		return company + " " + name;
	}

	public string GetCompanyName()
	{
		return company;
	}
	
	//Parameter: Changed decal
	public void ChangeDecal(string decalname){
		ExecDbQuery.ChangeDecal (decalname, id);
		this.decalName = decalname;
	}
	
	//Parameter: Changed Tire
	public void ChangeTire(string tireName){
		ExecDbQuery.ChangeTire(tireName, this);
		this.tireName = tireName;
	}
	
	//Parameter: Changed Spoiler
	public void ChangeSpoiler(string spoilerName){
		ExecDbQuery.ChangeSpoiler(spoilerName, this);
		this.spoilerName = spoilerName;
	}
	
	/// <summary>
	/// The purchase itself, and what counts as success, is handled by PurchaseManager.BuyCar.
	/// </summary>
	public bool BuyCar(PurchaseManager.BuyType buyType){
		return PurchaseManager.BuyCar(this, buyType);
	}
	
	/// <summary>
	/// Moves the garage car's model to y = -value for a live preview; only when submit is true does
	/// it store the value and save it. The car is found under CarsParent by its "company name"
	/// name.
	/// </summary>
	public void ChangeCarHeight(float value, bool submit){
		GameObject car = GameObject.Find("CarsParent").transform.FindChild(company + " " + name).gameObject;
		
		Transform[] allTransforms = car.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in allTransforms){
			if(t.tag == "CarModel"){
                t.localPosition = new Vector3(t.localPosition.x, -value, t.localPosition.z);
				break;
			}
		}
		
		if(submit){
			carHeight = value;
			ExecDbQuery.ChangeCarHeight(carHeight, id);
		}
	}

    /// <summary>
    /// Sums four stat ratios and scales by 100, truncating; for example brake 30, speed 55.555,
    /// acceleration 10 and steering 500 each give 0.5, so the grade is 200. Null gives 0.
    /// </summary>
    public static int CalcCarGrade(Car carInfo)
    {
        if (carInfo == null)
        {
            return 0;
        }
        return (int)((carInfo.maxBrake / 60f + carInfo.maxSpeed / 111.11f + carInfo.accelaration / 20f + carInfo.steering / 1000f) * 100);
    }

    /// <summary>
    /// If no manager is cached or found, the call does nothing.
    /// </summary>
    internal void ChangeIntriorColor(ColorButton colorButton, string shaderName)
    {
       if(intriorColorManager == null)
        {
            intriorColorManager = SharedMenuData.carsParent.GetComponentInChildren<IntriorColorManager>();
        }
        if(intriorColorManager != null)
        {
            intriorColorManager.SetIntriorColor(colorButton.id);
        }
    }

    /// <summary>
    /// Owned interior colors are kept as ids joined by '-'; for example "2-5-7" gives "2", "5",
    /// "7".
    /// </summary>
    public List<string> GetOwnedIntriorColorsId()
    {
        return intriorColorId.Split('-').ToList();
    }

    /// <summary>
    /// Speed gives 90 plus the gap above minCarsSpeed times 3.6 times 1.66; acceleration gives 5
    /// points per whole 0.5 below minCarsAcceleration plus 5 per acceleration upgrade. For example
    /// maxSpeed 40 gives about 113.2, and minAccelerationTime 12.3 with two upgrades gives 35 + 10.
    /// </summary>
    public float GetCarPower()
    {
        float speedPower = 0;
        float speedNormalized = maxSpeed;
        speedPower = (90f + (speedNormalized-minCarsSpeed)*3.6f*1.66f);

        float accelerationPower = 0;
        float acceleretionNormalized = minAccelerationTime;
        // The int cast truncates, so 16 minus 12.3 = 3.7 gives 7.4, which becomes 7 steps, or 35
        // points.
        float accelerationUpgradeValue = ((int)((minCarsAcceleration - acceleretionNormalized) / 0.5f)) * 5;
        accelerationPower = accelerationUpgradeValue + accelerationUpLevel * 5;

        return speedPower + accelerationPower;
    }

	public int GetUnlockKeyNumber()
	{
		return unlockKeyNumber;
	}
}
