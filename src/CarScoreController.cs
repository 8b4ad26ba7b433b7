/*
 * Shows brief popups for a left, right and combined score, using the first-person or third-person
 * texts chosen by SetCarView. In time trial mode the combined score goes through
 * HandleTimeTrailText. Each popup slot keeps one coroutine handle, so a new popup stops and hides
 * the previous one before showing its own text for 1.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarScoreController : MonoBehaviour
{
    public static CarScoreController instance;

    [Header("First Person")]
    public Text txtFPLeftScore;
    public Text txtFPRightScore;
    public Text txtFPDualScore;
    public Animator FPDualScoreAnim;

    [Header("Third Person")]
    public Text txtTPLeftScore;
    public Text txtTPRightScore;
    public Text txtTPDualScore;
    public Animator TPDualScoreAnim;

    Coroutine leftScoreUp;
    Coroutine rightScoreUp;
    Coroutine dualScoreUp;
    Color defaultColor;
    CarViewController.CarView carView = CarViewController.CarView.thirdPerson;

    // Use this for initialization
    void Start()
    {
        // The last component to run Start becomes the shared instance; until then it is null.
        instance = this;
    }

    public void SetDualScoreSpeed()
    {
        // Both animators must be assigned, or neither speed changes.
        if (FPDualScoreAnim != null && TPDualScoreAnim != null)
        {
            FPDualScoreAnim.speed = 0.8f;
            TPDualScoreAnim.speed = 0.8f;
        }
    }

    public void SetCarView(CarViewController.CarView view)
    {
        carView = view;
    }

    public void SetScoreBoard(float leftScore, float rightScore, float dualScore, int doubleScorePowerUp)
    {
        if (carView == CarViewController.CarView.firstPerson)
            SetScoreBoardText(leftScore, txtFPLeftScore, rightScore, txtFPRightScore, dualScore, txtFPDualScore);
        else
            SetScoreBoardText(leftScore, txtTPLeftScore, rightScore, txtTPRightScore, dualScore, txtTPDualScore);
    }

    void SetScoreBoardText(float leftScore, Text txtLeftScoreBoard, float rightScore, Text txtRightScoreBoard, float dualScore, Text txtDualScoreBoard)
    {
        HandleScoreBoardText(ref leftScoreUp, txtLeftScoreBoard, leftScore);
        HandleScoreBoardText(ref rightScoreUp, txtRightScoreBoard, rightScore);

        if (StaticValues.gameMode != StaticValues.GameMode.timeTrail)
            HandleScoreBoardText(ref dualScoreUp, txtDualScoreBoard, dualScore, true);
        else
        {
            HandleTimeTrailText(ref dualScoreUp, txtDualScoreBoard, dualScore);

        }
    }

    void HandleTimeTrailText(ref Coroutine scoreUpRoutin, Text txtScoreBoard, float dualScore)
    {
        // A negative value always shows -5 s whatever its size; a positive value shows its own
        // seconds.
        if (dualScore > 0)
        {
            StopLastScoreBoardAnim(ref scoreUpRoutin, txtScoreBoard);
            txtScoreBoard.color = Color.green;
            scoreUpRoutin = StartCoroutine(SetScoreBoardText(txtScoreBoard, "+" + dualScore + " s"));
        }
        else if (dualScore < 0)
        {
            txtScoreBoard.color = Color.red;
            StopLastScoreBoardAnim(ref scoreUpRoutin, txtScoreBoard);
            scoreUpRoutin = StartCoroutine(SetScoreBoardText(txtScoreBoard, "-5 s"));
        }
    }

    void HandleScoreBoardText(ref Coroutine scoreUpRoutin, Text txtScoreBoard, float value, bool isDualScore = false)
    {
        // Zero shows nothing. Left and right popups keep their colour unless the mode is career or
        // dailyBonus, which turns them green and adds the s suffix.
        if (value > 0)
        {
            StopLastScoreBoardAnim(ref scoreUpRoutin, txtScoreBoard);
            if (isDualScore)
                txtScoreBoard.color = Color.green;

            var str = "+" + value.ToString();
            if (StaticValues.gameMode == StaticValues.GameMode.career || StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
            {
                txtScoreBoard.color = Color.green;
                str += " s";
            }
            scoreUpRoutin = StartCoroutine(SetScoreBoardText(txtScoreBoard, str));
        }
        else if (value < 0 && isDualScore)
        {
            StopLastScoreBoardAnim(ref scoreUpRoutin, txtScoreBoard);
            txtScoreBoard.color = Color.red;
            scoreUpRoutin = StartCoroutine(SetScoreBoardText(txtScoreBoard, "-10%"));
        }
    }

    void StopLastScoreBoardAnim(ref Coroutine scoreUpRoutin, Text txtScoreBoard)
    {
        // The text is hidden here because a stopped coroutine never reaches its own hide step.
        if (scoreUpRoutin != null)
        {
            StopCoroutine(scoreUpRoutin);
            txtScoreBoard.gameObject.SetActive(false);
            scoreUpRoutin = null;
        }
    }

    IEnumerator SetScoreBoardText(Text txtScoreBoard, string value)
    {
        // Callers' handles are not cleared when this finishes, so a later stop only re-hides the
        // text.
        txtScoreBoard.gameObject.SetActive(true);
        txtScoreBoard.text = value;
        yield return new WaitForSeconds(1.2f);
        txtScoreBoard.gameObject.SetActive(false);
    }
}
