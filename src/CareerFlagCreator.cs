/*
 * In career and daily bonus modes, Start reads the active career, shows either an average-speed
 * readout or the normal header, and places checkpoint flags along a horizontal bar. Update then
 * slides the car marker along the same bar in proportion to progress. For average-speed careers,
 * Update also recolors and rewrites the speed text every frame. Update does nothing until
 * CreateCheckPointFlag has stored neededValue and set isCareerMode, so in other game modes the bar
 * stays still.
 */
using UnityEngine;
using UnityEngine.UI;

public class CareerFlagCreator : MonoBehaviour
{
    public GameObject txtNormalHeader;
    public GameObject txtAverageSpeedLabel;
    [Header("AverageSpeed")]
    public Text txtAverageSpeed;
    public bool isAverageSpeedCareer;
    CareerAverageCheckPointSpeed careerAverageSpeed;


    [Header("Car Property")]
    public RectTransform carRect; 
   
    
    [Header("Flag Property")]
    public GameObject flagObject;
    public float maxBarSize;
    bool isCareerMode;
    CareerBase career;
    float neededValue, carHeight;

    // Start is called before the first frame update
    void Start()
    {
        if (StaticValues.gameMode == StaticValues.GameMode.career || StaticValues.gameMode == StaticValues.GameMode.dailyBonus)
        {
            career = SharedMenuData.activeCareer;
            if(career.progressType == CareerBase.CareerProgressType.progressBar_text)
            {
                isAverageSpeedCareer = true;
                txtAverageSpeed.gameObject.SetActive(true);
                txtAverageSpeedLabel.SetActive(true);
                txtNormalHeader.SetActive(false);
                // The cast assumes every career whose progress type is progressBar_text is a
                // CareerAverageCheckPointSpeed; any other type here throws an
                // InvalidCastException.
                careerAverageSpeed = (CareerAverageCheckPointSpeed)career;

            }
            else
            {
                txtAverageSpeed.gameObject.SetActive(false);
                txtAverageSpeedLabel.SetActive(false);
                txtNormalHeader.SetActive(true);
            }
            CreateCheckPointFlag();
        }
    }

    private void CreateCheckPointFlag()
    {
        int checkPointNumber = career.GetCheckPointNumber();
        // Dividing by count + 1 leaves an equal gap before the first flag and after the last:
        // maxBarSize 400 with 3 checkpoints gives an interval of 100 and flags at x = 100, 200 and
        // 300. With zero checkpoints no flags are made, but neededValue is still read.
        float interval = maxBarSize / (checkPointNumber + 1);
        if (checkPointNumber > 0)
        {
            for (int i = 0; i < checkPointNumber; i++)
            {
                GameObject flag = Instantiate(flagObject, transform);
                RectTransform rectTransform = flag.GetComponent<RectTransform>();

                Vector3 v = Vector3.zero;
                v.x = (i + 1) * interval;

                rectTransform.anchoredPosition = v;
            }
        }

        neededValue = career.GetNeededValue();

        // This is set last, so Update starts reading career and neededValue only after both are
        // ready.
        isCareerMode = true;

    }

    // Update is called once per frame
    void Update()
    {
        if (isCareerMode)
        {
            float passedValue = neededValue - career.GetRemainValue();
            Vector3 v = carRect.anchoredPosition;
            // The marker's x is the completed fraction times the bar length, plus 2: neededValue
            // 1000 with 250 remaining gives 750 passed, so x = 0.75 * 400 + 2 = 302.
            v.x = passedValue / neededValue * maxBarSize + 2;
            carRect.anchoredPosition = v;


            if (isAverageSpeedCareer)
            {
                // The text is red while the current average is below the target and green when it
                // equals or exceeds it, and it shows one decimal place.
                if(careerAverageSpeed.desiredAverageSpeed > careerAverageSpeed.GetAverageSpeed())
                {
                    txtAverageSpeed.color = Color.red;
                }
                else
                {
                    txtAverageSpeed.color = Color.green;
                }
                txtAverageSpeed.text = careerAverageSpeed.GetAverageSpeed().ToString("F1");
            }
           
        }
    }

}
