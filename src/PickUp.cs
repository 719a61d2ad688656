/*
 * Drives each placed item, choosing its behaviour by tag. On creation it finds the Player-tagged
 * object, picks a lifetime of 3, 7 or 10 seconds and starts a timer coroutine. Each frame candy
 * rolls toward the player, and contact is tested on x and z only within 1.1 units. Candy and
 * underwear are moved to (-100, -100, -100) rather than destroyed, so their timer still runs and
 * lowers the player's counter when it ends. Pills are destroyed on contact, which also ends their
 * timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickUp : MonoBehaviour
{
    GameObject player;
    Movement playerScript;
    int lifeDuration;

    float suckInDistance;
    float suckInSpeed;
    float candySpeed;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");

        if (gameObject.tag == "Candy"){
            lifeDuration = 3;
        }
        if (gameObject.tag == "Underwear"){
            lifeDuration = 7;
        }
        if (gameObject.tag == "Pill"){
            lifeDuration = 10;
        }
        StartCoroutine(pickupLifeTimer());

        playerScript = player.GetComponent<Movement>();

        suckInDistance = 5f;
        suckInSpeed = 10f;
        candySpeed = 5f;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.tag == "Candy"){
            transform.Translate(-Vector3.forward * Time.deltaTime * candySpeed);
            transform.Rotate(Vector3.forward * Time.deltaTime * candySpeed * 100);
        }
        // The contact test is a square box of 1.1 on x and z, not a true distance, and ignores
        // height.
        if (gameObject.tag == "Candy" && (Mathf.Abs(player.transform.position.x - transform.position.x) < 1.1) && (Mathf.Abs(player.transform.position.z - transform.position.z) < 1.1)){
            Debug.Log("CANDYYYYYYYY!!!");
            playerScript.speed = playerScript.buffedSpeed;
            // Adding to the remaining time rather than resetting it lets several candies stack
            // their boost.
            playerScript.speedBuffDuration += playerScript.standardSpeedBuffDuration;
            playerScript.speedBuffed = true;
            playerScript.dieValue -= 15;
            Vector3 deletePosition = new Vector3(-100, -100, -100);
            transform.position = deletePosition;
        }

        if (gameObject.tag == "Underwear" && (Mathf.Abs(player.transform.position.x - transform.position.x) < 1.1) && (Mathf.Abs(player.transform.position.z - transform.position.z) < 1.1)){
            Debug.Log("UNDIIII!!!");
            playerScript.dieValue -= 5;
            Vector3 deletePosition = new Vector3(-100, -100, -100);
            transform.position = deletePosition;
        }

        // Pulls the player toward the underwear at 10 units per second while it is within 6.1
        // units on both axes and at most 1.1 units behind the player on z.
        if (gameObject.tag == "Underwear" && (Mathf.Abs(player.transform.position.x - transform.position.x) < suckInDistance + 1.1) && (Mathf.Abs(player.transform.position.z - transform.position.z) < suckInDistance + 1.1) && (transform.position.z - player.transform.position.z > -1.1)){
            Debug.Log("IT'S GONNA GET ME!!!");
            float step = suckInSpeed * Time.deltaTime;
            player.transform.position = Vector3.MoveTowards(player.transform.position, transform.position, step);
        }

        if (gameObject.tag == "Pill" && (Mathf.Abs(player.transform.position.x - transform.position.x) < 1.1) && (Mathf.Abs(player.transform.position.z - transform.position.z) < 1.1)){
            Debug.Log("PILL!!!");
            // Each pill adds between 25 and 45 toxication, so three pills in quick succession are
            // enough to reach 100.
            playerScript.toxication += Random.Range(25f, 45f);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// After the lifetime ends, candy and underwear give their slot back to the player's counter
    /// before the object is destroyed.
    /// </summary>
    IEnumerator pickupLifeTimer(){
        yield return new WaitForSeconds(lifeDuration);
        if (gameObject.tag == "Candy"){
            playerScript.candyNr -= 1;
        }
        if (gameObject.tag == "Underwear"){
            playerScript.underWearNr -= 1;
        }
        Destroy(gameObject);
    }
}
