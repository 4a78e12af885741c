/*
 * Birthday lookup for a Numbley NPC. BirthdayInfo stores a month, day and year and formats month
 * names and ordinal days. NumbleyBirthdayManager fills a shared name table on Start, adding the
 * player and buddy from saved prefs. Numbley_InputBox passes the typed text to SubmitCharacter,
 * which checks special keywords in a fixed order before the table and inserts the chosen dialogue
 * into the NPC. NumbleyController shows the saved player day as digit sprites and writes a saved
 * password into its dialogue. BirthdayRoomChecker swaps NPCs when the surprise flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain date holder. monthNumber must be 1–12 for GetMonthString to produce a name.
/// </summary>
class BirthdayInfo
{
    public int monthNumber;
    public int dayNumber;
    public int yearNumber;

    // Constructor
    public BirthdayInfo(int monthNumber, int dayNumber, int year)
    {
        this.dayNumber = dayNumber;
        this.monthNumber = monthNumber;
        this.yearNumber = year;
    }

    /// <summary>
    /// Maps 1–12 to English month names and anything else to null, which concatenates as empty
    /// text.
    /// </summary>
    public string GetMonthString(int monthNum)
    {
        switch (monthNum)
        {
            case 1:
                return "January";
            case 2:
                return "February";
            case 3:
                return "March";
            case 4:
                return "April";
            case 5:
                return "May";
            case 6:
                return "June";
            case 7:
                return "July";
            case 8:
                return "August";
            case 9:
                return "September";
            case 10:
                return "October";
            case 11:
                return "November";
            case 12:
                return "December";
            default:
                return null;
        }
    }

    /// <summary>
    /// Builds an ordinal such as 1st, 22nd, 13th or 30th. The digits come from the dayNumber field,
    /// while the suffix is chosen from dayNum. Every call shown passes dayNumber, so the two agree.
    /// </summary>
    public string GetDayString(int dayNum)
    {
        string dayString = dayNumber.ToString();
        int SingleDigit = 0;

        // If day is in 1-9
        if (dayNum <= 9)
        {
            SingleDigit = dayNum;
        }
        else
        {
            // For a two-digit day the ones digit is the second character, so 23 gives 3.
            int.TryParse(dayNum.ToString().ToCharArray()[1].ToString(), out SingleDigit);
        }

        // Teens
        if (dayNum >= 10 && dayNum <= 20)
        {
            // Every day from 10 through 20 takes "th", so 11, 12 and 13 avoid st, nd and rd.
            dayString += "th";
            return dayString;
        }

        switch (SingleDigit)
        {
            case 1:
                dayString += "st";
                break;
            case 2:
                dayString += "nd";
                break;
            case 3:
                dayString += "rd";
                break;
            default:
                dayString += "th";
                break;
        }

        return dayString;
    }
}
/// <summary>
/// The table is static, so every instance shares it, and each Start replaces it with a freshly
/// built one.
/// </summary>
public class NumbleyBirthdayManager : MonoBehaviour
{
    /// <summary>
    /// Keys use underscores for spaces. The lookup compares them with underscores turned into
    /// spaces and case ignored.
    /// </summary>
    static Dictionary<string, BirthdayInfo> birthdayDataDictionary;
    static Dictionary<string, int> daysInMonthsDictionary;

    /// <summary>
    /// Canned replies inserted by SubmitCharacter. palchumResponse needs at least two entries and
    /// happyBirthdayResponse at least one, because their texts are overwritten at runtime and stay
    /// changed.
    /// </summary>
    [SerializeField]
    List<NPCMessage> notSureResponse;
    [SerializeField]
    List<NPCMessage> snoodlewonkerResponse;
    [SerializeField]
    List<NPCMessage> numbleyResponse;
    [SerializeField]
    List<NPCMessage> palchumResponse;
    [SerializeField]
    List<NPCMessage> owenResponse;
    [SerializeField]
    List<NPCMessage> happyBirthdayResponse;
    [SerializeField]
    List<NPCMessage> miloResponse;

    // Start is called before the first frame update
    void Start()
    {
        SetupBirthdays();
    }

    void SetupBirthdays()
    {
        // AddBirthday writes through the indexer, so a repeated name replaces the earlier entry
        // instead of throwing. Aliases are separate keys that share a date.
        birthdayDataDictionary = new Dictionary<string, BirthdayInfo>();
        AddBirthday("Bean", 11, 21, 1941);
        AddBirthday("Grin", 2, 16, 1966);
        AddBirthday("France", 12, 19, 1961);
        AddBirthday("Lloyd", 5, 24, 1914);
        AddBirthday("Cauldron", 5, 15, 1938);
        AddBirthday("Scroobert", 7, 9, 1931);
        AddBirthday("Rudy", 6, 5, 1956);
        AddBirthday("Morton", 8, 11, 1812);
        AddBirthday("Arbor", 10, 27, 1964);
        AddBirthday("Toot", 3, 1, 1944);
        AddBirthday("Phoney", 4, 8, 1982);
        AddBirthday("Bana", 6, 6, 1944);
        AddBirthday("De", 1, 17, 1962);
        AddBirthday("Jo", 4, 14, 1962);
        AddBirthday("Bra", 4, 21, 1963);
        AddBirthday("Vi", 7, 17, 1963);
        AddBirthday("Sa", 9, 3, 1948);
        AddBirthday("Ja", 12, 1, 1948);
        AddBirthday("Tortley", 10, 31, 1934);
        AddBirthday("Dundee", 4, 29, 1928);
        AddBirthday("Novak", 7, 15, 1950);
        AddBirthday("Botley", 8, 22, 1962);
        AddBirthday("Lenox", 9, 28, 1963);
        AddBirthday("Groncho", 11, 17, 1948);
        AddBirthday("Crank", 1, 1, 1900);
        AddBirthday("Reginald", 3, 12, 1918);
        AddBirthday("Captain_Googan", 6, 19, 1930);
        AddBirthday("Googan", 6, 19, 1930);
        AddBirthday("Darold", 12, 8, 1973);
        AddBirthday("Clyde", 6, 26, 1955);
        AddBirthday("Ella", 8, 9, 1962);
        AddBirthday("King_Raff", 2, 16, 1947);
        AddBirthday("Ginny", 5, 5, 1957);
        AddBirthday("Larpo", 11, 25, 1935);
        AddBirthday("Larno", 11, 25, 1935);
        AddBirthday("Larvo", 11, 25, 1935);
        AddBirthday("Larzo", 11, 25, 1935);
        AddBirthday("Lardo", 11, 25, 1935);
        AddBirthday("Bimmy", 1, 2, 1970);
        AddBirthday("Bimmy_Bardo", 1, 2, 1970);
        AddBirthday("Shelly", 5, 28, 1963);
        AddBirthday("Later", 4, 20, 1971);
        AddBirthday("Later_McGater", 4, 20, 1971);
        AddBirthday("That_Guy", 12, 3, 1947);

        // THE MYSTERIES OF THE UNIVERSE
        AddBirthday("Urp", 1, 27, 1440);
        AddBirthday("Bronkh", 4, 10, 1977);
        AddBirthday("Tiny_Joey", 2, 28, 1967);
        AddBirthday("Joey", 6, 4, 1970);
        AddBirthday("Jonny", 6, 4, 1970);
        AddBirthday("Captain_Chunk", 1, 14, 1949);
        AddBirthday("Tim", 9, 2, 1965);
        AddBirthday("Tom", 9, 2, 1965);
        AddBirthday("Isla", 11, 6, 1908);
        AddBirthday("Barry", 3, 2, 1933);
        AddBirthday("Rebus", 7, 17, 1977);
        AddBirthday("Levi", 7, 11, 1977);
        AddBirthday("John", 1, 1, 1977);
        AddBirthday("Jane", 12, 12, 1977);
        AddBirthday("Plappo", 2, 27, 1977);
        AddBirthday("William", 5, 13, 1977);
        AddBirthday("William_Knot", 5, 13, 1977);
        AddBirthday("Squirt", 9, 8, 1977);
        AddBirthday("Sheriff_Sherb", 9, 11, 1977);
        AddBirthday("Sherb", 9, 11, 1977);
        AddBirthday("Gwandma", 10, 13, 1977);
        AddBirthday("Dead_Gwandma", 10, 13, 1977);

        string playerMonth = ZPlayerPrefs.GetString("Player_Month").ToLower();
        // An unrecognised or missing month name leaves the player at month 1.
        int playerMonthNum = 1;
        switch (playerMonth)
        {
            case "january":
                playerMonthNum = 1;
                break;
            case "february":
                playerMonthNum = 2;
                break;
            case "march":
                playerMonthNum = 3;
                break;
            case "april":
                playerMonthNum = 4;
                break;
            case "may":
                playerMonthNum = 5;
                break;
            case "june":
                playerMonthNum = 6;
                break;
            case "july":
                playerMonthNum = 7;
                break;
            case "august":
                playerMonthNum = 8;
                break;
            case "september":
                playerMonthNum = 9;
                break;
            case "october":
                playerMonthNum = 10;
                break;
            case "november":
                playerMonthNum = 11;
                break;
            case "december":
                playerMonthNum = 12;
                break;
        }

        // Player and buddy are added last, with year 0. A name equal to a listed character takes
        // over that entry, and the buddy replaces the player if both names match.
        AddBirthday(ZPlayerPrefs.GetString("Player_Name"),
            playerMonthNum,
            ZPlayerPrefs.GetInt("Player_Day"),
            0);

        AddBirthday(ZPlayerPrefs.GetString("Buddy_Name"),
            ZPlayerPrefs.GetInt("Buddy_BirthMonth"),
            ZPlayerPrefs.GetInt("Buddy_BirthDay"),
            0);
    }

    /// <summary>
    /// Exact whole-word match with case ignored. Callers pass input.Split(), so punctuation
    /// attached to a word prevents a match.
    /// </summary>
    private bool ArrayContains(string[] words, string name)
    {
        foreach(string s in words)
        {
            if (s.ToLower() == name.ToLower())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Keywords are tested in order, and only the first hit acts. snoodlewonker, numbly, the first
    /// owen, milo or the animal name, and the friend name insert their dialogue and return. tom and
    /// any later owen fall through to the table lookup.
    /// </summary>
    public void SubmitCharacter(string input)
    {
        BirthdayInfo BDI = null;
        if (ArrayContains(input.Split(), "snoodlewonker"))
        {
            GetComponent<NPC>().InsertDialouge(snoodlewonkerResponse);
            return;
        }
        else if (ArrayContains(input.Split(), "numbly"))
        {
            GetComponent<NPC>().InsertDialouge(numbleyResponse);
            return;
        }
        else if (ArrayContains(input.Split(), "tom"))
        {
            // Insert Tom's birthday
            System.DateTime dt = System.DateTime.Today;
            int day = dt.Day;
            int month = dt.Month;

            // Gives this entry today's month and day. If the whole input is "tom", the lookup
            // below finds it and AddBirthdaySentence also inserts the happy-birthday reply.
            birthdayDataDictionary["Tom"] = new BirthdayInfo(dt.Month, dt.Day, 1965);
        }
        else if (ArrayContains(input.Split(), "owen"))
        {
            // First time
            if(ZPlayerPrefs.GetInt("OwenBirthday") == 0)
            {
                // The flag makes this reply play only once. Later submits with this word reach the
                // table lookup.
                ZPlayerPrefs.SetInt("OwenBirthday", 1);
                GetComponent<NPC>().InsertDialouge(notSureResponse);
                GetComponent<NPC>().InsertDialouge(owenResponse);
                return;
            }
        }
        else if (ArrayContains(input.Split(), "milo") ||
            ArrayContains(input.Split(), ZPlayerPrefs.GetString("Animal_Name").ToLower()))
        {
            // Reached for "milo" or the saved animal name as a whole word.
            GetComponent<NPC>().InsertDialouge(miloResponse);
            return;
        }
        else if(ZPlayerPrefs.HasKey("Player_Friend") && ArrayContains(input.Split(), ZPlayerPrefs.GetString("Player_Friend")) ||
            (!ZPlayerPrefs.HasKey("Player_Friend") && ArrayContains(input.Split(), "palchum")))
        {
            // Insert Palchum Birthday / Death Day!
            System.DateTime dt = System.DateTime.Today;
            int day = dt.Day;
            int month = dt.Month;
            print(day);
            print(month);

            // Today's date becomes the friend's deathday. In the condition above, && binds tighter
            // than ||, so the saved friend name is matched when the key exists, and "palchum" only
            // when it does not.
            BDI = new BirthdayInfo(dt.Month, dt.Day, dt.Year);

            // Overwrites the second friend reply; day 5 of month 3 reads "March 5th, " followed by
            // the current year.
            palchumResponse[1].text = "BUT their Deathday is " + BDI.GetMonthString(BDI.monthNumber) +
                " " + BDI.GetDayString(BDI.dayNumber) + ", " + BDI.yearNumber.ToString() + "!";
            
            GetComponent<NPC>().InsertDialouge(palchumResponse);
            return;
        }

        // Compares the whole input, not single words, with underscores as spaces and case ignored.
        // "captain googan" finds Captain_Googan, but leading or trailing spaces prevent a match.
        string FoundName = "";
        foreach (KeyValuePair<string, BirthdayInfo> kvp in birthdayDataDictionary)
        {
            if (input.Replace('_', ' ').ToLower() == kvp.Key.Replace('_',' ').ToLower())
            {
                FoundName = kvp.Key;
                BDI = kvp.Value;
                break;
            }
        }
        // BDI can only be non-null here after a table hit, because the only branch that creates
        // one earlier returns.
        if (BDI != null)
        {
            AddBirthdaySentence(FoundName, BDI);
        }
        else
        {
            GetComponent<NPC>().InsertDialouge(notSureResponse);
        }
    }

    /// <summary>
    /// Builds one buddy-style message naming the birthday. When today's month and day match, it
    /// first inserts happyBirthdayResponse with its greeting rewritten.
    /// </summary>
    void AddBirthdaySentence(string name, BirthdayInfo info)
    {
        // Insert Response
        List<NPCMessage> newDialouge = new List<NPCMessage>();
        NPCMessage newResponse = new NPCMessage();

        // Names use underscores as separators, so capitalize each part
        string[] words = name.Split('_');
        // Each underscore part gets a capital first letter, so "tiny_joey" becomes "Tiny Joey".
        string outputName = string.Empty;
        foreach(string w in words)
        {
            outputName += w.ToCharArray()[0].ToString().ToUpper() + w.Substring(1);
            outputName += " ";
        }
        outputName = outputName.Trim();

        // Create new response sentence
        string responseSentence = outputName + "'s" + " Birthday is " + info.GetMonthString(info.monthNumber)
            + " " + info.GetDayString(info.dayNumber) + ".";
        newResponse.text = responseSentence;
        newResponse.animationTrigger = "numbley_talk";
        newResponse.idleTrigger = "numbley_idle";
        newResponse.isBuddy = true;
        newResponse.readSpeed = 0.025f;
        newDialouge.Add(newResponse);

        // If person's birthday is today, follow up with happy bday
        System.DateTime dt = System.DateTime.Today;
        int day = dt.Day;
        int month = dt.Month;

        // The year is ignored, so the player and buddy entries with year 0 still match.
        if (day == info.dayNumber && month == info.monthNumber)
        {
            // The buddy's own name gets a first-person greeting. Other names get their first
            // letter capitalised.
            if(name.ToLower() == ZPlayerPrefs.GetString("Buddy_Name").ToLower())
            {
                happyBirthdayResponse[0].text = "Wow! Happy Birthday to me!";
            }
            else
            {
                happyBirthdayResponse[0].text = "Wow! Happy Birthday " + name.ToCharArray()[0].ToString().ToUpper() + name.Substring(1) + "!";
            }
            GetComponent<NPC>().InsertDialouge(happyBirthdayResponse);
        }

        GetComponent<NPC>().InsertDialouge(newDialouge);
    }

    void AddBirthday(string characterName, int monthNumber, int dayNumber, int year)
    {
        birthdayDataDictionary[characterName] = new BirthdayInfo(monthNumber, dayNumber, year);
    }
}
/// <summary>
/// Shows the player's saved day as digit sprites and ensures a saved four-digit password exists for
/// later dialogue.
/// </summary>
public class NumbleyController : MonoBehaviour
{
    int myNumber;
    [SerializeField]
    Transform singleDigitTransform;
    [SerializeField]
    Transform doubleDigitTransform;
    [SerializeField]
    Sprite[] numberSprites;

    // Start is called before the first frame update
    void Start()
    {
        myNumber = ZPlayerPrefs.GetInt("Player_Day");
        SetupCharacter();

        // Setup Raff Dinner Password
        if (!ZPlayerPrefs.HasKey("RaffPassword"))
        {
            // Unity's integer Random.Range excludes the upper bound, giving 1000–9998. The value
            // is created once and reused on later loads.
            ZPlayerPrefs.SetInt("RaffPassword", Random.Range(1000, 9999));
        }

        // Entry 21 of the first list and entry 1 of the second list are rewritten with the saved
        // password on every Start.
        GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[21].text = "You better remember this number: " + ZPlayerPrefs.GetInt("RaffPassword").ToString();
        GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[1].text = "Don't forget the password: " + ZPlayerPrefs.GetInt("RaffPassword").ToString();
    }

    void SetupCharacter()
    {
        // If date is in 1-9
        if (myNumber <= 9)
        {
            // A one-digit day picks a sprite by its value, so numberSprites needs an entry for
            // each such day.
            singleDigitTransform.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = numberSprites[myNumber];

            singleDigitTransform.gameObject.SetActive(true);
        }
        else
        {
            // tens digit
            int tensDigit;
            // A two-digit day enables one child per digit. 27 turns on child 2 of the tens group
            // and child 7 of the ones group, so each group needs a child for every digit used.
            int.TryParse(myNumber.ToString().ToCharArray()[0].ToString(), out tensDigit);
            doubleDigitTransform.GetChild(0).GetChild(tensDigit).gameObject.SetActive(true);

            // ones digit
            int onesDigit;
            int.TryParse(myNumber.ToString().ToCharArray()[1].ToString(), out onesDigit);
            doubleDigitTransform.GetChild(1).GetChild(onesDigit).gameObject.SetActive(true);
            doubleDigitTransform.gameObject.SetActive(true);
        }
    }
}
public class BirthdayRoomChecker : MonoBehaviour
{
    [SerializeField]
    GameObject surpriseTrigger;
    [SerializeField]
    GameObject originalNPC;
    [SerializeField]
    GameObject newNPC;

    /// <summary>
    /// If BirthdaySurprise is 1, hides the original NPC when one is assigned and shows the new NPC
    /// and the surprise trigger. Otherwise it changes nothing.
    /// </summary>
    private void OnEnable()
    {
        if(ZPlayerPrefs.GetInt("BirthdaySurprise") == 1)
        {
            if(originalNPC != null)
            {
                originalNPC.gameObject.SetActive(false);
            }
            newNPC.gameObject.SetActive(true);
            surpriseTrigger.gameObject.SetActive(true);
        }
    }
}
