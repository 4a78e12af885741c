/*
 * Sets the parent sprite's sorting order from the trigger zones this collider overlaps, so sprites
 * draw in front of or behind objects by height. Trigger callbacks pick the overlapped
 * SpriteLayerInfo collider whose parent sorts highest and flag an update. The next Update places
 * the parent one step plus layerDifference below that collider when above its yOffset line, and
 * above it otherwise. collideCount tracks how many zones are overlapped, and at zero the order
 * falls back to 0. Player and dog instances also copy each other's order and set the player's z
 * around the dog.
 */
using UnityEngine;

public class SpriteLayerUpdater : MonoBehaviour
{
    private Transform player;
    [SerializeField]
    private float yOffset,  distanceCheck = 1f;
    [SerializeField]
    private int layerOffset;
    [SerializeField]
    private bool childrenInFront;
    /// <summary>
    /// Holds the overlapped zone whose parent has the highest sortingOrder so far; Update clears it
    /// after each use.
    /// </summary>
    private Collider2D lowestY;
    private bool needsToUpdate;

    public bool isPlayer, isMorton, isDog;

    private int collideCount = 0;

    // Update is called once per frame
    void Update()
    {
        if(needsToUpdate) {
            Collider2D col = lowestY;
            // Example: the zone's parent has order 10 and layerDifference is 2. A parent above the
            // line gets 10 - 3 = 7, and one below gets 13.
            if(transform.position.y > col.transform.position.y + col.GetComponent<SpriteLayerInfo>().yOffset) {
                transform.parent.GetComponent<SpriteRenderer>().sortingOrder = col.transform.parent.GetComponent<SpriteRenderer>().sortingOrder - (1 + col.transform.GetComponent<SpriteLayerInfo>().layerDifference);
        }
            else {
                transform.parent.GetComponent<SpriteRenderer>().sortingOrder = col.transform.parent.GetComponent<SpriteRenderer>().sortingOrder + (1 + col.transform.GetComponent<SpriteLayerInfo>().layerDifference);
            }
            lowestY = null;
            needsToUpdate = false;
        }

        // This runs after the block above, so when no zones are overlapped, any order set above is
        // replaced by 0 in the same frame.
        if(collideCount == 0 && transform.parent.GetComponent<SpriteRenderer>() != null) {
            transform.parent.GetComponent<SpriteRenderer>().sortingOrder = 0;
        }
    }

    private void OnTriggerStay2D(Collider2D other) {
        if (isPlayer && other.GetComponent<SpriteLayerUpdater>() != null && other.GetComponent<SpriteLayerUpdater>().isDog) {
            // The player only adopts the dog's order while it sits at the default 0 and the dog
            // does not, so two non-zero orders are never overwritten here.
            if(transform.parent.GetComponent<SpriteRenderer>().sortingOrder == 0 &&(other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder != 0)) {
                transform.parent.GetComponent<SpriteRenderer>().sortingOrder = other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder;
            }
            if(other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder == transform.parent.GetComponent<SpriteRenderer>().sortingOrder) {//PLAYER AND DOG ON SAME LAYER
                // With equal orders, z decides: the player's z becomes 0.1 less than the dog's
                // when the dog is higher on screen, and 0.1 more otherwise.
                if (DogFollow.dog.transform.position.y > transform.position.y) {
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y, DogFollow.dog.transform.position.z - 0.1f);
                }
                else {
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y, DogFollow.dog.transform.position.z + 0.1f);
                }
            }
            
            // Returning here means a player touching the dog skips the zone selection below for
            // that dog collider.
            return;
        }

        if (isDog && other.GetComponent<SpriteLayerUpdater>() != null && other.GetComponent<SpriteLayerUpdater>().isPlayer) {
            if (transform.parent.GetComponent<SpriteRenderer>().sortingOrder == 0 && (other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder != 0)) {
                transform.parent.GetComponent<SpriteRenderer>().sortingOrder = other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder;
            }
        }

        if (other.gameObject.GetComponent<SpriteLayerInfo>() != null) {//IF TRIGGER, MOVE LANTERN TO TRIGGERS LAYER
            if(other.transform.parent.gameObject.GetComponent<SpriteRenderer>() != null) {
                if(lowestY == null) {
                    lowestY = other;
                }
                else if(other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder > lowestY.transform.parent.GetComponent<SpriteRenderer>().sortingOrder) {
                    lowestY = other;
                }
                needsToUpdate = true;
            }
        }
    }

    /// <summary>
    /// Enter runs the same player, dog and zone logic as Stay, and also counts zones toward
    /// collideCount.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.GetComponent<SpriteLayerInfo>() != null) {
            if (other.transform.parent.gameObject.GetComponent<SpriteRenderer>()) {
                collideCount++;
            }
        }

        if (isPlayer && other.GetComponent<SpriteLayerUpdater>() != null && other.GetComponent<SpriteLayerUpdater>().isDog) {
            if (transform.parent.GetComponent<SpriteRenderer>().sortingOrder == 0 && (other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder != 0)) {
                transform.parent.GetComponent<SpriteRenderer>().sortingOrder = other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder;
            }
            if (other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder == transform.parent.GetComponent<SpriteRenderer>().sortingOrder) {//PLAYER AND DOG ON SAME LAYER
                if (DogFollow.dog.transform.position.y > transform.position.y) {
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y, DogFollow.dog.transform.position.z - 0.1f);
                }
                else {
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y, DogFollow.dog.transform.position.z + 0.1f);
                }
            }

            return;
        }
        
        
        if (isDog && other.GetComponent<SpriteLayerUpdater>() != null && other.GetComponent<SpriteLayerUpdater>().isPlayer) {
            if (transform.parent.GetComponent<SpriteRenderer>().sortingOrder == 0 && (other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder != 0)) {
                transform.parent.GetComponent<SpriteRenderer>().sortingOrder = other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder;
            }
        }

        if (other.gameObject.GetComponent<SpriteLayerInfo>() != null) {//IF TRIGGER, MOVE LANTERN TO TRIGGERS LAYER
            if(other.transform.parent.gameObject.GetComponent<SpriteRenderer>() != null) {
                if(lowestY == null) {
                    lowestY = other;
                }
                else if(other.transform.parent.GetComponent<SpriteRenderer>().sortingOrder > lowestY.transform.parent.GetComponent<SpriteRenderer>().sortingOrder) {
                    lowestY = other;
                }
                needsToUpdate = true;
            }
        }
    }

    /// <summary>
    /// Exit decrements on the same test Enter uses to increment, keeping collideCount matched to
    /// overlapped zones whose parent has a SpriteRenderer.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.GetComponent<SpriteLayerInfo>() != null) {
            if (other.transform.parent.gameObject.GetComponent<SpriteRenderer>()) {
                collideCount--;
            }
        }
    }
}
