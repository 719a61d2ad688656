using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wall that disappears half a second after the player hits it, so the player can run on once the
/// crash slowdown is over.
/// </summary>
public class Wall : MonoBehaviour
{
    float tillDestroyDuration;

    // Start is called before the first frame update
    void Start()
    {
        tillDestroyDuration = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter(Collision collision){
        if (collision.gameObject.CompareTag("Player")){
            // Each hit starts its own timer. The first one to finish destroys the wall.
            StartCoroutine(destroyTime());
        }
    }

    IEnumerator destroyTime(){
        yield return new WaitForSeconds(tillDestroyDuration);
        Destroy(gameObject);
    }
}
