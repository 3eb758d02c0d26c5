/*
 * Turns a pickup into an activation. A Player touching it marks that player as holding a
 * collectable, updates the menu image and activates the shared ActivateeController. The next
 * Update sees that active flag, spawns the effect and then removes or hides the object.
 */
using UnityEngine;

[RequireComponent(typeof(ActivateeController))]
public class CollectableController : MonoBehaviour
{

    private ActivateeController activateeC;
    public GameObject deathEffect;
    public bool destroyObj = true;

    // Use this for initialization
    void Start()
    {
        activateeC = GetComponent<ActivateeController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (activateeC.isActive())
        {
            Instantiate(deathEffect, transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0.0f, 359.0f))));
            if(destroyObj)
            {
                DestroyObject(gameObject);
            }
            else
            {
                this.enabled = false;
                GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The isActive check stops a second touch from running the pickup again once it has been
        // triggered.
        if (col.tag == "Player" && !activateeC.isActive())
        {
            Player player = col.gameObject.GetComponent<Player>();
            player.hasCollectable = true;
            GameMenuManager.Instance.setCollectableImage();
            activateeC.setActive(true);
        }
    }
}
