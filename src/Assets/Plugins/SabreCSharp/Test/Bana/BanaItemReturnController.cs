using UnityEngine;

public class BanaItemReturnController : NPC_Event
{
    [SerializeField] private Event_AddInventoryItem itemEvent1;
    [SerializeField] private Event_AddInventoryItem itemEvent2;
    [SerializeField] private Event_AddInventoryItem itemEvent3;   

    [SerializeField] private GameObject Bana;
    [SerializeField] private Vector3 BanaStartPos;
    [SerializeField] private Vector3 BanaMidPos;
    [SerializeField] private Vector3 BanaTargetPos;

    private bool initiated;
    private Vector3 targetPos;
    private bool readyForLeave;

    [SerializeField] private GameObject banaDeliveryBox;

    private bool leaving;

    public override void DoEvent()
    {
        if (!readyForLeave)
        {
            InitiateItemReturn();
        }
        else
        {
            InitiateLeave();
        }
    }

    private void OnEnable()
    {
        // A saved BanaItemReturned of 1 turns the whole event object off whenever it is enabled.
        if (ZPlayerPrefs.GetInt("BanaItemReturned") == 1)
        {
            gameObject.SetActive(false);
        }
    }

    private bool isBreakfast(string itemName)
    {
        return itemName.ToLower() == "breakfast";
    }

    private void InitiateItemReturn()
    {
        GameObject firstEventItem = Player2DInventory.Inventory.GetComponent<ItemDictionary>().GetItem(ZPlayerPrefs.GetString("CauldronItem1"));
        itemEvent1.SetItem(firstEventItem);
        GameObject secondEventItem = Player2DInventory.Inventory.GetComponent<ItemDictionary>().GetItem(ZPlayerPrefs.GetString("CauldronItem2"));
        itemEvent2.SetItem(secondEventItem);
        GameObject thirdEventItem = Player2DInventory.Inventory.GetComponent<ItemDictionary>().GetItem(ZPlayerPrefs.GetString("CauldronItem3"));
        itemEvent3.SetItem(thirdEventItem);

        // The localized names are uppercased before going into the text. Each Replace also swaps
        // the literal BUDDY for the saved Buddy_Name in uppercase.
        string firstItemName = firstEventItem.GetComponent<Player2DInventoryItem>().GetLocalizedName().ToUpper();
        string secondItemName = secondEventItem.GetComponent<Player2DInventoryItem>().GetLocalizedName().ToUpper();
        string thirdItemName = thirdEventItem.GetComponent<Player2DInventoryItem>().GetLocalizedName().ToUpper();

        GetComponent<NPC>().GetDialogue()[4].text = GetComponent<NPC>().GetDialogue()[4].text.Replace("[ITEM]", firstItemName).Replace("BUDDY", ZPlayerPrefs.GetString("Buddy_Name").ToUpper());
        GetComponent<NPC>().GetDialogue()[5].text = GetComponent<NPC>().GetDialogue()[5].text.Replace("[ITEM]", secondItemName).Replace("BUDDY", ZPlayerPrefs.GetString("Buddy_Name").ToUpper());
        GetComponent<NPC>().GetDialogue()[6].text = GetComponent<NPC>().GetDialogue()[6].text.Replace("[ITEM]", thirdItemName).Replace("BUDDY", ZPlayerPrefs.GetString("Buddy_Name").ToUpper());

        Bana.SetActive(true);
        // The path controller is turned off so it doesn't steer Bana while this script moves it by
        // hand.
        Bana.GetComponent<BanaController_2D>().enabled = false;
        banaDeliveryBox.gameObject.SetActive(true);

        Bana.GetComponent<SpriteRenderer>().enabled = true;
        Bana.GetComponent<Animator>().SetTrigger("bana_walkback_nopackage");
        Bana.transform.localPosition = BanaStartPos;
        initiated = true;
        targetPos = BanaMidPos;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (QuestController.isCompleted(QuestName.NewRecipe))
        {
            string firstItem = ZPlayerPrefs.GetString("CauldronItem1");
            string secondItem = ZPlayerPrefs.GetString("CauldronItem2");
            string thirdItem = ZPlayerPrefs.GetString("CauldronItem3");

            // Once NewRecipe is done, if any of the three saved items equals morton, ignoring
            // case, Morton is hidden.
            if (firstItem.ToLower().Equals("morton") || secondItem.ToLower().Equals("morton") || thirdItem.ToLower().Equals("morton"))
            {
                MortonController_2D.morton.gameObject.SetActive(false);
            }
        }
    }

    private void InitiateLeave()
    {
        targetPos = BanaMidPos;
        Bana.GetComponent<SpriteRenderer>().flipX = false;
        leaving = true;
        banaDeliveryBox.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame before the movement code. Once NewRecipe is complete, with no
        // dialogue running and the player free, Bana is hidden and this object's box collider is
        // turned on.
        if (QuestController.isCompleted(QuestName.NewRecipe) && !GetComponent<NPC>().initiated && !Player2D.player.Frozen())
        {
            Bana.SetActive(false);
            GetComponent<BoxCollider2D>().enabled = true;
        }

        if (leaving)
        {
            Bana.transform.localPosition = Vector3.MoveTowards(Bana.transform.localPosition, targetPos,
            Time.deltaTime * 2.5f);

            if (Vector3.Distance(Bana.transform.localPosition, targetPos) < .0015f)
            {
                // Unity's Vector3 == compares within a small tolerance, so the mid point is
                // recognised once MoveTowards lands on it. The leave leg then turns toward the
                // start with the forward walk animation.
                if (targetPos == BanaMidPos)
                {
                    targetPos = BanaStartPos;
                    Bana.GetComponent<Animator>().SetTrigger("bana_walkforward_nopackage");
                }
                else
                {
                    // Handing Bana back to its path controller at node 2 resumes its regular route
                    // from that node.
                    Bana.GetComponent<BanaController_2D>().enabled = true;
                    Bana.GetComponent<BanaController_2D>().SetCurrentNode(2);
                    leaving = false;
                    EndEvent();
                }
            }
        }
        else if (initiated)
        {
            Bana.transform.localPosition = Vector3.MoveTowards(Bana.transform.localPosition, targetPos,
            Time.deltaTime * 2.5f);

            if (Vector3.Distance(Bana.transform.localPosition, targetPos) < .0015f)
            {
                if (targetPos == BanaMidPos)
                {
                    // From the mid point, the arrival leg heads to BanaTargetPos with the side
                    // walk flipped, the same pose the path controller uses for LEFT.
                    targetPos = BanaTargetPos;
                    Bana.GetComponent<Animator>().SetTrigger("bana_walkside_nopackage");
                    Bana.GetComponent<SpriteRenderer>().flipX = true;
                }
                else
                {
                    Bana.GetComponent<Animator>().SetTrigger("bana_idleside_nopackage");
                    // readyForLeave makes the next DoEvent start the leave instead of another
                    // return.
                    readyForLeave = true;
                    initiated = false;
                    EndEvent();
                }
            }
        }
    }
}
