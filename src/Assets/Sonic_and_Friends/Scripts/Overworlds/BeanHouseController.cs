/*
 * Shows one of three child house variants according to the pear quest, and turns the bean spawners
 * off when BEAN is in the party. Awake caches the children by order (stolen pears, skipped quest,
 * completed quest) before OnEnable uses them, and the choice is made again on every enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeanHouseController : MonoBehaviour
{
    private Transform stolenPearsHouse;
    private Transform skippedQuestHouse;
    private Transform completedQuestHouse;

    [SerializeField] private List<GameObject> beanSpawners;

    private void Awake()
    {
        stolenPearsHouse = transform.GetChild(0);
        skippedQuestHouse = transform.GetChild(1);
        completedQuestHouse = transform.GetChild(2);
    }

    private void Start()
    {

        // Spawners are set only once, at Start: hidden with BEAN in the party, shown otherwise.
        if (PartyManager.manager.ContainsMember(FriendlyEncounterActorInfo.CharacterID.BEAN))
        {
            foreach (GameObject spawner in beanSpawners)
            {
                spawner.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject spawner in beanSpawners)
            {
                spawner.SetActive(true);
            }
        }
    }

    private void OnEnable()
    {
        completedQuestHouse.gameObject.SetActive(false);
        stolenPearsHouse.gameObject.SetActive(false);
        skippedQuestHouse.gameObject.SetActive(false);

        // Priority: a quest value of 2 wins; otherwise holding the pears or an earlier StolePears
        // flag shows the stolen house, and failing both the skipped one.
        if (ZPlayerPrefs.GetInt("AFriendInHighPlaces") == 2)
        {
            completedQuestHouse.gameObject.SetActive(true);
        }
        else if(PartyManager.ContainsEquipment(EquipmentManager.EquipmentList.CanOfPears, false) || ZPlayerPrefs.GetInt("StolePears") == 1)
        {
            // Saving the flag keeps the stolen house on later enables, even after the item is
            // gone.
            ZPlayerPrefs.SetInt("StolePears", 1);
            stolenPearsHouse.gameObject.SetActive(true);
            // This variant clears the room music and passes a null clip to ChangeMusic.
            GetComponent<CameraController>().roomMusic = null;
            MusicController.ChangeMusic(null, true, 0f, false, 0.15f);
        }
        else
        {
            skippedQuestHouse.gameObject.SetActive(true);
        }
    }
}
