/*
 * Enables this projector only when the player is close enough along z for the current graphics
 * level. The limit is under 120 units on high and under 70 on medium; on low it is always off.
 */
using UnityEngine;

public class ProjectorManager : MonoBehaviour {
    private Transform playerPosition;
    private Transform myTransform;
    private Projector projector;
    // Use this for initialization
    void Start() {
        playerPosition = GameObject.FindGameObjectWithTag("PlayerPosition").transform;
        myTransform = transform;
        projector = GetComponent<Projector>();
    }

    // Update is called once per frame
    void Update() {
        // dis is positive when the projector is ahead of the player. A projector behind the player
        // gives a negative dis, which also passes both limits.
        float dis = myTransform.position.z - playerPosition.position.z;

        // For example, dis = 100 turns the projector on for high and off for medium.
        if (dis < 120 && StaticValues.graphicLevel == Setting.GraphicLevel.high) {
            projector.enabled = true;
        } else if (dis < 70 && StaticValues.graphicLevel == Setting.GraphicLevel.medium) {
            projector.enabled = true;
        } else {
            projector.enabled = false;
        }
    }
}
