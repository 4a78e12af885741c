using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerminalSpreadSheet : MonoBehaviour
{
    [SerializeField] private List<Transform> rows;
    private int currentRow;
    private int currentColumn;
    private Transform currentSelection;
    [SerializeField] private Image top;
    [SerializeField] private Image side;
    [SerializeField] private Text titleText;
    [SerializeField] private AudioClip changeSound;
    [SerializeField] private Transform swiper;
    [SerializeField] private AudioClip denySound;

    /// <summary>
    /// Seconds of navigation allowed after the swipe; when it runs out, the terminal resumes.
    /// </summary>
    [SerializeField] private float terminalWaitTimer = 12.75f;

    private void Start()
    {
        GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;

        // Set colors of various UI elements
        top.GetComponent<Image>().color = ColorChanger.GetFavoriteColor();
        side.GetComponent<Image>().color = ColorChanger.GetFavoriteColor();
        titleText.GetComponent<Text>().color = ColorChanger.GetFavoriteColor();
        // Cycle through each row and each element to set its colors
        foreach (Transform row in rows)
        {
            foreach (Transform i in row)
            {
                i.transform.GetChild(1).GetComponent<Text>().color = ColorChanger.GetFavoriteColor();
            }
        }
        // The swiper takes the camera's background color with alpha forced to 1, making it fully
        // opaque.
        swiper.GetComponent<Image>().color = Camera.main.backgroundColor;
        swiper.GetComponent<Image>().color = new Color(swiper.GetComponent<Image>().color.r, swiper.GetComponent<Image>().color.g, swiper.GetComponent<Image>().color.b, 1f);

        Select(0, 0);       // Setup initial selection
    }

    private void Update()
    {
        // Animate swiper
        if (swiper.GetComponent<RectTransform>().localPosition.y > -1800)
        {
            swiper.Translate(Vector3.down * Time.deltaTime * 2.5f);
            return;
        }

        // Type in terminal after delay
        if (terminalWaitTimer > 0f)
        {
            terminalWaitTimer -= Time.deltaTime;
            if (terminalWaitTimer <= 0f)
            {
                Terminal.currentLine = 150;
                Terminal.canChangeLine = true;
            }
        }
        // Once the timer is spent, Update returns here every frame, so navigation ends for good.
        if (terminalWaitTimer <= 0f)
            return;

        // Deactivate swiper
        swiper.gameObject.SetActive(false);


        // Columns are limited to 0-3, so each row is expected to hold at least four cells; rows
        // are limited by the rows list.
        if (Input.GetKeyDown(KeyCode.RightArrow) && currentColumn < 3) { Select(currentRow, currentColumn + 1); }
        if (Input.GetKeyDown(KeyCode.LeftArrow) && currentColumn > 0) { Select(currentRow, currentColumn - 1); }
        if (Input.GetKeyDown(KeyCode.DownArrow) && currentRow < rows.Count - 1) { Select(currentRow + 1, currentColumn); }
        if (Input.GetKeyDown(KeyCode.UpArrow) && currentRow > 0) { Select(currentRow - 1, currentColumn); }
    }

    // Selects a row and column of the spreadsheet
    private void Select(int row, int col)
    {
        // Skipped on the first call from Start, so the opening selection plays no sound.
        if (currentSelection != null)
        {
            currentSelection.GetChild(1).GetComponent<Text>().color = ColorChanger.GetFavoriteColor();
            currentSelection.GetChild(0).gameObject.SetActive(false);

            GetComponent<AudioSource>().PlayOneShot(changeSound);
        }

        currentColumn = col;
        currentRow = row;

        // Child 0 of a cell is its highlight image and child 1 is its text. The selected text
        // turns near-black over the favorite-color highlight.
        currentSelection = rows[row].GetChild(col);

        currentSelection.GetChild(1).GetComponent<Text>().color = new Color(0.098f, 0.098f, 0.098f);
        currentSelection.GetChild(0).GetComponent<Image>().color = ColorChanger.GetFavoriteColor();

        currentSelection.GetChild(0).gameObject.SetActive(true);
    }
}
