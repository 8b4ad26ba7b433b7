/*
 * Fills the profile screen with the player's level, name, id, owned car count, picture, total play
 * time and best scores each time the object is enabled, and opens the edit or delete dialog prefab
 * on request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

public class SetProfile : MonoBehaviour
{
    /// <summary>
    /// Dialog prefabs, instantiated as a new copy on each button press.
    /// </summary>
    public GameObject editProfile, deleteProfile;

    [Space(10)]
    [Header("Profile Menu Items:")]
    public Text levelValue;
    public Text profileNameValue;
    public Text userIdValue;
    public Text bestOneWayValue;
    public Text bestTwoWayValue;
    public Text bestTimeTrailValue;
    public Text numberOfOwnedCarValue;
    public Text totalSilverValue;
    public Text totalPlayTimeValue;
    public Image profilePictureBtn;

    public void EditProfileBtn_Clicked()
    {
        Instantiate(editProfile);
    }
    public void DeleteAccount()
    {
        Instantiate(deleteProfile);
    }
    public void OnEnable()
    {
        levelValue.text = StaticValues.level.ToString();
        profileNameValue.text = StaticValues.username.ToString();
        userIdValue.text = StaticValues.userId.ToString();
        List<Car> lstCars = SharedMenuData.cars;
        int ownedCarNo = lstCars.Where(car => car.owned == true).ToList().Count;
        numberOfOwnedCarValue.text = ownedCarNo.ToString();
        // The first picture whose name equals the saved profile picture name is used; with no
        // match assetLoader is null and the ?. leaves the sprite null.
        AssetLoader assetLoader =
        SharedMenuData.rm.profilePictures.Where(
            s => {
                return s.name == StaticValues.profilePictureName;
            }).FirstOrDefault();
        profilePictureBtn.sprite = assetLoader?.GetAsset<Sprite>();

        TimeSpan span = TimeSpan.FromSeconds(StaticValues.GetTotalPlayTime());
        // Only hours, minutes and seconds are shown, without zero padding: 90061 seconds shows as
        // 25:1:1, the day counted as hours.
        totalPlayTimeValue.text = (int)span.TotalHours + ":" + span.Minutes + ":" + span.Seconds;

        // The endless one-way and two-way bests and the time-trial one-way best are read from
        // StaticValues on every enable, so the screen shows the values current when it opens.
        bestOneWayValue.text = StaticValues.endlessScore.oneWay.maxScore.ToString();
        bestTwoWayValue.text = StaticValues.endlessScore.twoWay.maxScore.ToString();
        bestTimeTrailValue.text = StaticValues.timeTrailScore.oneWay.maxScore.ToString();
    }

}
