// Missions (J41 the mission menu and skip, J42 progress during races and the next pack). The pack
// comes from the boot scene (GameScenes.MissionPack: 0.5 km in total, 3 near misses and 1500 points
// in one race; skip 5 silver, the score 5 gold); the race scenes from RaceScenes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MissionTests : GameTest
{
    const string Distance = "Pack1_totalDistance_partialSave", NearMiss = "Pack1_totalNearMiss", Score = "Pack1totalScore";

    static MissionBase[] Missions => GameManager.missionManager.GetCurrentMissions();
    static MissionMenu Menu => UnityEngine.Object.FindObjectOfType<MissionMenu>();
    new static string Stored(string key) => ExecDbQuery.GetString("H", key, "none");

    MissionMenu OpenMissionMenu()
    {
        // As the garage's mission button (TopMenu_Buttons) and the pause menu open it.
        SceneManagerPro.LoadSceneAsync("MissionMenu", LoadSceneMode.Additive);
        Assert.True(UnityHost.RunUntil(() => Menu != null && Menu.items[0].txtRemainDescription.text != "", 3));
        return Menu;
    }

    void StartInGarage(Action beforeOk = null)
    {
        StartGame();
        Assert.True(UnityHost.RunUntil(() => Splash != null && Splash.messageBox.activeSelf, 60));
        beforeOk?.Invoke();
        EnterGarage();
        UnityHost.RunFrames(2);
    }

    static string Shown() => UnityEngine.Object.FindObjectOfType<MissionCompleteWindow>()?.txtDescription.text;

    [Fact]
    public void TheMissionMenuShowsProgressAndSkipsForTheMissionsCoins()
    {
        // A quarter km was driven in an earlier session.
        StartInGarage(() => ExecDbQuery.InsertOrUpdateMission(Distance + "_remainDistance", "0.25"));
        MissionMenu menu = OpenMissionMenu();

        Assert.Equal("مجموعه مأموریت 1/20", menu.txtHeader.text);
        Assert.Equal(Missions.Select(m => m.GetMissionDescription()), menu.items.Select(i => i.txtDescription.text));
        Assert.Equal("در مجموع 500 متر رانندگی کن", menu.items[0].txtDescription.text);
        Assert.Equal(new[] { "0.25/0.5", "0/3", "0/1500" }, menu.items.Select(i => i.txtRemainDescription.text));
        Assert.Equal(new[] { new Vector2(160, 10), Vector2.zero, Vector2.zero }, menu.items.Select(i => i.imgProgressValue.sizeDelta));
        Assert.Equal(new[] { "Icon1", "Icon2", "Icon0" }, menu.items.Select(i => i.missionIcon.sprite.name));
        Assert.All(menu.items, i => Assert.Equal("×5", i.txtSkipAmount.text));
        Assert.Equal(new[] { true, true, false }, menu.items.Select(i => i.silverCoinImgSkipIcon.activeSelf));
        Assert.Equal(new[] { false, false, true }, menu.items.Select(i => i.goldCoinImgSkipIcon.activeSelf));

        // The distance skips for 5 silver coins: done, stored, shown.
        menu.btnSkipMission_Click(0);
        Assert.Equal(4995, (int)StaticValues.silverCoinNo);
        Assert.Equal(20, (int)StaticValues.goldCoinNo);
        Assert.Equal(4995.ToString("N0"), SharedMenuData.topMenu.txtSilverCoinNumber.text);
        Assert.True(menu.items[0].itemAnim.ConsumeTrigger("completed"));
        Assert.Equal("0.5/0.5", menu.items[0].txtRemainDescription.text);
        Assert.Equal(new Vector2(300, 10), menu.items[0].imgProgressValue.sizeDelta);
        Assert.Equal("True", Stored(Distance + "_completed"));
        Assert.True(UnityHost.RunUntil(() => Shown() == Missions[0].GetMissionDescription(), 2));

        // The score costs 5 gold; with 2 gold the no-coins window opens and nothing is spent.
        StaticValues.UpdateData("b12", "2");
        menu.btnSkipMission_Click(2);
        UnityHost.RunFrames(2);
        Assert.Equal("سکه کم است", UnityEngine.Object.FindObjectOfType<NoCoins>().txtHeader.text);
        Assert.Equal(2, (int)StaticValues.goldCoinNo);
        Assert.Equal(4995, (int)StaticValues.silverCoinNo);
        Assert.False(Missions[2].IsMissionCompleted());
        Assert.Equal("none", Stored(Score + "_completed"));

        // The skipped mission stays done in the next session.
        StartInGarage();
        menu = OpenMissionMenu();
        Assert.True(Missions[0].IsMissionCompleted());
        Assert.Equal("0.5/0.5", menu.items[0].txtRemainDescription.text);
        Assert.True(menu.items[0].missionCompleted.activeSelf);
        Assert.False(menu.items[0].missionRun.activeSelf);
        Assert.Null(Shown());
        NoErrors();
    }

    /// <summary>
    /// Drives the race with the touch controls: full throttle, steered past the right lane to the
    /// road's edge, where neither traffic nor an opponent's near-miss trigger reaches the car, so
    /// the near misses are only the ones sent here, as PlayerNearMissController sends them (they
    /// count from 100 km/h). Then the pause button.
    /// </summary>
    static void Drive(float km, int nearMisses, Func<bool> until = null)
    {
        PlayerScore score = PlayerScore.instance;
        Transform car = RaceHost.Car.transform;
        CrossPlatformInputManager.SetAxisValue("Vertical", 1);
        CrossPlatformInputManager.SetAxisValue("Horizontal", 1);
        int given = 0;
        Assert.True(UnityHost.RunUntil(() =>
        {
            if (car.position.x > 15.5f) CrossPlatformInputManager.SetAxisValue("Horizontal", 0);
            if (given < nearMisses && score.driveTrain.GetSpeed() * 3.6f >= 100 && Time.frameCount % 20 == 0)
                IngameMenu.instance.AddNearMissScore(++given % 2 == 0, Time.time);
            return given == nearMisses && score.totalDistance >= km && (until == null || until());
        }, 60), "the race goes on " + string.Join("\n", UnityHost.exceptions));
        CrossPlatformInputManager.SetAxisValue("Vertical", 0);
        IngameMenu.instance.btnPause_Clicked();
        Assert.True(UnityHost.RunUntil(() => PauseGameMenuAnim.instance != null, 2));
        UnityHost.RunFrames(2);
    }

    static void ToGarage()
    {
        PauseGameMenuAnim.instance.btnGarage_Clicked();
        Assert.True(UnityHost.RunUntil(() => SceneManager.GetSceneByName("CarGarage").isLoaded && SharedMenuData.selectedCar.activeSelf, 10));
        UnityHost.RunFrames(2);
    }

    [Fact]
    public void MissionsCountDuringRacesKeepTheirProgressAndBringTheNextPack()
    {
        StartInGarage();
        UnityHost.RegisterScene("PauseGameMenu", () => UnityHost.Build<PauseGameMenuAnim>());
        MissionBase distance = Missions[0], nearMiss = Missions[1], points = Missions[2];

        // Race 1: 0.2 km, two near misses; each mission counts from the race's PlayerScore.
        RaceHost.StartRace(StaticValues.GameMode.endless);
        Drive(0.2f, 2);
        PlayerScore score = PlayerScore.instance;
        float left = 0.5f - score.totalDistance;
        Assert.Equal(left, (float)distance.GetMissionRemainValue(), 3);
        Assert.Equal(3 - score.nearMissCount, (float)nearMiss.GetMissionRemainValue());
        Assert.Equal((int)(1500 - score.score), (float)points.GetMissionRemainValue());
        Assert.False(distance.IsMissionCompleted() || nearMiss.IsMissionCompleted() || points.IsMissionCompleted());
        ToGarage();
        // The partial-save mission's progress is in table H.
        Assert.Equal(left, float.Parse(Stored(Distance + "_remainDistance")), 3);

        // Race 2: the one-race missions start over, the distance goes on from where it was.
        var shown = new System.Collections.Generic.List<string>();
        Func<bool> watch = () =>
        {
            if (Shown() != null && !shown.Contains(Shown())) shown.Add(Shown());
            return GameManager.missionManager.IsMissionPackCompleted() && shown.Count == 4;
        };
        RaceHost.StartRace(StaticValues.GameMode.endless);
        UnityHost.RunFrames(2);
        Assert.Equal(new[] { 3f, 1500f }, new[] { (float)nearMiss.GetMissionRemainValue(), (float)points.GetMissionRemainValue() });
        Assert.InRange((float)distance.GetMissionRemainValue(), left - 0.01f, left);
        Drive(0, 3, watch);

        // Each reached mission was stored as done and shown; the pack's end was shown last.
        Assert.All(new[] { Distance, NearMiss, Score }, k => Assert.Equal("True", Stored(k + "_completed")));
        Assert.Equal(Missions.Select(m => m.GetMissionDescription()).OrderBy(d => d), shown.Take(3).OrderBy(d => d));
        Assert.Equal("مجموعه مأموریت 1 انجام شد.", shown[3]);

        // Back in the garage the next pack comes: its number stored, table H cleared.
        ToGarage();
        Assert.Equal("1", ExecDbQuery.GetString("G", "l", ""));
        Assert.Equal("Pack2", GameObject.FindGameObjectWithTag("Mission").name);
        Assert.Equal("none", Stored(Distance + "_remainDistance"));
        Assert.Equal("none", Stored(NearMiss + "_completed"));
        Assert.All(Missions, m => Assert.False(m.IsMissionCompleted()));
        Assert.Equal(0.5f, (float)Missions[0].GetMissionRemainValue());
        NoErrors();
    }
}
