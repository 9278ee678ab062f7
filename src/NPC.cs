/*
 * Handles contact with named story objects. Entering the trigger shows the prompt button and,
 * depending on npcName and the GameManager's flags, loads a dialogue file into the scene's
 * StoryManager. Each character needs a first meeting, then its item (Book, Clock, Food), then a
 * return visit that opens the next door. Pressing Space while the prompt shows opens the talk UI
 * and pauses.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
    public string npcName;
    public GameObject button;
    public GameObject talkUI;

    private GameManager gameManager;
    private StoryManager storyManager;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Both managers are looked up again every frame, by tag and by name, so the references
        // follow the current scene.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        storyManager = GameObject.Find("OneSceneManager").GetComponent<StoryManager>();
        ShowTalkUI();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        button.SetActive(true);

        if (npcName.Equals("Friend") && gameManager.isFirstMeetFriend)
        {
            storyManager.GetTextFromFile(4);
            gameManager.isFirstMeetFriend = false;
        }
        if (npcName.Equals("Book"))
        {
            storyManager.GetTextFromFile(5);
            gameManager.isGetFriendTrigger = true;
        }
        // Example: a first visit to Friend loads file 4 only. After touching Book, every later
        // visit loads file 6 and opens door 2, because isGetFriendTrigger stays set.
        if (npcName.Equals("Friend") && gameManager.isGetFriendTrigger)
        {
            button.SetActive(true);
            storyManager.GetTextFromFile(6);
            gameManager.isDoor2Open = true;
        }

        if (npcName.Equals("Parents") && gameManager.isFirstMeetParents)
        {
            button.SetActive(true);
            storyManager.GetTextFromFile(7);
            gameManager.isFirstMeetParents = false;
        }
        if (npcName.Equals("Clock"))
        {
            storyManager.GetTextFromFile(7);
            gameManager.isGetParentsTrigger = true;
        }
        if (npcName.Equals("Parents") && gameManager.isGetParentsTrigger)
        {
            button.SetActive(true);
            storyManager.GetTextFromFile(8);
            gameManager.isDoor3Open = true;
        }

        if (npcName.Equals("Nurse") && gameManager.isFirstMeetNurse)
        {
            button.SetActive(true);
            storyManager.GetTextFromFile(9);
            gameManager.isFirstMeetNurse = false;
        }
        if (npcName.Equals("Food"))
        {
            storyManager.GetTextFromFile(10);
            gameManager.isGetNurseTrigger = true;
        }
        if (npcName.Equals("Nurse") && gameManager.isGetNurseTrigger)
        {
            button.SetActive(true);
            storyManager.GetTextFromFile(11);
            gameManager.isDoor4Open = true;
        }

        // The doctor's dialogue starts at once and sets isEnd. Closing its last line then shows
        // the end screen instead of unpausing.
        if(npcName.Equals("Doctor"))
        {
            storyManager.GetTextFromFile(14);
            talkUI.SetActive(true);
            GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isPause = true;
            GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isEnd = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        button.SetActive(false);
    }

    private void ShowTalkUI()
    {
        // The prompt's active state marks the player as in range. GetTextFromFile only loads
        // lines; this Space press is what opens the talk UI.
        if (button.activeSelf)
        {
            // 监测提按下空格键
            if (Input.GetKeyDown(KeyCode.Space))
            {
                talkUI.SetActive(true);
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isPause = true;
            }
        }
    }
}
