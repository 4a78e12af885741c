/*
 * Drives a top-down 2D player each frame: it reads arrow or WASD keys, moves the transform and
 * keeps the Animator's walk, idle and stop triggers in step. Before each step, MovePlayer asks
 * IsColliding, which casts three parallel rays from the first child's position toward the move
 * direction. Any hit blocks the step, and a middle-ray hit on a door-named object also starts that
 * door's transition or event. An interact key casts the same rays toward the last faced direction,
 * starts an Interactable event or NPC dialogue, freezes the player and records the object's name.
 * FreezePlayer and UnfreezePlayer set the frozen state that halts movement and interaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player2D_Demo : MonoBehaviour
{
    /// <summary>
    /// Four facing directions; UP maps to the back-view animation triggers and DOWN to the
    /// front-view ones.
    /// </summary>
    private enum direction
    {
        LEFT,RIGHT,UP,DOWN
    }

    /// <summary>
    /// While true, Update skips all input and keeps forcing the Stop trigger; set by FreezePlayer
    /// and cleared only by UnfreezePlayer.
    /// </summary>
    private bool isFrozen = false;

    /// <summary>
    /// World units per second; each frame moves moveSpeed * Time.deltaTime, so a value of 1 at 60
    /// frames per second moves about 0.0167 units per frame.
    /// </summary>
    [SerializeField] float moveSpeed = 1f;
    /// <summary>
    /// Last requested direction, kept even when movement is blocked, so Interact casts toward
    /// whatever the player last tried to walk into; set to DOWN in Start.
    /// </summary>
    direction currentDir; 

    // Collision Check Properties
    public bool isEnding = false;
    Transform playerSprite;
    /// <summary>
    /// Cleared by FreezePlayer and set back to true at the end of each unfrozen Update, after the
    /// interact check, so a press on the first frame after unfreezing is ignored.
    /// </summary>
    bool canInteract = true;
    /// <summary>
    /// Length of each collision and interaction ray, measured from its origin on the edge of the
    /// check box.
    /// </summary>
    [SerializeField] float collisionCheckDistance = 1f;
    /// <summary>
    /// Refreshed from the first child's position at the start of every Update, so rays follow the
    /// sprite child rather than this object's own pivot.
    /// </summary>
    Vector2 collisionBoxCenter;
    /// <summary>
    /// Half-size of the check box: ray origins sit this far from collisionBoxCenter, and the side
    /// rays are shifted by the same amount across the direction of travel.
    /// </summary>
    [SerializeField] float collisionPointOffset;
    
    // Save game
    public List<string> exploredItems;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any list assigned in the Inspector with an empty one, so the record of explored
        // object names starts empty each time this component starts.
        exploredItems = new List<string>();
        // Requires at least one child; GetChild(0) throws when the transform has none, and Update
        // relies on the same child.
        playerSprite = this.transform.GetChild(0);
        currentDir= direction.DOWN;
    }

    void Update(){
        // Must run before MovePlayer and Interact in this frame, because both read
        // collisionBoxCenter for their ray origins.
        collisionBoxCenter = transform.GetChild(0).transform.position;
        if(!isFrozen){
          // The else-if chain sets a fixed priority when several keys are held: up beats down,
          // down beats left and left beats right, so the player never moves diagonally.
          if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
          {
            MovePlayer(direction.UP);
          } else if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
          {
            MovePlayer(direction.DOWN);
          } else if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
          {
            MovePlayer(direction.LEFT);
          } else if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
          {
            MovePlayer(direction.RIGHT);
          } else {
                // With no movement key held, Stop is set and every walk trigger is cleared so no
                // stale walk trigger fires later in the Animator.
                this.GetComponent<Animator>().SetTrigger("Stop");
                this.GetComponent<Animator>().ResetTrigger("WalkF");
                this.GetComponent<Animator>().ResetTrigger("WalkB");
                this.GetComponent<Animator>().ResetTrigger("WalkR");
                this.GetComponent<Animator>().ResetTrigger("WalkL");
          }
          
          // isEnding blocks only interaction input; the movement above still runs.
          if(!isEnding){
            // Space, Return, left mouse button or E starts an interaction, but only on the frame
            // the key goes down, not while it is held.
            if((Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) 
            || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E)) && canInteract){
            Interact();
            }
          }
          
          // If Interact froze the player this frame, canInteract stays false here and is restored
          // only on a later unfrozen frame.
          if(!isFrozen){
            canInteract = true;
          }
        } else {
            // While frozen, Stop is forced every frame so the character holds its stop animation
            // during dialogue or events.
            this.GetComponent<Animator>().SetTrigger("Stop");
            this.GetComponent<Animator>().ResetTrigger("WalkF");
            this.GetComponent<Animator>().ResetTrigger("WalkB");
            this.GetComponent<Animator>().ResetTrigger("WalkR");
            this.GetComponent<Animator>().ResetTrigger("WalkL");
        }


    }
    
    /// <summary>
    /// Steps the player one frame in direction d unless IsColliding reports something within reach;
    /// when blocked, it sets the idle trigger for that direction instead of walking.
    /// </summary>
    private void MovePlayer(direction d)
    {
       UpdateSpriteDirection();
       
       // Set before the collision test, so the facing changes even when the step is blocked.
       currentDir = d;
      // Move the player if they are not facing a collidable object
      if(!IsColliding(d)){

       // Idle triggers are cleared on every moving frame so a pending idle from an earlier blocked
       // frame cannot override the walk animation.
       this.GetComponent<Animator>().ResetTrigger("IdleL");
       this.GetComponent<Animator>().ResetTrigger("IdleR");
       this.GetComponent<Animator>().ResetTrigger("IdleF");
       this.GetComponent<Animator>().ResetTrigger("IdleB"); 
    switch(d){
        case direction.LEFT:
           // Repeats the key check Update already made; movement happens only while the matching
           // key is held.
           if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
           {
           // Translate works in local space by default, so movement follows this object's
           // rotation; -Vector2.right moves left.
           this.transform.Translate(-Vector2.right * Time.deltaTime * moveSpeed);
           // Set the one matching walk trigger and reset the other three and Stop, so only one
           // state change is pending.
           this.GetComponent<Animator>().SetTrigger("WalkL");
           this.GetComponent<Animator>().ResetTrigger("WalkF");
           this.GetComponent<Animator>().ResetTrigger("WalkR");
           this.GetComponent<Animator>().ResetTrigger("WalkB");
           this.GetComponent<Animator>().ResetTrigger("Stop");
           }
           break;
        case direction.RIGHT:
           if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
           {
            this.transform.Translate(Vector2.right * Time.deltaTime * moveSpeed);
            this.GetComponent<Animator>().SetTrigger("WalkR");
            this.GetComponent<Animator>().ResetTrigger("WalkF");
            this.GetComponent<Animator>().ResetTrigger("WalkB");
            this.GetComponent<Animator>().ResetTrigger("WalkL");
            this.GetComponent<Animator>().ResetTrigger("Stop");
           }
           break;
        case direction.UP:
           if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
           {
           this.transform.Translate(Vector2.up * Time.deltaTime * moveSpeed);
           // Moving up shows the back view (WalkB), while the DOWN case uses the front view
           // (WalkF).
           this.GetComponent<Animator>().SetTrigger("WalkB");
            this.GetComponent<Animator>().ResetTrigger("WalkF");
            this.GetComponent<Animator>().ResetTrigger("WalkR");
            this.GetComponent<Animator>().ResetTrigger("WalkL");
            this.GetComponent<Animator>().ResetTrigger("Stop");
           }
           break;
        case direction.DOWN:
           if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
           {
           this.transform.Translate(-Vector2.up * Time.deltaTime * moveSpeed);
           this.GetComponent<Animator>().SetTrigger("WalkF");
           this.GetComponent<Animator>().ResetTrigger("WalkB");
            this.GetComponent<Animator>().ResetTrigger("WalkR");
            this.GetComponent<Animator>().ResetTrigger("WalkL");
            this.GetComponent<Animator>().ResetTrigger("Stop");
           }
           break;
    }
     } else {
       // Blocked branch: no translation happens; only the idle facing for d is set.
       this.GetComponent<Animator>().ResetTrigger("IdleL");
       this.GetComponent<Animator>().ResetTrigger("IdleR");
       this.GetComponent<Animator>().ResetTrigger("IdleF");
       this.GetComponent<Animator>().ResetTrigger("IdleB"); 
     switch(d){
        case direction.LEFT:
           if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
           {
           this.GetComponent<Animator>().SetTrigger("IdleL");

           }
           break;
        case direction.RIGHT:
           if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
           {
            this.GetComponent<Animator>().SetTrigger("IdleR");
           }
           break;
        case direction.UP:
           if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
           {
           this.GetComponent<Animator>().SetTrigger("IdleB");
           }
           break;
        case direction.DOWN:
           if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
           {
           this.GetComponent<Animator>().SetTrigger("IdleF");
           }
           break;
     }
     
     }
    }

    private void UpdateSpriteDirection()
    {
     
    }
    /// <summary>
    /// Casts three parallel rays of length collisionCheckDistance from the side of the check box
    /// facing d and returns true if any of them hits a collider. Example: center (2,3), offset 0.5
    /// and RIGHT give origins (2.5,3.5), (2.5,3) and (2.5,2.5), each cast along +x.
    /// </summary>
    private bool IsColliding(direction d){
        // These start as the LEFT rays; each enum value has its own case below that recasts them.
        RaycastHit2D hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.left, collisionCheckDistance);
        RaycastHit2D hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y), Vector2.left, collisionCheckDistance);
        RaycastHit2D hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.left, collisionCheckDistance);
        switch(d){
          case direction.LEFT:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.left, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y), Vector2.left, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.left, collisionCheckDistance);
          break;
          case direction.RIGHT:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.right, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y), Vector2.right, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.right, collisionCheckDistance);
          break;
          case direction.UP:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x,collisionBoxCenter.y  + collisionPointOffset), Vector2.up, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
          break;
          case direction.DOWN:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x,collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
          break;
        }
        // A hit on any of the three rays counts as a block, so a wall grazed only by a side ray
        // still stops movement.
        if(hit1.collider != null || hit2.collider != null || hit3.collider != null){
            // Lines from the player to each ray's hit point, visible only in the editor's Scene
            // view.
            Debug.DrawLine(this.transform.position, hit1.point);
            Debug.DrawLine(this.transform.position, hit2.point);
            Debug.DrawLine(this.transform.position, hit3.point);
            // Only the middle ray triggers doors, matched by GameObject name; a door touched only
            // by a side ray blocks movement without transitioning.
            if(hit2.collider != null && hit2.collider.name == "DemoDoor")
            {
              // Entering and Exiting Doors
              this.GetComponent<Animator>().SetTrigger("Stop");
              this.GetComponent<Animator>().ResetTrigger("WalkF");
                this.GetComponent<Animator>().ResetTrigger("WalkB");
                this.GetComponent<Animator>().ResetTrigger("WalkR");
                this.GetComponent<Animator>().ResetTrigger("WalkL");
               // The Door component is looked up on the collider's parent, whereas the RoomDoor
               // branch expects Bedroom_Door on the collider's own object.
               hit2.collider.transform.parent.gameObject.GetComponent<Door>().Transition();
            } else if (hit2.collider != null && hit2.collider.name == "RoomDoor"){
              // Door 'Events' - Specific to the room the player is in
               this.GetComponent<Animator>().SetTrigger("Stop");
               this.GetComponent<Animator>().ResetTrigger("WalkF");
                this.GetComponent<Animator>().ResetTrigger("WalkB");
                this.GetComponent<Animator>().ResetTrigger("WalkR");
                this.GetComponent<Animator>().ResetTrigger("WalkL");
              hit2.collider.gameObject.GetComponent<Bedroom_Door>().DoEvent();
            }
            // Returns true after a door trigger too, so the player does not step into the door
            // collider.
            return true;
        } else 
        return false;
    }

    /// <summary>
    /// Casts the same three-ray layout as IsColliding toward currentDir, then picks which hit
    /// object to act on.
    /// </summary>
    void Interact(){
        RaycastHit2D hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.left, collisionCheckDistance);
        RaycastHit2D hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y), Vector2.left, collisionCheckDistance);
        RaycastHit2D hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.left, collisionCheckDistance);
        switch(currentDir){
          case direction.LEFT:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.left, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y), Vector2.left, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.left, collisionCheckDistance);
          break;
          case direction.RIGHT:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.right, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y), Vector2.right, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.right, collisionCheckDistance);
          break;
          case direction.UP:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x,collisionBoxCenter.y  + collisionPointOffset), Vector2.up, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
          break;
          case direction.DOWN:
            hit1 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
            hit2 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x,collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
            hit3 = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset,collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
          break;
        }
        
        // What I am facing in front of me (Mainly focus on the middle ray to simplify coding)
       if (hit2.collider != null && hit2.collider.gameObject.GetComponent<Interactable>() != null){
          // Interactable candidates are tried middle ray first, then hit1, then hit3, and only the
          // first match runs; the player is frozen before its event starts.
          FreezePlayer();
          hit2.collider.gameObject.GetComponent<Interactable>().DoEvent();
          // Names rather than object references are recorded, once each, so two objects sharing a
          // name count as one explored item.
          if(!exploredItems.Contains(hit2.collider.gameObject.name)){
           exploredItems.Add(hit2.collider.gameObject.name);
          }
        } else if (hit1.collider != null && hit1.collider.gameObject.GetComponent<Interactable>() != null){
          FreezePlayer();
          hit1.collider.gameObject.GetComponent<Interactable>().DoEvent();
           if(!exploredItems.Contains(hit1.collider.gameObject.name)){
           exploredItems.Add(hit1.collider.gameObject.name);
          }
        } else if (hit3.collider != null && hit3.collider.gameObject.GetComponent<Interactable>() != null){
          FreezePlayer();
          hit3.collider.gameObject.GetComponent<Interactable>().DoEvent();
           if(!exploredItems.Contains(hit3.collider.gameObject.name)){
           exploredItems.Add(hit3.collider.gameObject.name);
          }
        }
        
        // This NPC chain is independent of the Interactable chain above, so one press can start
        // both an Interactable event and an NPC dialogue if the rays find both.
        if (hit2.collider != null && hit2.collider.gameObject.GetComponent<NPC>() != null){
          FreezePlayer();
          hit2.collider.gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
          if(!exploredItems.Contains(hit2.collider.gameObject.name)){
           exploredItems.Add(hit2.collider.gameObject.name);
          }
        } else if (hit1.collider != null && hit1.collider.gameObject.GetComponent<NPC>() != null){
          FreezePlayer();
          hit1.collider.gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
           if(!exploredItems.Contains(hit1.collider.gameObject.name)){
           exploredItems.Add(hit1.collider.gameObject.name);
          }
        } else if (hit3.collider != null && hit3.collider.gameObject.GetComponent<NPC>() != null){
          FreezePlayer();
          hit3.collider.gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
           if(!exploredItems.Contains(hit3.collider.gameObject.name)){
           exploredItems.Add(hit3.collider.gameObject.name);
          }
        }


    }

    /// <summary>
    /// Called on every successful interaction and public for other scripts; sets both flags so
    /// movement and interaction stop at once.
    /// </summary>
    public void FreezePlayer(){
        isFrozen = true;
        canInteract=false;
    }
    /// <summary>
    /// Clears only isFrozen; canInteract returns to true at the end of the next unfrozen Update, so
    /// interaction input on that frame is still ignored.
    /// </summary>
    public void UnfreezePlayer(){
        isFrozen = false;
    }
}
