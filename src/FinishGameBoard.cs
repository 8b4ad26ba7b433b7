/*
 * Runs the end-of-race results sequence. SetPlayerScore starts a coroutine that adds one row per
 * reward source through AddItem: the mode prize, distance, near misses, high-speed time and, on
 * two-way roads, opposite-lane time. It keeps a running totalCash and copies it into the injected
 * total label. Between rows it pauses on unscaled time and plays a slide sound unless skipAnim is
 * set. Afterwards it credits coins and XP and may spawn a level-up window. In career mode it waits
 * for that window and for queued windows before showing unlocked items.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class FinishGameBoard : BaseBoard
{
    #region Private Members

    /// <summary>
    /// Checked before every pause, so calling SetSkipAnimation mid-sequence skips only the
    /// remaining waits; rows added after that also skip their own animation.
    /// </summary>
    private bool skipAnim;
    private float timeScale;
    private GameObject btnSkip;
    /// <summary>
    /// Set when a level-up window is spawned; ShowItemUnlockedWindow polls it until Unity reports
    /// the destroyed object as null.
    /// </summary>
    private GameObject levelUpWindowObject;
    /// <summary>
    /// Injected through SetTotalCashText and must be set before the coroutine first writes the
    /// running total.
    /// </summary>
    private UnityEngine.UI.Text txtTotalCash;

    #endregion Private Members

    #region Public Members
    /// <summary>
    /// Coins per unit of each stat: distance, near-miss count, seconds at high speed and seconds in
    /// the opposite lane; the coin value is the product cast to int.
    /// </summary>
    [Header("Gift Factors")]
    public float distanceFactor = 100;

    public float nearMissFactor = 15;

    public float highSpeedFactor = 10;

    public float oppositeLineTimeFactor = 10;

    public Animator newRecordAnim;
    public Animator missionFailedAnim;
    public Animator finishGameMenuAnim;
    public GameObject levelUpWindow;
    public GiftWindow giftWindow;
    public GameObject extraObject;
    public UnityEngine.UI.Text txtKeyBonus;
    /// <summary>
    /// Reused as the coin value of whichever row is being built, so it is overwritten once per row.
    /// </summary>
    public ObscuredInt cash = 0;

    /// <summary>
    /// Sum of every row's coins; at the end it is credited as silver coins and drives the XP gain.
    /// </summary>
    private ObscuredInt totalCash = 0;

    #endregion Public Members

    #region Private Methods

    /// <summary>
    /// enumerator that called by it's coroutine in order to show score items
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetScoreItems(PlayerScore playerScore, float lastMaxScore)
    {
        #region Set Task Mode Gift Coefficient

        //set gift coefficients if task mode
        if (StaticValues.gameMode == StaticValues.GameMode.endless || StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            // The fields themselves are scaled in endless and daily-bonus modes, e.g.
            // distanceFactor 100 becomes 150 and nearMissFactor 15 becomes 30.
            distanceFactor *= 1.5f;
            nearMissFactor *= 2;
            highSpeedFactor *= 1.2f;
            oppositeLineTimeFactor *= 1.5f;
        }

        #endregion Set Task Mode Gift Coefficient

        // WaitForSecondsRealtime ignores Time.timeScale, so the sequence keeps moving even if the
        // game is still slowed or paused.
        if (!skipAnim)
            yield return new WaitForSecondsRealtime(0.4f);

        #region Sum Gifts

        //this will be added to current user level xp
        //by apply global gifts in final section.
        int missionXP = 0;
        // Keys won from the mode prize; they are credited to the gold coin count at the end and
        // never enter totalCash.
        int missionKeyPrize = 0;

        #region add career prize

        // calc and show career prize
        if (StaticValues.gameMode == StaticValues.GameMode.career)
        {
            //calc career prize
            if (SharedMenuData.activeCareer.careerState != CareerBase.CareerState.failed)
            {
                //set max score
                lastMaxScore = SharedMenuData.activeCareer.highScore;

                //calc coin prize
                cash = SharedMenuData.activeCareer.GetCoinPrize();

                //set bonus key if exist
                int bonusKey = 0;
                // The key bonus is paid only when the career ended completedWithBonus and
                // isBonusGotten reports it has not been taken yet.
                if (!SharedMenuData.activeCareer.isBonusGotten() && SharedMenuData.activeCareer.careerState == CareerBase.CareerState.completedWithBonus)
                {
                    bonusKey = SharedMenuData.activeCareer.GetKeyPrize();
                    if (bonusKey > 0)
                    {
                        extraObject.SetActive(true);
                        txtKeyBonus.text = bonusKey.ToString();
                    }
                }

                // The career coin prize is part of totalCash here, but it is subtracted again
                // before XP is computed.
                totalCash += cash;

                // The key count travels in the value column as text; FinishGameScoreItem parses it
                // back to decide whether to show the bonus badge.
                AddItem("جایزه برد", bonusKey.ToString(), cash.ToString("N0"), FinishGameScoreItem.ItemType.CareerPrize);

                if (!skipAnim)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                    GameManager.soundManager.PlaySlide();
                    yield return new WaitForSecondsRealtime(0.1f);
                }

                txtTotalCash.text = totalCash.ToString("N0");

                // Mission XP is granted only when the previous career state ranks below completed
                // in the enum, so replaying a completed career adds no mission XP.
                if ((int)SharedMenuData.activeCareer.lastCareerState < (int)CareerBase.CareerState.completed)
                    missionXP = SharedMenuData.activeCareer.xpPrize;

                missionKeyPrize = bonusKey;
            }
            else
            {
                // Infinity makes the later score comparison false, so a failed career never shows
                // a new record.
                lastMaxScore = float.PositiveInfinity;

                AddItem("جایزه برد", "0", "0", FinishGameScoreItem.ItemType.CareerPrize);

                if (!skipAnim)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                    GameManager.soundManager.PlaySlide();
                    yield return new WaitForSecondsRealtime(0.1f);
                }

                txtTotalCash.text = totalCash.ToString("N0");
            }
        }
        else if (StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            // The prize is read before the outcome check so that a failed run still shows a zero
            // row with the matching coin or key icon.
            DailyBonusManager.DailyBonusPrize prize = GameManager.dailyBonusManager.GetDailyBonusPrize(0);
            lastMaxScore = float.PositiveInfinity;

            if (SharedMenuData.activeCareer.careerState != CareerBase.CareerState.failed)
            {
                if (prize.prizeType == DailyBonusManager.PrizeType.Coin)
                {
                    cash = (int)prize.prize;
                    totalCash += cash;
                    AddItem("جایزه برد", string.Empty, cash.ToString("N0"), FinishGameScoreItem.ItemType.DailyBonus_Coin);
                    txtTotalCash.text = totalCash.ToString("N0");
                    missionXP = SharedMenuData.activeCareer.xpPrize;
                }
                else
                {
                    // Key prizes go to missionKeyPrize only, so they are not added to totalCash.
                    missionKeyPrize = (int)prize.prize;
                    missionXP = SharedMenuData.activeCareer.xpPrize;
                    AddItem("جایزه برد", string.Empty, missionKeyPrize.ToString("N0"), FinishGameScoreItem.ItemType.DailyBonus_Key);

                    if (missionKeyPrize > 0)
                    {
                        extraObject.SetActive(true);
                        txtKeyBonus.text = missionKeyPrize.ToString();
                    }
                }
            }
            else if (prize.prizeType == DailyBonusManager.PrizeType.Coin)
            {
                AddItem("جایزه برد", string.Empty, "0", FinishGameScoreItem.ItemType.DailyBonus_Coin);
            }
            else
            {
                AddItem("جایزه برد", string.Empty, "0", FinishGameScoreItem.ItemType.DailyBonus_Key);
            }

            if (!skipAnim)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                GameManager.soundManager.PlaySlide();
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        #endregion add career prize

        #region add distance

        //set distance coin
        cash = (int)(playerScore.totalDistance * distanceFactor);
        totalCash += cash;
        // Example: a distance of 3.456 with factor 100 gives 345 coins, because the cast
        // truncates. With a period as the decimal separator, the value reads 3/46.
        AddItem("مسافت", playerScore.totalDistance.ToString("F2").Replace(".", "/") + " کیلومتر", cash.ToString(), FinishGameScoreItem.ItemType.normal);

        if (!skipAnim)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            GameManager.soundManager.PlaySlide();
            yield return new WaitForSecondsRealtime(0.1f);
        }

        txtTotalCash.text = totalCash.ToString("N0");

        #endregion add distance

        #region add near miss

        //set near miss coin
        cash = (int)(playerScore.nearMissCount * nearMissFactor);
        totalCash += cash;
        AddItem("مویی رد کردن", playerScore.nearMissCount.ToString(), cash.ToString(), FinishGameScoreItem.ItemType.normal);

        if (!skipAnim)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            GameManager.soundManager.PlaySlide();
            yield return new WaitForSecondsRealtime(0.1f);
        }

        txtTotalCash.text = totalCash.ToString("N0");

        #endregion add near miss

        #region add high speed

        //set high speed coin
        cash = (int)(playerScore.totalHighSpeedTime * highSpeedFactor);
        totalCash += cash;
        // Non-positive times show as a plain 0 instead of a formatted number.
        AddItem("سرعت غیر مجاز", (playerScore.totalHighSpeedTime > 0 ? playerScore.totalHighSpeedTime.ToString("F2") : "0").Replace(".", "/") + " ثانیه", cash.ToString(), FinishGameScoreItem.ItemType.normal);

        if (!skipAnim)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            GameManager.soundManager.PlaySlide();
            yield return new WaitForSecondsRealtime(0.1f);
        }

        txtTotalCash.text = totalCash.ToString("N0");

        #endregion add high speed

        #region add opposith line move

        // The opposite-lane row exists only on two-way roads.
        if (StaticValues.gameModeDirection == StaticValues.GameModeDirection.twoWay)
        {
            //set opposit line coin
            cash = (int)(playerScore.totalOppositeLineTime * oppositeLineTimeFactor);
            totalCash += cash;
            AddItem("حرکت در مسیر مخالف", (playerScore.totalOppositeLineTime > 0 ? playerScore.totalOppositeLineTime.ToString("F2") : "0").Replace(".", "/") + " ثانیه", cash.ToString("F0"), FinishGameScoreItem.ItemType.normal);

            if (!skipAnim)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                GameManager.soundManager.PlaySlide();
                yield return new WaitForSecondsRealtime(0.1f);
            }

            txtTotalCash.text = totalCash.ToString("N0");
        }

        #endregion add opposith line move

        #region  Recrod Show

        // lastMaxScore is the caller's value, except after a successful career, where it is the
        // career high score, and after a failed career or any daily bonus, where it is infinity.
        if (playerScore.score > lastMaxScore)
        {
            if (!skipAnim)
            {
                yield return new WaitForSecondsRealtime(0.2f);
            }

            newRecordAnim.SetTrigger("active");

            if (!skipAnim)
            {
                yield return new WaitForSecondsRealtime(0.1f);

                GameManager.soundManager.PlaySlide();
            }

            // When skipping, the record animator receives both the active and the skipAnim trigger
            // in the same frame.
            if (skipAnim) newRecordAnim.SetTrigger("skipAnim");
        }

        if (StaticValues.gameMode == StaticValues.GameMode.career || StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            if (SharedMenuData.activeCareer.careerState == CareerBase.CareerState.failed)
            {
                missionFailedAnim.SetTrigger("active");

                if (!skipAnim)
                {
                    yield return new WaitForSecondsRealtime(0.1f);
                    GameManager.soundManager.PlaySlide();
                }
            }
        }

        #region Try To Play next tutorial

        // The tutorial check runs only after a career that did not fail.
        if (StaticValues.gameMode == StaticValues.GameMode.career && SharedMenuData.activeCareer.careerState != CareerBase.CareerState.failed)
        {
            GameManager.tutorialManager.CheckForNextTutorial();
        }

        #endregion Try To Play next tutorial

        #endregion Recrod Show

        #endregion Sum Gifts

        #region Update Status

        //add coins
        StaticValues.SetSilverCoinNumber((int)StaticValues.silverCoinNo + (int)totalCash, true);

        //add keys
        StaticValues.SetGoldCoinNumber((int)StaticValues.goldCoinNo + missionKeyPrize, true);

        //set sum xp
        int careerPrize = 0;
        // The mode's coin prize is recomputed so it can be removed from the XP base; only states
        // whose enum value exceeds failed count.
        if (StaticValues.gameMode == StaticValues.GameMode.career || StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            if ((int)SharedMenuData.activeCareer.careerState > (int)CareerBase.CareerState.failed)
            {
                careerPrize = SharedMenuData.activeCareer.GetCoinPrize();
            }
        }

        // XP is the driving coins divided by 10 with integer division, plus mission XP. Example:
        // totalCash 1250 and careerPrize 300 give 950 / 10 = 95, plus missionXP. A true result
        // means a level was gained.
        if (StaticValues.IncreaseXpNumber(((int)totalCash - careerPrize) / 10 + missionXP))
        {
            SharedMenuData.previousMenuName = "FinishGameMenu";

            //if level just changed then show level up window
            levelUpWindowObject = Instantiate(levelUpWindow);
        }

        // Started after the level-up window is spawned, so the coroutine sees that window on its
        // first check.
        if (StaticValues.gameMode == StaticValues.GameMode.career)
        {
            //try show item unlock window if level windo is not exit
            StartCoroutine(ShowItemUnlockedWindow());
        }

        #endregion Update Status

        // Refreshes the top menu so the new coin counts appear, then reveals the finish menu and
        // hides the skip button, since nothing is left to skip.
        SharedMenuData.topMenu.SetMenu();

        finishGameMenuAnim.SetTrigger("FadeIn");
        btnSkip.SetActive(false);
    }

    /// <summary>
    /// Waits frame by frame until both the level-up window and the window queue are gone, so the
    /// unlocked-items window never opens on top of them.
    /// </summary>
    private IEnumerator ShowItemUnlockedWindow()
    {
        //wait for a frame at least to leave to level up window be instantiated
        yield return null;

        //if level up window exist in scene then wait
        while (levelUpWindowObject != null)
        {
            yield return null;
        }

        //if has any item in window queue, wait to remove them
        while (GameManager.windowManager.ExistWindowInQueue())
        {
            yield return null;
        }

        //then show item unlocked
        GameManager.lockManager.ShowUnlockedItems();
    }

    #endregion Private Methods

    #region Pubic Methods

    /// <summary>
    /// timeScale is only stored here. Each call starts another run of the sequence.
    /// </summary>
    public void SetPlayerScore(PlayerScore playerScore, float lastMaxScore, float timeScale)
    {
        this.timeScale = timeScale;

        StartCoroutine(SetScoreItems(playerScore, lastMaxScore));
    }

    /// <summary>
    /// Nothing in this class sets the flag back to false.
    /// </summary>
    public void SetSkipAnimation()
    {
        skipAnim = true;
    }

    /// <summary>
    /// The parameterless AddItem overload supplies the row object, which must carry a
    /// FinishGameScoreItem component; otherwise GetComponent returns null.
    /// </summary>
    public void AddItem(string title, string value, string price, FinishGameScoreItem.ItemType itemType = FinishGameScoreItem.ItemType.normal)
    {
        GameObject item = AddItem();
        FinishGameScoreItem scoreItem = item.GetComponent<FinishGameScoreItem>();
        scoreItem.SetItemData(title, value, price, itemType);
        scoreItem.SetSkipAnim(skipAnim);
    }

    internal void SetBtnSkipObject(GameObject btnSkip)
    {
        this.btnSkip = btnSkip;
    }

    internal void SetTotalCashText(UnityEngine.UI.Text txtTotalCash)
    {
        this.txtTotalCash = txtTotalCash;
    }

    /// <summary>
    /// Reads the total back from the label text, not from totalCash.
    /// </summary>
    private int GetTotalCash()
    {
        return int.Parse(txtTotalCash.text);
    }

    #endregion Pubic Methods

    /// <summary>
    /// Opens the gift window with 500 of whatever prizeType it currently has; GiftWindow credits
    /// the amount as soon as it opens.
    /// </summary>
    internal void ApplyDoubleCoin()
    {
        giftWindow.SetGiftMenu(500);
    }
}
