/*
 * Turns every owned car in SharedMenuData.cars into one string, stores it in
 * StaticValues.playerDetails and passes it to StaticValues.UpdateData with "o" as the first
 * argument. Start publishes the component through the static instance field, and
 * StartGatheringData rebuilds the string. Each car becomes fourteen comma-separated fields,
 * starting with its id, and cars are joined by '@'. GetRegisteredOwnedCarId reads that format back
 * and parses the first field of each record as an int id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GameDetailsManager : MonoBehaviour 
{
	/// <summary>
	/// Set only in Start, so it is null until this component's Start has run.
	/// </summary>
	public static GameDetailsManager instance;

	void Start()
	{
		instance = this;
	}

	List<int> registeredOwnedCarId;		// CarID That Already Registered In Server
	List<string> registeredOwnedCarDetails;		// Car Details That Already Registered In Server

	public void StartGatheringData()
	{
		MakeCarDetails();
	}

	void MakeCarDetails()
	{
		List<Car> tcars = SharedMenuData.cars;
		StringBuilder individualCarDetails = new StringBuilder (string.Empty);
		StringBuilder ownedCarDetails = new StringBuilder ();			// IsActually OwnedCar  Not Mater Selected Or Not

		// The list persists across calls; clearing it lists every owned car once per call.
		if (registeredOwnedCarDetails == null)
			registeredOwnedCarDetails = new List<string>();
		registeredOwnedCarDetails.Clear();

		foreach (Car single in tcars) 
		{
			if(single.owned)
			{
				StringBuilder builder = new StringBuilder(string.Empty);
				                   
				// GetRegisteredOwnedCarId parses index 0 as the id, so id must stay first, and no
				// field may contain ',' or '@' or the split records shift.
				builder.Append(single.id + "," + single.colorId + "," + single.windowColorId + "," + single.intriorColorId + "," + single.spoilerName + "," + single.decalName + "," + single.tireName + "," + single.carPlate + "," + single.carHeight + "," + single.odoMeter + "," + single.speedUpgradeLevel + "," + single.accelerationUpgradeLevel + "," + single.steeringUpgradeLevel + "," + single.brakeUpgradeLevel);
				registeredOwnedCarDetails.Add(builder.ToString());
			}
		}
		StringBuilder sentString = new StringBuilder (string.Empty);
		foreach (string st in registeredOwnedCarDetails)
			sentString.Append (st + "@");

		// For example, two cars build "A@B@", which becomes "A@B". With no owned cars the builder
		// is empty and playerDetails becomes an empty string.
		if (sentString.Length > 0)							// Removing Last Sight
			sentString =sentString.Remove (sentString.Length - 1, 1);

		StaticValues.playerDetails = sentString.ToString ();
		StaticValues.UpdateData ("o", StaticValues.playerDetails);
		// This resolves to the project's Debug.Log, whose body is empty, so nothing is printed.
		Debug.Log ("Player Details is: \n" + StaticValues.playerDetails);
	}

	List<int> GetRegisteredOwnedCarId()
	{
		List<int> regOwnedCarId = new List<int>();
		if(!string.IsNullOrEmpty(StaticValues.playerDetails))
		{
			List<string> ownedId =  GetSplitedPart(StaticValues.playerDetails,'@');
			// Replaces the cached list with the records parsed from playerDetails; the next
			// MakeCarDetails clears it and rebuilds it from the cars.
			registeredOwnedCarDetails = ownedId;
			// int.Parse throws FormatException if the first field of a record is not an integer.
			regOwnedCarId = GetSplitedAtIndexPart(ownedId, ',', 0);
		}
		return regOwnedCarId;
	}
	#region Helper Methods
	/// <summary>
	/// Get Splited Part Of The String
	/// </summary>
	/// <returns>The splited part.</returns>
	/// <param name="data">Data.</param>
	/// <param name="splitToken">Split token.</param>
	List<string> GetSplitedPart(string data,char splitToken)
	{
		List<string> element = new List<string>();
		// Split keeps empty entries, so "A@@B" gives three elements, one of them empty.
		string[] splited = data.Split(splitToken);
		element.AddRange(splited);
		
		return element;
	}
	List<int> GetSplitedAtIndexPart(List<string> inputs, char splitToken,int index)
	{
		List<int> element = new List<int>();
		for(int i=0;i<inputs.Count;i++)
		{
			string[] splited = inputs[i].Split(splitToken);
			// Throws IndexOutOfRangeException when a record has fewer than index + 1 fields. An
			// empty input list gives an empty result.
			element.Add(int.Parse(splited[index]));
		}
		return element;
	}
	#endregion
}
